/*
 * Animates the object's position and Euler rotation between two serialized endpoints, moving only
 * the axes selected in a flag set. Each Update turns elapsed time into a phase with the wrap mode
 * and passes it through Easing.Interpolate. It then lerps every selected axis from its 0 endpoint
 * to its 1 endpoint and leaves the other axes at their current values. Start records the clock
 * reading that the local time modes measure from. The global modes measure from clock zero, so all
 * instances using them share one phase.
 */
using System;

using UnityEngine;

namespace Scaffold
{
    [AddComponentMenu("Scaffold/Animation/Animate Local")]
    internal sealed class AdvancedAnimationOverTime : MonoBehaviour
    {
        /// <summary>
        /// Position bits are 1, 2 and 4, and rotation bits are 16, 32 and 64, so a mask of
        /// PositionXYZ | RotationY is 7 + 32 = 39.
        /// </summary>
        [Flags]
        private enum Transforms
        {
            None = 0,

            PositionX = 1 << 0,
            PositionY = 1 << 1,
            PositionZ = 1 << 2,
            PositionXYZ = PositionX | PositionY | PositionZ,

            RotationX = 1 << 4,
            RotationY = 1 << 5,
            RotationZ = 1 << 6,
            RotationXYZ = RotationX | RotationY | RotationZ
        }

        /// <summary>
        /// Local modes count from this component's Start and global modes from clock zero; Game
        /// modes read scaled Time.time and Real modes read unscaled realtimeSinceStartup.
        /// </summary>
        private enum TimeModes
        {
            LocalGameTime,
            LocalRealTime,
            GlobalGameTime,
            GlobalRealTime
        }

        private enum WrapModes
        {
            Once,
            PingPong,
            Wrap
        }

        private enum Spaces
        {
            Local,
            World
        }

        [SerializeField] private WrapModes m_WrapMode = WrapModes.PingPong;
        [SerializeField] private TimeModes m_TimeMode = TimeModes.LocalGameTime;
        /// <summary>
        /// Multiplies elapsed seconds, so a value of 0.5 makes one pass from 0 to 1 take 2 seconds.
        /// </summary>
        [SerializeField] private float m_TimeScale = 1.0f;
        [SerializeField] private Easings m_Easing;
        [SerializeField] private Transforms m_Transforms = Transforms.PositionXYZ;
        [SerializeField] private Spaces m_Space = Spaces.Local;
        [SerializeField] private Vector3 m_Position0;
        [SerializeField] private Vector3 m_Position1;
        [SerializeField] private Vector3 m_Rotation0;
        [SerializeField] private Vector3 m_Rotation1;

        /// <summary>
        /// Clock reading taken in Start, subtracted only by the local modes; it stays zero for the
        /// global modes.
        /// </summary>
        private float m_TimeStarted;

        private void Start()
        {
            m_TimeStarted = m_TimeMode switch
            {
                TimeModes.LocalGameTime => Time.time,
                TimeModes.LocalRealTime => Time.realtimeSinceStartup,
                TimeModes.GlobalGameTime => 0.0f,
                TimeModes.GlobalRealTime => 0.0f,
                _ => 0.0f
            };
        }

        private void Update()
        {
            var timeSinceStarted = m_TimeMode switch
            {
                TimeModes.LocalGameTime => (Time.time - m_TimeStarted) * m_TimeScale,
                TimeModes.LocalRealTime => (Time.realtimeSinceStartup - m_TimeStarted) * m_TimeScale,
                TimeModes.GlobalGameTime => (Time.time - m_TimeStarted) * m_TimeScale,
                TimeModes.GlobalRealTime => (Time.realtimeSinceStartup - m_TimeStarted) * m_TimeScale,
                _ => 0.0f
            };

            // With 1.3 elapsed, Once gives 1, PingPong gives 0.7 and Wrap gives 0.3.
            var time = m_WrapMode switch
            {
                WrapModes.Once => Mathf.Clamp01(timeSinceStarted),
                WrapModes.PingPong => Mathf.PingPong(timeSinceStarted, 1.0f),
                WrapModes.Wrap => timeSinceStarted % 1.0f,
                _ => timeSinceStarted
            };

            var easedTime = Easing.Interpolate(m_Easing, time);

            // The current values seed the result, so unselected axes keep whatever they hold,
            // including changes made elsewhere.
            var position = m_Space == Spaces.Local ? transform.localPosition : transform.position;
            var rotation = m_Space == Spaces.Local ? transform.localRotation.eulerAngles : transform.rotation.eulerAngles;

            // Mathf.Lerp clamps its t to 0..1, so any eased value outside that range stops at an
            // endpoint.
            position.x = m_Transforms.HasFlagPoly(Transforms.PositionX) ? Mathf.Lerp(m_Position0.x, m_Position1.x, easedTime) : position.x;
            position.y = m_Transforms.HasFlagPoly(Transforms.PositionY) ? Mathf.Lerp(m_Position0.y, m_Position1.y, easedTime) : position.y;
            position.z = m_Transforms.HasFlagPoly(Transforms.PositionZ) ? Mathf.Lerp(m_Position0.z, m_Position1.z, easedTime) : position.z;
            // Rotation endpoints are degrees lerped linearly, so going from 350 to 10 sweeps 340
            // degrees backwards rather than 20 forwards.
            rotation.x = m_Transforms.HasFlagPoly(Transforms.RotationX) ? Mathf.Lerp(m_Rotation0.x, m_Rotation1.x, easedTime) : rotation.x;
            rotation.y = m_Transforms.HasFlagPoly(Transforms.RotationY) ? Mathf.Lerp(m_Rotation0.y, m_Rotation1.y, easedTime) : rotation.y;
            rotation.z = m_Transforms.HasFlagPoly(Transforms.RotationZ) ? Mathf.Lerp(m_Rotation0.z, m_Rotation1.z, easedTime) : rotation.z;

            switch (m_Space)
            {
                case Spaces.Local:
                    transform.SetLocalPositionAndRotation(position, Quaternion.Euler(rotation));
                    break;

                case Spaces.World:
                    transform.SetPositionAndRotation(position, Quaternion.Euler(rotation));
                    break;
            }
        }
    }
}
