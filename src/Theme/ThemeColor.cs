/*
 * Settable Color holder for a primary and a secondary colour, each with light and dark variants.
 */
using System.Drawing;

namespace EMR.Winform.Theme
{
    public class ThemeColor
    {
        public Color Primary { get; set; }
        public Color PrimaryLight { get; set; }
        public Color PrimaryDark { get; set; }
        public Color Secondary { get; set; }
        public Color SecondaryLight { get; set; }
        public Color SecondaryDark { get; set; }
    }
}
