/*
 * Defines a ten-slot Color palette, a fixed grey ramp, and a string form of the palette that can
 * be serialized. ToColorPalette uses reflection to read each string slot as hexadecimal and set
 * the same-named slot on a new palette.
 */
using System;
using System.Drawing;

namespace EMR.Winform.Theme
{
    public class ColorPalette
    {
        public Color Color01 { get; set; }

        public Color Color02 { get; set; }

        public Color Color03 { get; set; }

        public Color Color04 { get; set; }

        public Color Color05 { get; set; }

        public Color Color06 { get; set; }

        public Color Color07 { get; set; }

        public Color Color08 { get; set; }

        public Color Color09 { get; set; }

        public Color Color10 { get; set; }
    }

    /// <summary>
    /// Grey ramp that runs from white at 01 to near black at 10; the fields are static and not
    /// readonly, so assigning one changes it for every user.
    /// </summary>
    public class NeutralColorPalette
    {
        public static Color LightColor01 = Color.FromArgb(255, 255, 255);

        public static Color LightColor02 = Color.FromArgb(248, 248, 248);

        public static Color LightColor03 = Color.FromArgb(242, 242, 242);

        public static Color LightColor04 = Color.FromArgb(230, 230, 230);

        public static Color LightColor05 = Color.FromArgb(204, 204, 204);

        public static Color LightColor06 = Color.FromArgb(179, 179, 179);

        public static Color LightColor07 = Color.FromArgb(153, 153, 153);

        public static Color LightColor08 = Color.FromArgb(102, 102, 102);

        public static Color LightColor09 = Color.FromArgb(51, 51, 51);

        public static Color LightColor10 = Color.FromArgb(26, 26, 26);
    }

    /// <summary>
    /// String counterpart of ColorPalette for serialization; each slot holds a hex number, and
    /// names must match ColorPalette for values to carry over.
    /// </summary>
    [Serializable]
    public class ColorPaletteSheme
    {
        public string Color01 { get; set; }

        public string Color02 { get; set; }

        public string Color03 { get; set; }

        public string Color04 { get; set; }

        public string Color05 { get; set; }

        public string Color06 { get; set; }

        public string Color07 { get; set; }

        public string Color08 { get; set; }

        public string Color09 { get; set; }

        public string Color10 { get; set; }
    }

    public static class ColorPaletteShemeExtensions
    {
        public static ColorPalette ToColorPalette(this ColorPaletteSheme scheme)
        {
            return MapColorScheme<ColorPaletteSheme, ColorPalette>(scheme);
        }

        private static TTo MapColorScheme<TFrom, TTo>(TFrom scheme)
            where TTo : new()
        {
            var color = new TTo();
            Type toType = typeof(TTo);
            // Reads the properties of the runtime type of scheme, not of TFrom.
            var properties = scheme.GetType().GetProperties();
            foreach (var info in properties)
            {
                string propertyName = info.Name;
                // Parsed as base 16, so "FF8000" gives 16744448; a null value throws, and non-hex
                // text throws FormatException.
                int colorValue = Convert.ToInt32(info.GetValue(scheme, null).ToString(), 16);
                var propertyInfo = toType.GetProperty(propertyName);
                // Source properties with no same-named target are skipped silently.
                propertyInfo?.SetValue(color, colorValue.ToColor(), null);
            }

            return color;
        }
    }
}
