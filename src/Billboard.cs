/*
 * Each LateUpdate, turns its object so its forward axis points against the target camera's view
 * direction, or along it when m_Flip is set, and uses the camera's up vector as its up. This keeps
 * the object parallel to the view plane instead of pointing it at the camera's position. Running
 * in LateUpdate lets camera moves made during Update land first.
 */
using UnityEngine;

namespace Scaffold
{
    [AddComponentMenu("Scaffold/Misc/Billboard")]
    internal sealed class Billboard : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("The camera to face, or null to face the main camera")]
        private Camera m_Camera = null;

        [SerializeField]
        private bool m_LockRotationY = false;

        [SerializeField]
        private bool m_Flip = false;

        public Camera CameraToLookAt { get => m_Camera; set => m_Camera = value; }
        public bool RotationLockY { get => m_LockRotationY; set => m_LockRotationY = value; }

        private void LateUpdate()
        {
            // An unset field falls back to Camera.main; if neither gives a camera, the frame is
            // skipped.
            var cameraToLookAt = m_Camera.Ref() ?? Camera.main;

            if (cameraToLookAt == null)
            {
                return;
            }

            var thisTransform = transform;
            var cameraTransform = cameraToLookAt.transform;
            var lookAtPosition = m_Flip ? 
                                 thisTransform.position + cameraTransform.rotation * Vector3.forward :
                                 thisTransform.position - cameraTransform.rotation * Vector3.forward;

            // Saves the Euler angles from before LookAt, then restores their X and Z so that only
            // the Y angle LookAt produced is kept.
            if (m_LockRotationY)
            {
                var euler = thisTransform.eulerAngles;

                thisTransform.LookAt(lookAtPosition, cameraTransform.rotation * Vector3.up);
                thisTransform.eulerAngles = new Vector3(euler.x, thisTransform.eulerAngles.y, euler.z);
            }
            else
            {
                thisTransform.LookAt(lookAtPosition, cameraTransform.rotation * Vector3.up);
            }
        }
    }
}
