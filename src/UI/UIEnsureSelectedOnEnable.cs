/*
 * On activation, waits until the end of the current frame and then asks SelectionHelper to ensure
 * that something is selected.
 */
using System.Collections;
using UnityEngine;

namespace Scaffold.UI
{
    /// <summary>
    /// Makes sure there's an active selection when this GameObject gets activated.
    /// </summary>
    internal sealed class UIEnsureSelectedOnEnable : LifecycleBehaviour
    {
        /************************************************************************************************************************/

        protected override void OnActivated()
        {
            base.OnActivated();
            StartCoroutine(EnsureSelected_Coroutine());
        }

        /************************************************************************************************************************/

        private IEnumerator EnsureSelected_Coroutine()
        {
            // Deferring lets everything else that activates or changes the selection earlier in
            // this frame run first, so the check sees the frame's final selection.
            yield return new WaitForEndOfFrame();
            SelectionHelper.EnsureSelected();
        }

        /************************************************************************************************************************/
    }
}
