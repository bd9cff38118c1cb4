// Stand-in for the Unity engine, not the engine: an operation a coroutine can wait on.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;

        public float progress { get; internal set; } = 1f;

        /// <summary>
        /// False holds a scene load at progress 0.9 until it is set back to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed;

        internal override bool IsReady => isDone;

        internal void Complete()
        {
            isDone = true;
            progress = 1f;
            completed?.Invoke(this);
        }
    }
}
