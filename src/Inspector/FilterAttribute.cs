using System;
using System.Diagnostics;

namespace Scaffold.Inspector
{

/// <summary>
/// Filters the items that can be assigned to a field or property using the named handler.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
[Conditional("UNITY_EDITOR")]
public class FilterAttribute : Attribute, IChoicesAttribute
{
	/// <summary>
	/// HandlerName names a member on the owning type, found by name, so renames must keep the two
	/// in step.
	/// </summary>
	public FilterAttribute(Type itemType, string handlerName)
	{
		ItemType = itemType;
		HandlerName = handlerName;
	}

	/// <summary>
	/// Gets the type of the items being filtered.
	/// </summary>
	public Type ItemType { get; }

	/// <summary>
	/// Gets the name of the member that handles the filtering.
	/// </summary>
	public string HandlerName { get; }
}
}
