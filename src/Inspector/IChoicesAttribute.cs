namespace Scaffold.Inspector
{
	/// <summary>
	/// Marks an attribute that limits the values the member can take,
	/// so drawers outside the Editor assembly can find it.
	/// </summary>
	public interface IChoicesAttribute
	{
	}
}
