/*
 * Finds the UIDisableable on a component or game object, and reads or writes its interactable
 * flag. IsInteractable falls back to Unity's Selectable when there is no UIDisableable, and treats
 * an active object with neither as interactable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scaffold.UI
{
    public static class InteractableHelper
    {
        public static UIDisableable GetInteractable(Component component)
        {
            // A component that is itself a UIDisableable is returned as it is. Otherwise the
            // search moves to its game object through the GameObject overload.
            return component as UIDisableable ?? GetInteractable(component.Ref()?.gameObject);
        }

        public static UIDisableable GetInteractable(GameObject go)
        {
            return go.Ref()?.GetComponent<UIDisableable>();
        }

        public static void SetInteractable(Component component, bool isInteractable)
        {
            if(component!=null)
            {
                UIDisableable interactable = component as UIDisableable;
                if(interactable==null)
                {
                    // Only the component's own game object is searched, not its parents or
                    // children.
                    interactable = component.GetComponent<UIDisableable>();
                }
                if(interactable!=null)
                {
                    interactable.IsInteractable = isInteractable;
                }
            }
        }

        public static void SetInteractable(GameObject go, bool isInteractable)
        {
            if(go!=null && go.TryGetComponent(out UIDisableable interactable))
            {
                interactable.IsInteractable = isInteractable;
                return;
            }
        }

        public static bool IsInteractable(GameObject go)
        {
            if(go==null)
            { return false; }

            // An object that is inactive in the hierarchy is reported as not interactable before
            // any component flag is read.
            if(!go.activeInHierarchy)
                return false;

            if(go.TryGetComponent(out UIDisableable interactable))
            {
                return interactable.IsInteractableInHierarchy;
            }

            if(go.TryGetComponent(out Selectable selectable))
            {
                return selectable.interactable;
            }

            return true;
        }
    }
}
