/*
 * Turns clicks on a fixed set of buttons into one ButtonClicked event carrying the button's index
 * in m_Buttons. Null entries are skipped but still keep their index.
 */
using System;
using Scaffold.UI;
using UnityEngine;

namespace Scaffold.UIScreens
{
    public class UIDialogVM : LifecycleBehaviour
    {
        [SerializeField] private UIComponent[] m_Buttons;

        public event Action<int> ButtonClicked;

        private void Button_Clicked(int index) => ButtonClicked?.Invoke(index);

        protected override void OnStart()
        {
            base.OnStart();

            for (int i = 0; i < m_Buttons.Length; i++)
            {
                var btn = m_Buttons[i];
                if (btn == null) continue;

                // A copy is made per iteration because a for loop shares one i across closures,
                // which would otherwise all report m_Buttons.Length.
                var localIndex = i;
                btn.Clicked?.AddListener(clickable => Button_Clicked(localIndex));
            }
        }
    }
}
