using System.Drawing;

namespace EMR.Winform.Controls
{
    /// <summary>
    /// The colours MaterialSchedulerControl draws its grid with.
    /// </summary>
    internal class SchedulerTheme
    {
        public Color HeaderColor { get; set; }

        public Color HourSperatorColor { get; set; }

        public Color LineColor { get; set; }

        public Color SelectionBackColor { get; set; }

        public Color HighLightHeaderColor { get; set; }
    }
}
