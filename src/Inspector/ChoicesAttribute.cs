using System;
using System.Diagnostics;

namespace Scaffold.Inspector
{

/// <summary>
/// Restricts a field or property to the values returned by the named getter.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
[Conditional("UNITY_EDITOR")]
public class ChoicesAttribute : Attribute, IChoicesAttribute
{
	/// <summary>
	/// The name is looked up on the owning type by the drawer, so renaming that member breaks the
	/// link.
	/// </summary>
	public ChoicesAttribute(string getterName)
	{
		GetterName = getterName;
	}

	/// <summary>
	/// Gets the name of the member that provides the choices.
	/// </summary>
	public string GetterName { get; }
}
}
