namespace Scaffold.Inspector
{
	/// <summary>
	/// Marks an attribute that greys the member out or leaves it editable,
	/// so drawers outside the Editor assembly can find it.
	/// </summary>
	public interface IEnablementAttribute
	{
	}
}
