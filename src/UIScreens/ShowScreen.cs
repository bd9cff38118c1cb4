/*
 * At Start, opens the serialized screen id through the screen manager, stacking it without closing
 * others.
 */
using Scaffold.Localisation;
using Scaffold.UI;
using UnityEngine;

namespace Scaffold.UIScreens
{
    public class ShowScreen : MonoBehaviour
    {
        [SerializeField]
        private string m_ScreenId;

        protected void Start()
        {
            Services.Get<IScreenManager>(true)?.OpenScreen(m_ScreenId, true);
        }
    }
}
