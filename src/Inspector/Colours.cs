using UnityEngine;

namespace Scaffold.Inspector
{
	/// <summary>
	/// Named palette colours for the inspector attributes; None leaves the default look.
	/// </summary>
	public enum Colours
	{
		None,
		Red,
		Orange,
		Yellow,
		Green,
		Cyan,
		Blue,
		Purple,
		Grey,
		Black,
		White,
	}

	public static class ColoursHelper
	{
		/// <summary>
		/// None gives a clear colour.
		/// </summary>
		public static Color ToColor(this Colours colour) => colour switch
		{
			Colours.Red => new Color(0.9f, 0.2f, 0.2f),
			Colours.Orange => new Color(1f, 0.6f, 0.1f),
			Colours.Yellow => new Color(1f, 0.9f, 0.2f),
			Colours.Green => new Color(0.3f, 0.8f, 0.3f),
			Colours.Cyan => new Color(0.2f, 0.8f, 0.9f),
			Colours.Blue => new Color(0.25f, 0.45f, 0.95f),
			Colours.Purple => new Color(0.65f, 0.35f, 0.9f),
			Colours.Grey => new Color(0.5f, 0.5f, 0.5f),
			Colours.Black => new Color(0f, 0f, 0f),
			Colours.White => new Color(1f, 1f, 1f),
			_ => Color.clear
		};
	}
}
