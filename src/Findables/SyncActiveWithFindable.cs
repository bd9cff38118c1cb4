/*
 * Keeps the target object's activeSelf equal to the controller object's activeSelf. The check runs
 * every frame in Update and again in Start, OnEnable, OnDisable and OnDestroy, so the state is
 * also applied when the component starts, is disabled or is destroyed. It compares activeSelf, not
 * activeInHierarchy. Nothing happens while either reference yields null.
 */
using UnityEngine;

namespace Scaffold.Findables
{
    [AddComponentMenu("Scaffold/Findables/Sync Active With Findable")]
    public class SyncActiveWithFindable : MonoBehaviour
    {
        [SerializeField] [Tooltip("The object that dictates the active state of the target object.")] private GameObjectRef m_Controller;
        [SerializeField] [Tooltip("The object that is synced to match the active state of the controller object.")] private GameObjectRef m_Target;

#region Unity Events

        protected void Start()
        {
            Sync();
        }

        protected void OnEnable()
        {
            Sync();
        }

        protected void Update()
        {
            Sync();
        }

        protected void OnDisable()
        {
            Sync();
        }

        protected void OnDestroy()
        {
            Sync();
        }

#endregion

        private void Sync()
        {
            var controller = m_Controller.GameObject.Ref();
            if (controller == null)
            {
                return;
            }

            var target = m_Target.GameObject.Ref();
            if (target == null)
            {
                return;
            }

            var controllerActive = controller.activeSelf;
            var targetActive = target.activeSelf;
            // SetActive is called only on a mismatch, which avoids redundant calls every frame.
            if (controllerActive != targetActive)
            {
                m_Target.GameObject.Ref()?.SetActive(controllerActive);
            }
        }
    }
}
