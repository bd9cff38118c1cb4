namespace Scaffold.Console {
    /// <summary>
    /// Typed access to the same variable that StringValue exposes as text.
    /// </summary>
    public interface ICVar<T> : ICVar {
        T Value { get; set; }
    }
}
