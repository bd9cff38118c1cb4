namespace Scaffold.Inspector {
    /// <summary>
    /// Common interface for the <see cref="GroupAttribute"/>, extracted to an interface
    /// to allow inspection outside of the Editor assembly.
    /// </summary>
    public interface IGroupAttribute {
        /// <summary>
        /// ParentID names an enclosing group, which allows groups to nest.
        /// </summary>
        string GroupID { get; }
        string ParentID { get; }
        string Label { get; }
        /// <summary>
        /// SortOrder sets the order among groups.
        /// </summary>
        int SortOrder { get; }
    }
}
