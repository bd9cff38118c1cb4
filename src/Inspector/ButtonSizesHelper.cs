/*
 * Extension that gives the height for a button size: Small 18, Large 36, Gigantic 48, and 24 for
 * any other value.
 */
using System.Runtime.CompilerServices;

namespace Scaffold.Inspector
{
	public static class ButtonSizesHelper
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static int GetHeight(this ButtonSizes size) => size switch
		{
			ButtonSizes.Small => 18,
			ButtonSizes.Large => 36,
			ButtonSizes.Gigantic => 48,
			_ => 24
		};
	}
}
