using System.Drawing;

namespace EMR.Winform
{
    public static class ColorExtension
    {
        /// <summary>
        /// Converts ARGB(hexadecimal code) integer to <see cref="Color"/> structure.
        /// </summary>
        /// <param name="argb">hexadecimal code of color</param>
        /// <returns></returns>
        public static Color ToColor(this int argb)
        {
            // The alpha byte is discarded, so the result is always opaque. For example, 0x336699
            // gives R 51, G 102, B 153.
            var red = (argb & 0xFF0000) >> 0x10;
            var green = (argb & 0xFF00) >> 8;
            var blue = argb & 0xFF;
            return Color.FromArgb(red, green, blue);
        }

        /// <summary>
        /// Remove Alpha Channel of <see cref="Color"/> structure.
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static Color RemoveAlpha(this Color color)
        {
            return Color.FromArgb(color.R, color.G, color.B);
        }

        /// <summary>
        /// Set or Reset Alpha Channel of a color.
        /// </summary>
        /// <param name="color"></param>
        /// <param name="alpha">alpha value(0~255)</param>
        /// <returns></returns>
        public static Color SetAlpha(this Color color, int alpha)
        {
            // An out-of-range alpha is not clamped. It falls back to fully opaque, so both 300 and
            // -1 become 255.
            if (alpha < 0 || alpha > 255) alpha = 255;
            return Color.FromArgb(alpha, color.R, color.G, color.B);
        }

        /// <summary>
        /// 将一个百分比值（整数，0-100）转换为颜色分量格式（实数 0-255）
        /// </summary>
        /// <param name="percentage"></param>
        /// <returns></returns>
        public static int PercentageToColorComponent(this int percentage)
        {
            // The result is truncated: 50 gives 127 (from 127.5). The input is not range-checked,
            // so 200 gives 510.
            return (int) (percentage / 100.0 * 255.0);
        }
    }
}
