using Scaffold.Input;
using Scaffold.InputUI;
using UnityEngine;

namespace Scaffold.UI
{
    /// <summary>
    /// Shows a widget's input action through the InputActionVM on the same object.
    /// </summary>
    public class UIInputAction : MonoBehaviour
    {
        /// <summary>
        /// Does nothing without an InputActionVM.
        /// </summary>
        public void SetInputAction(InputActionRef action) => GetComponent<InputActionVM>().Ref()?.SetContext(action);
    }
}
