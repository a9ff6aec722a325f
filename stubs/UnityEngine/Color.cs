// Stand-in for the colour part of Unity's engine API (Color, Color32, ColorUtility), written for this project.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Of Unity's named colours only red, green, white, cyan, magenta and yellow exist here;
    /// Unity's Color also offers black, blue, gray, grey and clear, among others.
    /// </summary>
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color green => new Color(0f, 1f, 0f, 1f);
        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color cyan => new Color(0f, 1f, 1f, 1f);
        public static Color magenta => new Color(1f, 0f, 1f, 1f);
        public static Color yellow => new Color(1f, 0.92f, 0.016f, 1f);

        /// <summary>
        /// Internal here, while Unity's Color.LerpUnclamped is public.
        /// </summary>
        internal static Color LerpUnclamped(Color x, Color y, float t) => new Color(
            x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);

        internal Color WithAlpha(float alpha) => new Color(r, g, b, alpha);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        /// <summary>
        /// Internal here, so code outside this assembly cannot read or set it; in Unity, Color32.a
        /// is public like r, g and b.
        /// </summary>
        internal byte a;

        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

        private static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);

        internal static Color32 FromColor(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "RGBA({0}, {1}, {2}, {3})", r, g, b, a);
    }

    public static class ColorUtility
    {
        private static readonly Dictionary<string, string> Names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "red", "#FF0000" }, { "cyan", "#00FFFF" }, { "blue", "#0000FF" }, { "darkblue", "#0000A0" },
            { "lightblue", "#ADD8E6" }, { "purple", "#800080" }, { "yellow", "#FFFF00" }, { "lime", "#00FF00" },
            { "fuchsia", "#FF00FF" }, { "white", "#FFFFFF" }, { "silver", "#C0C0C0" }, { "grey", "#808080" },
            { "gray", "#808080" }, { "black", "#000000" }, { "orange", "#FFA500" }, { "brown", "#A52A2A" },
            { "maroon", "#800000" }, { "green", "#008000" }, { "olive", "#808000" }, { "navy", "#000080" },
            { "teal", "#008080" }, { "aqua", "#00FFFF" }, { "magenta", "#FF00FF" },
        };

        // Accepts #RGB, #RGBA, #RRGGBB, #RRGGBBAA and a few colour names.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default(Color);
            if (string.IsNullOrEmpty(htmlString)) return false;
            string s = htmlString.Trim();
            if (Names.TryGetValue(s, out string hex)) s = hex;
            if (s.Length < 2 || s[0] != '#') return false;
            s = s.Substring(1);
            int[] d = new int[s.Length];
            for (int i = 0; i < s.Length; i++)
            {
                d[i] = HexDigit(s[i]);
                if (d[i] < 0) return false;
            }
            byte r, g, b, a = 255;
            switch (s.Length)
            {
                case 3:
                case 4:
                    r = (byte)(d[0] * 17); g = (byte)(d[1] * 17); b = (byte)(d[2] * 17);
                    if (s.Length == 4) a = (byte)(d[3] * 17);
                    break;
                case 6:
                case 8:
                    r = (byte)(d[0] * 16 + d[1]); g = (byte)(d[2] * 16 + d[3]); b = (byte)(d[4] * 16 + d[5]);
                    if (s.Length == 8) a = (byte)(d[6] * 16 + d[7]);
                    break;
                default:
                    return false;
            }
            color = new Color32(r, g, b, a);
            return true;
        }

        private static int HexDigit(char c)
        {
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'a' && c <= 'f') return c - 'a' + 10;
            if (c >= 'A' && c <= 'F') return c - 'A' + 10;
            return -1;
        }
    }
}
