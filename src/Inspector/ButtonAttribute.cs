using System;
using System.Diagnostics;

namespace Scaffold.Inspector
{

/// <summary>
/// Draws a button in the inspector that invokes the marked method.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
[Conditional("UNITY_EDITOR")]
public class ButtonAttribute : Attribute, IButtonAttribute
{
#region Constructors
	public ButtonAttribute()
	{
		Size = ButtonSizes.Medium;
	}

	public ButtonAttribute(string label)
	{
		Label = label;
		Size = ButtonSizes.Medium;
	}

	/// <summary>
	/// Label stays null, so the drawer picks its own label.
	/// </summary>
	public ButtonAttribute(ButtonSizes size)
	{
		Size = size;
	}

	/// <summary>
	/// Setting a custom size always switches the size to Custom.
	/// </summary>
	public ButtonAttribute(int customSize)
	{
		Size = ButtonSizes.Custom;
		CustomSize = customSize;
	}

	public ButtonAttribute(string label, ButtonSizes size)
	{
		Label = label;
		Size = size;
	}

	public ButtonAttribute(string label, int customSize)
	{
		Label = label;
		Size = ButtonSizes.Custom;
		CustomSize = customSize;
	}
	#endregion // Constructors

#region Properties
	/// <summary>
	/// Gets the label shown on the button.
	/// </summary>
	public string Label { get; }

	/// <summary>
	/// Gets the size of the button.
	/// </summary>
	public ButtonSizes Size { get; }

	/// <summary>
	/// Gets the custom size of the button.
	/// </summary>
	public int CustomSize { get; }
	#endregion // Properties
}
}
