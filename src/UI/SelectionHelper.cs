using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Scaffold.UI
{
    /// <summary>
    /// Reads and sets the current EventSystem's selection, telling a UISelectable why it was selected.
    /// </summary>
    public static class SelectionHelper
    {
        /// <summary>
        /// The selected object, or null without an EventSystem.
        /// </summary>
        public static GameObject GetSelected() => EventSystem.current.Ref()?.currentSelectedGameObject;

        /// <summary>
        /// Selects the object whether or not it is interactable; false without an EventSystem, while
        /// it is busy selecting, or when onlyIfNoneSelected finds a selection. reselect deselects the
        /// object first when it is already selected, so listeners hear of the new cause.
        /// </summary>
        public static bool SetSelected(GameObject go, UISelectable.SelectionTypes selectionType = UISelectable.SelectionTypes.None, bool onlyIfNoneSelected = false, bool reselect = false)
        {
            var system = EventSystem.current.Ref();
            if (system == null || system.alreadySelecting || onlyIfNoneSelected && GetSelected() != null)
            {
                return false;
            }
            if (reselect && go != null && system.currentSelectedGameObject == go)
            {
                system.SetSelectedGameObject(null);
            }
            // Told before the EventSystem's OnSelect, which then returns early, so the cause is
            // the one reported.
            if (go != null && go != system.currentSelectedGameObject && go.TryGetComponent(out UISelectable selectable) && selectable.isActiveAndEnabled)
            {
                selectable.NotifySelected(selectionType);
            }
            system.SetSelectedGameObject(go);
            return system.currentSelectedGameObject == go;
        }

        /// <summary>
        /// Selects the widget if it can be selected in its hierarchy.
        /// </summary>
        public static bool SetSelected(UISelectable selectable, UISelectable.SelectionTypes selectionType)
        {
            return selectable != null && selectable.IsSelectableInHierarchy && SetSelected(selectable.gameObject, selectionType);
        }

        /// <summary>
        /// Selects the UGUI selectable if it is active and interactable.
        /// </summary>
        public static bool SetSelected(Selectable selectable, UISelectable.SelectionTypes selectionType)
        {
            return selectable != null && selectable.isActiveAndEnabled && InteractableHelper.IsInteractable(selectable.gameObject) && SetSelected(selectable.gameObject, selectionType);
        }

        /// <summary>
        /// When nothing active is selected, selects the first enabled widget that can be selected.
        /// </summary>
        public static void EnsureSelected()
        {
            var selected = GetSelected();
            if (selected == null || !selected.activeInHierarchy)
            {
                UISelectable.AllEnabled.FirstOrDefault(s => SetSelected(s, UISelectable.SelectionTypes.Initial));
            }
        }

        public static void ClearSelected() => SetSelected(null);
    }
}
