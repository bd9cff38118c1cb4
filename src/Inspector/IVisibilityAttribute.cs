namespace Scaffold.Inspector
{
	/// <summary>
	/// Marks an attribute that shows or hides the member,
	/// so drawers outside the Editor assembly can find it.
	/// </summary>
	public interface IVisibilityAttribute
	{
	}
}
