/*
 * Serialized asset holding the major, minor and changeset numbers plus an optional build time
 * stored as DateTime ticks. OnPreBuild stamps the time and OnPostBuild sets it back to zero, so
 * HasBuildTime and BuildId report a time only between those two calls, or in data saved while the
 * time was set.
 */
using System;
using UnityEngine;

namespace Scaffold.Build
{
    [CreateAssetMenu(menuName = "Scaffold/Build/Application Version")]
    public class ApplicationVersion : ScriptableObject
    {
        [SerializeField, Min(0)]
        private int m_Major;

        [SerializeField, Min(0)]
        private int m_Minor;

        [HideInInspector, SerializeField]
        private int m_Changeset;

        /// <summary>
        /// Ticks of the build time; zero is the marker for no build time.
        /// </summary>
        [HideInInspector, SerializeField]
        private long m_Time;

        public int Major
        {
            get => m_Major;
            set => m_Major = value;
        }

        public int Minor
        {
            get => m_Minor;
            set => m_Minor = value;
        }

        public int Changeset
        {
            get => m_Changeset;
            set => m_Changeset = value;
        }

        public string VersionId => $"{Major}.{Minor}.{Changeset}";

        public bool HasBuildTime => m_Time != 0L;

        public string BuildId => HasBuildTime ? BuildTime.ToString("yy-MM-dd.HH-mm") : null;

        public DateTime BuildTime => new DateTime(m_Time);

        public void OnPreBuild(DateTime buildTime)
        {
            m_Time = buildTime.Ticks;
        }

        public void OnPostBuild()
        {
            m_Time = 0L;
        }
    }
}
