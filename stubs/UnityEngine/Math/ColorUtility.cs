// Stands in for the engine (Unity): ColorUtility, HTML colour strings (#RGB, #RRGGBB, #RRGGBBAA, names) to and from Color.
using System.Globalization;

namespace UnityEngine
{
	public static class ColorUtility
	{
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(0f, 0f, 0f, 1f);
			if (string.IsNullOrEmpty(htmlString)) return false;
			string s = htmlString.Trim();
			if (s[0] != '#') return TryName(s.ToLowerInvariant(), out color);
			s = s.Substring(1);
			if (s.Length == 3 || s.Length == 4)
			{
				string e = "";
				foreach (char ch in s) e += new string(ch, 2);
				s = e;
			}
			if (s.Length != 6 && s.Length != 8) return false;
			if (!uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
			if (s.Length == 6) v = (v << 8) | 0xFF;
			color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
			return true;
		}

		static bool TryName(string name, out Color color)
		{
			switch (name)
			{
				case "red": color = Color.red; return true;
				case "cyan": color = Color.cyan; return true;
				case "blue": color = Color.blue; return true;
				case "darkblue": color = new Color32(0, 0, 160, 255); return true;
				case "lightblue": color = new Color32(173, 216, 230, 255); return true;
				case "purple": color = new Color32(128, 0, 128, 255); return true;
				case "yellow": color = new Color32(255, 255, 0, 255); return true;
				case "lime": color = new Color32(0, 255, 0, 255); return true;
				case "fuchsia": case "magenta": color = Color.magenta; return true;
				case "white": color = Color.white; return true;
				case "silver": color = new Color32(192, 192, 192, 255); return true;
				case "grey": case "gray": color = new Color32(128, 128, 128, 255); return true;
				case "black": color = Color.black; return true;
				case "orange": color = new Color32(255, 165, 0, 255); return true;
				case "brown": color = new Color32(165, 42, 42, 255); return true;
				case "maroon": color = new Color32(128, 0, 0, 255); return true;
				case "green": color = new Color32(0, 128, 0, 255); return true;
				case "olive": color = new Color32(128, 128, 0, 255); return true;
				case "navy": color = new Color32(0, 0, 128, 255); return true;
				case "teal": color = new Color32(0, 128, 128, 255); return true;
				case "aqua": color = Color.cyan; return true;
				default: color = new Color(0f, 0f, 0f, 1f); return false;
			}
		}

		public static string ToHtmlStringRGB(Color color)
		{
			Color32 c = color;
			return string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
		}
		public static string ToHtmlStringRGBA(Color color)
		{
			Color32 c = color;
			return string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a);
		}
	}
}
