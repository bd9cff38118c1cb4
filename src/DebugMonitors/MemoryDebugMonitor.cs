/*
 * Reports six memory counters through Unity profiler recorders. The recorders are started when the
 * monitor is activated and disposed when it is deactivated, matching the span in which the base
 * class keeps the monitor registered. GetLabel reads each valid recorder's last value and formats
 * it as Kb, Mb or Gb. Recorders that are not valid are skipped.
 */
using System.Text;
using Unity.Profiling;
using UnityEngine;

namespace Scaffold.DebugMonitors
{
    [AddComponentMenu("Scaffold/Debug Monitors/Memory Debug Monitor")]
    internal sealed class MemoryDebugMonitor : BaseDebugMonitor
    {
        /// <summary>
        /// Static, so one builder is shared by every instance. It is cleared at the start of each
        /// GetLabel.
        /// </summary>
        static readonly StringBuilder ms_Output = new();

        ProfilerRecorder m_TotalUsedMemoryRecorder;
        ProfilerRecorder m_TotalReservedMemoryRecorder;
        ProfilerRecorder m_GcUsedMemoryRecorder;
        ProfilerRecorder m_GcReservedMemoryRecorder;
        ProfilerRecorder m_TextureMemoryRecorder;
        ProfilerRecorder m_MeshMemoryRecorder;

        /// <inheritdoc/>
        protected override void OnActivated()
        {
            // The base call registers the monitor first. Until the recorders below are started,
            // AddMetric skips them because they are not valid.
            base.OnActivated();

            m_TotalUsedMemoryRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Memory, "Total Used Memory");
            m_TotalReservedMemoryRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Memory, "Total Reserved Memory");
            m_GcUsedMemoryRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Memory, "GC Used Memory");
            m_GcReservedMemoryRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Memory, "GC Reserved Memory");
            m_TextureMemoryRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Memory, "Texture Memory");
            m_MeshMemoryRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Memory, "Mesh Memory");
        }

        /// <inheritdoc/>
        protected override void OnDeactivated()
        {
            base.OnDeactivated();

            m_TotalUsedMemoryRecorder.Dispose();
            m_TotalReservedMemoryRecorder.Dispose();
            m_GcUsedMemoryRecorder.Dispose();
            m_GcReservedMemoryRecorder.Dispose();
            m_TextureMemoryRecorder.Dispose();
            m_MeshMemoryRecorder.Dispose();
        }

        /// <inheritdoc/>
        public override string Id => "memory";

        /// <inheritdoc/>
        public override string Title => "Memory";

        /// <inheritdoc/>
        protected override string GetLabel(Config config)
        {
            ms_Output.Clear();
            AddMetric(config, "Total Used: ", m_TotalUsedMemoryRecorder);
            AddMetric(config, "Total Reserved: ", m_TotalReservedMemoryRecorder);
            AddMetric(config, "GC Used: ", m_GcUsedMemoryRecorder);
            AddMetric(config, "GC Reserved: ", m_GcReservedMemoryRecorder);
            AddMetric(config, "Textures: ", m_TextureMemoryRecorder);
            AddMetric(config, "Meshes: ", m_MeshMemoryRecorder);
            return ms_Output.ToString();
        }

        void AddMetric(Config config, string label, ProfilerRecorder recorder)
        {
            // An invalid recorder adds no line at all, so the report can have fewer than six
            // lines.
            if (recorder.Valid)
            {
                ms_Output.Append(label);
                ms_Output.Append(config.Bold(ToHumanReadable(recorder.LastValue)));
                ms_Output.AppendLine();
            }
        }
        string ToHumanReadable(long value)
        {
            // The comparisons are strict, so a value exactly on a boundary falls to the smaller
            // unit. For example, 1,610,612,736 bytes prints "1.5Gb", 5,242,880 prints "5.0Mb", and
            // exactly 1,048,576 prints "1024.00Kb".
            if (value > 1024f * 1024f * 1024f)
            {
                return ToGb(value);
            }

            if (value > 1024f * 1024f)
            {
                return ToMb(value);
            }

            return ToKb(value);
        }

        string ToKb(long value)
        {
            // Kilobytes keep two decimals, while Mb and Gb keep one.
            return $"{value / 1024f:F2}Kb";
        }

        string ToMb(long value)
        {
            return $"{value / (1024f * 1024f):F1}Mb";
        }

        string ToGb(long value)
        {
            return $"{value / (1024f * 1024f * 1024f):F1}Gb";
        }
    }
}
