/*
 * Drives simple repeating motion on RectTransforms from the clock each frame, with no stored
 * animation state. For each configured entry, Sync turns the current time into one float with a
 * sawtooth, sine or cosine wave. It writes that float to position, rotation, scale or size on the
 * chosen axes, replacing what was there. Values come from absolute time, so when two entries drive
 * the same property of one target, the later entry in the array wins on the axes they share.
 */
using UnityEngine;

namespace Scaffold.UI
{
    public class UILoopedAnimations : MonoBehaviour
    {
        /// <summary>
        /// None leaves the target untouched.
        /// </summary>
        private enum Types
        {
            None,
            Move,
            Rotate,
            Scale,
            Size,
        }

        private enum Functions
        {
            Linear,
            Sin,
            Cos
        }

        /// <summary>
        /// A flags enum, so axes combine; XY and All are named combinations of the single axes.
        /// </summary>
        [System.Flags]
        private enum Axes
        {
            None = 0,
            
            X = 1,
            Y = 2,
            Z = 4,
            
            XY = X | Y,
            
            All = X | Y | Z
        }

        [System.Serializable]
        private struct AnimData
        {
            public RectTransform m_Target;

            public Types m_Type;
            public Functions m_Function;

            public float m_Min;
            public float m_Max;

            /// <summary>
            /// Multiplies time before the wave function, so it sets speed: for sine or cosine one
            /// full cycle takes 2π / m_TimeFactor seconds.
            /// </summary>
            public float m_TimeFactor;
            
            public Axes m_Axes;
            
            public bool m_RealTime;
        }

        [SerializeField] private bool m_RestoreOnDisable;
        [SerializeField] private AnimData[] m_Animations;

        /// <summary>
        /// Writes the values for time zero, not saved originals: a linear entry writes 0, sine
        /// writes the midpoint of m_Min and m_Max, and cosine writes m_Max.
        /// </summary>
        protected void OnDisable()
        {
            if (m_RestoreOnDisable)
            {
                Sync(0, 0);
            }
        }

        protected void Update()
        {
            Sync(Time.time, Time.unscaledTime);
        }

        private void Sync(float time, float realTime)
        {
            if (m_Animations != null)
            {
                foreach (var anim in m_Animations)
                {
                    // Entries without a target are skipped.
                    if (anim.m_Target == null) continue;

                    // Real-time entries use unscaled time and keep moving when Time.timeScale is
                    // 0.
                    var t = anim.m_RealTime ? realTime : time;
                    t *= anim.m_TimeFactor;

                    switch (anim.m_Function)
                    {
                        case Functions.Sin:
                            // Maps the wave from -1..1 to 0..1; for example, sin(0) = 0 becomes
                            // 0.5.
                            t = Mathf.InverseLerp(-1, 1, Mathf.Sin(t));
                            break;
                        case Functions.Cos:
                            t = Mathf.InverseLerp(-1, 1, Mathf.Cos(t));
                            break;
                    }

                    var v = t;
                    
                    switch (anim.m_Function)
                    {
                        case Functions.Linear:
                            // Linear ignores m_Min and repeats from 0 up to m_Max: with time 5,
                            // factor 2 and m_Max 3, t is 10 and the value is 1.
                            v = t % anim.m_Max;
                            break;
                        case Functions.Sin:
                        case Functions.Cos:
                            // Blends between the limits: with m_Min 1, m_Max 2 and t 0.25, the
                            // value is 1.25.
                            v = Mathf.Lerp(anim.m_Min, anim.m_Max, t);
                            break;
                    }

                    switch (anim.m_Type)
                    {
                        case Types.Move:
                            MoveTarget(anim.m_Target, v, anim.m_Axes);
                            break;
                        case Types.Rotate:
                            RotateTarget(anim.m_Target, v, anim.m_Axes);
                            break;
                        case Types.Scale:
                            ScaleTarget(anim.m_Target, v, anim.m_Axes);
                            break;
                        case Types.Size:
                            SizeTarget(anim.m_Target, v, anim.m_Axes);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Move and Size have only x and y, so the Z flag has no effect on them.
        /// </summary>
        private static void MoveTarget(RectTransform target, float value, Axes axes)
        {
            var oldvalue = target.anchoredPosition;
            
            if (axes.HasFlag(Axes.X)) oldvalue.x = value;
            if (axes.HasFlag(Axes.Y)) oldvalue.y = value;
            
            target.anchoredPosition = oldvalue;
        }
        
        private static void RotateTarget(RectTransform target, float value, Axes axes)
        {
            // Angles are read back from the current rotation, so unwritten components hold Unity's
            // decomposition of it, which can differ from the inspector's numbers for the same
            // rotation.
            var oldvalue = target.localRotation.eulerAngles;
            
            if (axes.HasFlag(Axes.X)) oldvalue.x = value;
            if (axes.HasFlag(Axes.Y)) oldvalue.y = value;
            if (axes.HasFlag(Axes.Z)) oldvalue.z = value;
            
            target.localRotation = Quaternion.Euler(oldvalue);
        }
        
        private static void ScaleTarget(RectTransform target, float value, Axes axes)
        {
            var oldvalue = target.localScale;
            
            if (axes.HasFlag(Axes.X)) oldvalue.x = value;
            if (axes.HasFlag(Axes.Y)) oldvalue.y = value;
            if (axes.HasFlag(Axes.Z)) oldvalue.z = value;
            
            target.localScale = oldvalue;
        }
        
        private static void SizeTarget(RectTransform target, float value, Axes axes)
        {
            var oldvalue = target.sizeDelta;
            
            if (axes.HasFlag(Axes.X)) oldvalue.x = value;
            if (axes.HasFlag(Axes.Y)) oldvalue.y = value;
            
            target.sizeDelta = oldvalue;
        }
    }
}
