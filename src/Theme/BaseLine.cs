/*
 * Settable Color holder for a theme's base surface and divider colours; nothing here sets defaults
 * or checks values.
 */
using System.Drawing;

namespace EMR.Winform.Theme
{
    public class BaseLine
    {
        public Color FormHeader { get; set; }

        public Color Background { get; set; }

        public Color Surface { get; set; }

        public Color Hover { get; set; }

        public Color Disabled { get; set; }

        public Color Line { get; set; }

        public Color Seperator { get; set; }
        public Color TableHeader { get; set; }
    }
}
