// Stand-in for the Unity engine's Unity.Profiling, not the engine: memory counters read from this
// process (the GC heap and the working set); counters the process has no figure for are invalid.
using System;
using System.Diagnostics;

namespace Unity.Profiling
{
    public enum ProfilerCategory
    {
        Memory,
    }

    public struct ProfilerRecorder : IDisposable
    {
        private Func<long> m_Read;

        public static ProfilerRecorder StartNew(ProfilerCategory category, string statName)
        {
            Func<long> read = statName switch
            {
                "Total Used Memory" => () => Process.GetCurrentProcess().WorkingSet64,
                "Total Reserved Memory" => () => Process.GetCurrentProcess().PrivateMemorySize64,
                "GC Used Memory" => () => GC.GetTotalMemory(false),
                "GC Reserved Memory" => () => Math.Max(GC.GetGCMemoryInfo().HeapSizeBytes, GC.GetTotalMemory(false)),
                _ => null,
            };
            return new ProfilerRecorder { m_Read = read };
        }

        public bool Valid => m_Read != null;

        public long LastValue => m_Read?.Invoke() ?? 0L;

        public void Dispose() => m_Read = null;
    }
}
