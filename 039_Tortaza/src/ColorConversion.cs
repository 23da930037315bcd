using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace Tortaza
{
	/// <summary>
	/// Converts colours between System.Drawing.Color and the forms settings are kept in.
	/// </summary>
	public sealed class ColorConversion
	{
		private ColorConversion()
		{
		}

		/// <summary>
		/// Reads the form SettingsConverter writes, &lt;Color alpha red green blue/&gt;; a colour
		/// name or #rrggbb is read too.
		/// </summary>
		public static Color XMLToColor(string xml)
		{
			string text = xml.Trim();
			if(!text.StartsWith("<"))
				return text.StartsWith("#") ? WebStringToColor(text) : ColorNameStringToColor(text);
			XmlDocument document = new XmlDocument();
			document.LoadXml(text);
			XmlElement element = document.DocumentElement;
			return Color.FromArgb(Channel(element, "alpha", 255), Channel(element, "red", 0), Channel(element, "green", 0), Channel(element, "blue", 0));
		}

		private static int Channel(XmlElement element, string name, int defaultValue)
		{
			return element.HasAttribute(name) ? int.Parse(element.GetAttribute(name), CultureInfo.InvariantCulture) : defaultValue;
		}

		/// <summary>
		/// A known colour name ("Red"), or an empty colour for an unknown one.
		/// </summary>
		public static Color ColorNameStringToColor(string name)
		{
			return Color.FromName(name.Trim());
		}

		/// <summary>
		/// "#rrggbb" (the # is optional); a colour name is read too.
		/// </summary>
		public static Color WebStringToColor(string web)
		{
			string text = web.Trim().TrimStart('#');
			int rgb;
			if(text.Length == 6 && int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgb))
				return RGBIntToColor((uint)rgb);
			return ColorNameStringToColor(web);
		}

		public static string ColorToWebString(Color color)
		{
			return string.Format(CultureInfo.InvariantCulture, "#{0:x2}{1:x2}{2:x2}", color.R, color.G, color.B);
		}

		/// <summary>
		/// "r,g,b" or "r g b" in decimal.
		/// </summary>
		public static Color RGBStringToColor(string rgb)
		{
			string[] parts = rgb.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if(parts.Length != 3)
				throw new FormatException(rgb);
			return Color.FromArgb(int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture), int.Parse(parts[2], CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// 0xRRGGBB (red in the high byte).
		/// </summary>
		public static Color RGBIntToColor(uint rgb)
		{
			return Color.FromArgb((int)((rgb >> 16) & 0xFF), (int)((rgb >> 8) & 0xFF), (int)(rgb & 0xFF));
		}

		/// <summary>
		/// 0xBBGGRR, the Windows COLORREF (red in the low byte).
		/// </summary>
		public static Color BGRIntToColor(uint bgr)
		{
			return Color.FromArgb((int)(bgr & 0xFF), (int)((bgr >> 8) & 0xFF), (int)((bgr >> 16) & 0xFF));
		}
	}
}
