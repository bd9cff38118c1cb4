using System;
using System.Diagnostics;

namespace Scaffold.Inspector
{

/// <summary>
/// Shows a message box above a member in the inspector.
/// </summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
[Conditional("UNITY_EDITOR")]
public class InfoBoxAttribute : DecoratorAttribute
{
#region Types
	public enum MessageTypes
	{
		/// <summary>
		/// Explicit values keep the numbering fixed if members are reordered.
		/// </summary>
		None = 0,
		Info = 1,
		Warning = 2,
		Error = 3,
	}
	#endregion // Types

	public InfoBoxAttribute(MessageTypes type, string text)
	{
		Type = type;
		Text = text;
	}

#region Properties
	/// <summary>
	/// Gets the type of the message.
	/// </summary>
	public MessageTypes Type { get; }

	/// <summary>
	/// Gets the text of the message.
	/// </summary>
	public string Text { get; }
	#endregion // Properties
}
}
