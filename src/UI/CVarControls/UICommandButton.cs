/*
 * Runs a console command string through the IConsoleManager service whenever the sibling
 * UIComponent reports a click.
 */
using Scaffold.Bindings;
using Scaffold.Console;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Scaffold.UI.CVarControls
{
    public class UICommandButton : LifecycleBehaviour
    {
        [SerializeField]
        private UIComponent m_UIComponent;

        [SerializeField]
        private TextView m_Label;

        [SerializeField]
        private string m_Command;

        protected override void OnStart()
        {
            base.OnStart();

            // Subscribed once here; if m_UIComponent or its Clicked event is missing, clicks never
            // reach the console.
            Extensions.Ref(m_UIComponent)?.Clicked?.AddListener(Clickable_Clicked);
        }

        public string Command => m_Command;
        public UIComponent UIComponent => m_UIComponent;
        public TextView Label => m_Label;

        /// <summary>
        /// A new command takes effect on the next click without resubscribing.
        /// </summary>
        public void SetCommand(string command) => m_Command = command;

        private void Clickable_Clicked(UIClickable clickable)
        {
            // Does nothing when the console service is unavailable.
            Services.Get<IConsoleManager>(false)?.Execute(m_Command);
        }
    }
}
