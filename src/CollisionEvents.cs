/*
 * Forwards Unity's physics messages for this object to C# events, so other code can subscribe
 * without writing its own message methods. Each message method raises the one matching event with
 * the same argument. The null-conditional call skips events that have no subscribers. Trigger and
 * collision messages need a Collider on the object, and OnControllerColliderHit needs a
 * CharacterController.
 */
using UnityEngine;

namespace Scaffold
{
    /// <summary>
    /// Adds <see cref="MonoBehaviour"/> events relating to unity physics to the same game object this component instance is attached to.
    /// </summary>
    public class CollisionEvents : MonoBehaviour
    {
        /// <summary>
        /// Unity sends this only while a CharacterController on this object is moved and hits a
        /// collider.
        /// </summary>
        private void OnControllerColliderHit(ControllerColliderHit hit)
        {
            ControllerColliderHit?.Invoke(hit);
        }

        private void OnTriggerEnter(Collider other)
        {
            TriggerEntered?.Invoke(other);
        }

        private void OnTriggerStay(Collider other)
        {
            TriggerStayed?.Invoke(other);
        }

        private void OnTriggerExit(Collider other)
        {
            TriggerExited?.Invoke(other);
        }

        private void OnCollisionEnter(Collision other)
        {
            CollisionEntered?.Invoke(other);
        }

        private void OnCollisionStay(Collision other)
        {
            CollisionStayed?.Invoke(other);
        }

        private void OnCollisionExit(Collision other)
        {
            CollisionExited?.Invoke(other);
        }

        /// <summary>
        /// One delegate type per event, each taking the same parameter as the Unity message it
        /// forwards.
        /// </summary>
        public delegate void ControllerColliderHitDelegate(ControllerColliderHit hit);
        public delegate void TriggerEnteredDelegate(Collider other);
        public delegate void TriggerStayedDelegate(Collider other);
        public delegate void TriggerExitedDelegate(Collider other);
        public delegate void CollisionEnteredDelegate(Collision other);
        public delegate void CollisionStayedDelegate(Collision other);
        public delegate void CollisionExitedDelegate(Collision other);

        /// <summary>
        /// Subscribers run synchronously inside the physics message, in the order they subscribed.
        /// </summary>
        public event ControllerColliderHitDelegate ControllerColliderHit;
        public event TriggerEnteredDelegate TriggerEntered;
        public event TriggerStayedDelegate TriggerStayed;
        public event TriggerExitedDelegate TriggerExited;
        public event CollisionEnteredDelegate CollisionEntered;
        public event CollisionStayedDelegate CollisionStayed;
        public event CollisionExitedDelegate CollisionExited;
    }
}
