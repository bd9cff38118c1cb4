// Stand-in for the Unity engine, not the engine: an operation a coroutine can wait on.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;

        public float progress { get; internal set; } = 1f;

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
