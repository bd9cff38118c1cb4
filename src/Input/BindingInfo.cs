using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem;

namespace Scaffold.Input
{
    /// <summary>
    /// Represents the current binding in the input system.
    /// </summary>
    public class BindingInfo
    {
        /// <summary>
        /// Index of the binding in its action that this info describes.
        /// </summary>
        private readonly int m_BindingIndex;
        private readonly List<Part> m_Parts = new List<Part>();

        public BindingInfo(int bindingIndex)
        {
            m_BindingIndex = bindingIndex;
        }

        /// <summary>
        /// Gets if it is a composite binding.
        /// </summary>
        public bool IsComposite
        {
            // A single part counts as non-composite. An info with no parts is also non-composite,
            // and NumParts is 0 in that case.
            get { return m_Parts.Count > 1; }
        }

        /// <summary>
        /// Gets the number of parts.
        /// </summary>
        public int NumParts
        {
            get { return m_Parts.Count; }
        }

        /// <summary>
        /// Gets the binding index.
        /// </summary>
        public int BindingIndex
        {
            get { return m_BindingIndex; }
        }

        /// <summary>
        /// Gets the given part.
        /// </summary>
        public Part GetPart(int index)
        {
            // An out-of-range index returns a default Part whose Parent and strings are null,
            // rather than throwing.
            return m_Parts.ElementAtOrDefault(index);
        }

        /// <summary>
        /// Parts keep the order they are added in, and that order is the index GetPart uses.
        /// </summary>
        internal void AddPart(string device, string path, string label, bool isHold)
        {
            m_Parts.Add(new Part(this, device, path, label, isHold));
        }

        /// <summary>
        /// Represents a part of the binding.
        /// </summary>
        public readonly struct Part
        {
            /// <summary>
            /// Keeps a reference back to the owning info, so a part can reach the binding index.
            /// </summary>
            public Part(BindingInfo parent, string device, string path, string label, bool isHold)
            {
                Parent = parent;
                Device = device;
                Path = path;
                Label = label;
                IsHold = isHold;
            }

            /// <summary>
            /// Gets the parent binding info.
            /// </summary>
            public BindingInfo Parent { get; }

            /// <summary>
            /// Gets the device the binding is for.
            /// </summary>
            public string Device { get; }

            /// <summary>
            /// Gets the path of the binding.
            /// </summary>
            public string Path { get; }

            /// <summary>
            /// Gets the label of the binding.
            /// </summary>
            public string Label { get; }

            /// <summary>
            /// Gets if the binding is a hold binding.
            /// </summary>
            public bool IsHold { get; }
        }
    }
}
