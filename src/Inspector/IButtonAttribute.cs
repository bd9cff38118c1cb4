namespace Scaffold.Inspector {
    ///<summary>
    /// Common interface for the <see cref="ButtonAttribute"/>, extracted to an interface
    /// to allow inspection outside of the Editor assembly.
    /// </summary>
    public interface IButtonAttribute {
        /// <summary>
        /// Label is the button text. CustomSize is the size used when Size is Custom.
        /// </summary>
        string Label { get; }
        ButtonSizes Size { get; }
        int CustomSize { get; }
    }
}
