/*
 * Adds a Rectangle test for a positive width and height.
 */
using System.Drawing;

namespace Recar2.Algorithms
{
	internal static class ConvenientExtensions
	{
		#region Methods

		public static bool IsSpecified(this Rectangle rect)
		{
			return rect.Width > 0 && rect.Height > 0;
		}

		#endregion
	}
}
