namespace Scaffold.Scenes
{
    /// <summary>
    /// Container for determing whether an action is ready for the given state.
    /// </summary>
    public class ReadyCheck
    {
        /// <summary>
        /// Returns whether the action is ready.
        /// </summary>
        public bool IsReady { get; private set; } = true;

        /// <summary>
        /// Resets <see cref="IsReady"/> to <c>True</c>.
        /// </summary>
        public void Reset()
        {
            // Every check round starts as ready. A single Cancel from any handler holds the whole
            // round.
            IsReady = true;
        }

        /// <summary>
        /// Resets <see cref="IsReady"/> to <c>False</c>, cancelling the check.
        /// </summary>
        public void Cancel()
        {
            // This only holds the current round. The next Reset makes the check ready again.
            IsReady = false;
        }
    }
}
