namespace Scaffold.InputUI {
    /// <summary>
    /// Detect is 0, so an unset value asks for the gamepad type to be detected.
    /// </summary>
    public enum GamepadTypes : int {
        /// <summary>
        /// Indicate that the input UI manager should attempt to detect the gamepad type, and
        /// use that type instead.
        /// </summary>
        Detect = 0,

        /// <summary>
        /// Generic gamepad type. This is actually one of the detection results, and is suitable
        /// for showing generic prompts, i.e. "A", "B", "X", "Y", etc.
        /// </summary>
        Generic,

        Xbox,
        PS4,
        PS5,

        /// <summary>
        /// This gamepad type is used for either the Switch Pro Controller *or* for Joy-Con pairs.
        /// </summary>
        Switch,
    }
}
