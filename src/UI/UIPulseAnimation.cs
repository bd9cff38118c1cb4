/*
 * Loops an expanding, fading pulse on one Image using unscaled time, so it keeps running while the
 * game is paused. Each cycle lasts 1 / m_TimeScale seconds, about 1.33 with the default 0.75. Over
 * a cycle t rises from 0 to 1, the scale grows from 1 toward 1 + m_ImageScale, and SetA receives 1
 * - t.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scaffold.UI
{
    public class UIPulseAnimation : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Image m_Image;
        
        [Header("Settings")]
        [SerializeField] private float m_TimeScale = 0.75f;
        [SerializeField] private float m_ImageScale = 0.75f;

        protected void Update()
        {
            Sync(Time.time, Time.unscaledTime);
        }

        private void Sync(float time, float realTime)
        {
            if (m_Image != null)
            {
                var t = Time.unscaledTime * m_TimeScale % 1;
                m_Image.color = m_Image.color.SetA(1 - t);
                
                var s = t * m_ImageScale;
                m_Image.transform.localScale = new Vector3(1 + s, 1 + s, 1);
            }
        }
    }
}
