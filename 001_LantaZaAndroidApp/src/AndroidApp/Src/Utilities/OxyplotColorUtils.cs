using System;

namespace LantaZa.AndroidApp.Src.Utilities
{
	/// <summary>
	/// Colours for the slices of the app's pie charts.
	/// </summary>
	public static class OxyplotColorUtils
	{
		/// <summary>
		/// Gives count colours ("#RRGGBB"), their hues spread evenly around the colour wheel.
		/// </summary>
		public static string[] GenerateColorPalettArray(int count)
		{
			var colors = new string[count];
			for (int i = 0; i < count; i++)
			{
				double hue = 360.0 * i / Math.Max(count, 1);
				double x = 1 - Math.Abs(hue / 60 % 2 - 1);
				double r = 0, g = 0, b = 0;
				switch ((int)(hue / 60))
				{
					case 0: r = 1; g = x; break;
					case 1: r = x; g = 1; break;
					case 2: g = 1; b = x; break;
					case 3: g = x; b = 1; break;
					case 4: r = x; b = 1; break;
					default: r = 1; b = x; break;
				}
				colors[i] = string.Format("#{0:X2}{1:X2}{2:X2}", (int)(r * 200), (int)(g * 200), (int)(b * 200));
			}
			return colors;
		}
	}
}
