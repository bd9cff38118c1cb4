/*
 * Spins its object every frame at a constant rate in degrees per second around each axis. It uses
 * either the object's own axes or the world axes.
 */
using UnityEngine;

namespace Scaffold
{
    [AddComponentMenu("Scaffold/Animation/Rotate Animation")]
    internal sealed class RotateAnimation : MonoBehaviour
    {
        private enum Spaces
        {
            Local,
            World
        }

        [SerializeField] private Spaces m_Space = Spaces.Local;
        [SerializeField] private Vector3 m_RotationPerSecond;

        private void Update()
        {
            switch (m_Space)
            {
                case Spaces.Local:
                    // Scaling by deltaTime ties the rate to seconds: 90 on Y at a 0.02 s frame
                    // turns 1.8 degrees; deltaTime follows Time.timeScale, so a scale of 0 stops
                    // it.
                    transform.Rotate(m_RotationPerSecond * Time.deltaTime, Space.Self);
                    break;

                case Spaces.World:
                    transform.Rotate(m_RotationPerSecond * Time.deltaTime, Space.World);
                    break;
            }
        }
    }
}
