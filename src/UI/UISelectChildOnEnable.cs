/*
 * On activation, waits for the end of the frame, then walks the direct children in order and
 * selects the first one whose selection succeeds. On each child, a UISelectable is tried before a
 * plain Selectable.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Scaffold.UI
{
    /// <summary>
    /// Selects the first child <see cref="UISelectable"/> or <see cref="Selectable"/> when this GameObject gets activated.
    /// </summary>
    internal sealed class UISelectChildOnEnable : LifecycleBehaviour
    {
        /************************************************************************************************************************/

        protected override void OnActivated()
        {
            base.OnActivated();
            StartCoroutine(SelectChild_Coroutine());
        }

        /************************************************************************************************************************/

        private IEnumerator SelectChild_Coroutine()
        {
            yield return new WaitForEndOfFrame();
            // Only direct children are checked, not deeper descendants. When SetSelected returns
            // false, the Selectable on the same child is tried next, then the next child. If no
            // child succeeds, nothing is selected. Example: child 0 has no selectable, and child
            // 1's UISelectable fails but its Selectable succeeds, so child 1 ends up selected.
            for (var i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                if (child.TryGetComponent<UISelectable>(out UISelectable selectable)
                    && SelectionHelper.SetSelected(selectable, UISelectable.SelectionTypes.Initial))
                    yield break;
                if (child.TryGetComponent<Selectable>(out Selectable selectableComponent)
                    && SelectionHelper.SetSelected(selectableComponent, UISelectable.SelectionTypes.Initial))
                    yield break;
            }
        }

        /************************************************************************************************************************/
    }
}
