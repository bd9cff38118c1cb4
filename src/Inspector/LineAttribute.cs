/*
 * Editor-only decorator attribute that stores a line height and colour, and may appear several
 * times on one member.
 */
using System;
using System.Diagnostics;

using UnityEngine;

namespace Scaffold.Inspector
{
	/// <summary>Draws a horizontal line in the Inspector, before the property</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = true),
		ConditionalAttribute("UNITY_EDITOR")]
	public class LineAttribute : DecoratorAttribute
	{
		/// <summary>
		/// Defaults to height 1 in mid grey; the Color built from r, g and b has alpha 1.
		/// </summary>
		public LineAttribute(int height = 1, float r = 0.5f, float g = 0.5f, float b = 0.5f)
		{
			Height = height;
			Colour = new Color(r, g, b);
		}
		
		/// <summary>
		/// The Colours value is converted once, through ToColor.
		/// </summary>
		public LineAttribute(Colours colour, int height = 1)
		{
			Height = height;
			Colour = colour.ToColor();
		}

		public float Height { get; }
		public Color? Colour { get; }
	}
}
