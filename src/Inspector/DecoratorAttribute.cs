using System.Diagnostics;
using UnityEngine;

namespace Scaffold.Inspector
{

/// <summary>
/// Base class for attributes that decorate a member in the inspector.
/// </summary>
[Conditional("UNITY_EDITOR")]
public abstract class DecoratorAttribute : PropertyAttribute
{
	/// <summary>
	/// Only subclasses can create it; uses stay only in UNITY_EDITOR builds.
	/// </summary>
	protected DecoratorAttribute()
	{
	}
}
}
