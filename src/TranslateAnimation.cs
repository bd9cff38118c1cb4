/*
 * Moves its object every frame at a constant velocity in units per second, either along the
 * object's own axes or along the world axes.
 */
using UnityEngine;

namespace Scaffold
{
    [AddComponentMenu("Scaffold/Animation/Translate Animation")]
    internal sealed class TranslateAnimation : MonoBehaviour
    {
        private enum Spaces
        {
            Local,
            World
        }

        [SerializeField] private Spaces m_Space = Spaces.Local;
        [SerializeField] private Vector3 m_TranslationPerSecond;

        private void Update()
        {
            switch (m_Space)
            {
                case Spaces.Local:
                    // Space.Self follows the object's current rotation: (0, 0, 2) with a 0.5 s
                    // deltaTime moves 1 unit along its forward axis, and a timescale of 0 stops
                    // it.
                    transform.Translate(m_TranslationPerSecond * Time.deltaTime, Space.Self);
                    break;

                case Spaces.World:
                    transform.Translate(m_TranslationPerSecond * Time.deltaTime, Space.World);
                    break;
            }
        }
    }
}
