/*
 * Settable Color holder for the theme's status colours and its link colour.
 */
using System.Drawing;

namespace EMR.Winform.Theme
{
    public class FunctionColor
    {
        public Color Warning { get; set; }
        public Color Error { get; set; }
        public Color Success { get; set; }

        public Color Link { get; set; }
    }
}
