/*
 * Base control that takes its colors from the shared theme manager and paints with high-quality
 * GDI+ settings. The constructor sets double-buffered, resize-redraw and transparent-background
 * styles, then applies theme colors and a default font. ThemeChanged reapplies the colors. Theme
 * is read live from ThemeManager.Instance, so it tracks the current theme.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using EMR.Winform.Font;
using EMR.Winform.Theme;

namespace EMR.Winform
{
    /// <summary>
    /// Material基础控件。
    /// </summary>
    public class MaterialControl : Control, IMaterialControl
    {
        [Browsable(false)] public virtual MaterialTheme Theme => ThemeManager.Instance.Theme;

        [Browsable(false)] public virtual MouseState MouseState { get; set; }

        private Color _hoverColor;

        public virtual Color HoverColor
        {
            get => _hoverColor;
            set
            {
                _hoverColor = value;
                // Invalidate schedules a repaint, so a new hover color, including one set by
                // ThemeChanged, shows on the next paint.
                Invalidate();
            }
        }

        public virtual void ThemeChanged()
        {
            BackColor = Theme.BaseLine.Surface;
            HoverColor = Theme.BaseLine.Hover;
            ForeColor = Theme.TextColor.PrimaryText;
        }

        public MaterialControl()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor |
                     ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
            InitProperties();
        }

        private void InitProperties()
        {
            DoubleBuffered = true;
            Anchor = AnchorStyles.None;
            BackColor = Theme.BaseLine.Surface;
            HoverColor = Theme.BaseLine.Hover;
            Font = FontProvider.MsYahei09;
            ForeColor = Theme.TextColor.PrimaryText;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            // Clearing to the parent's back color makes unpainted areas blend with the container.
            // Parent is read without a check, so painting assumes the control has a parent.
            e.Graphics.Clear(Parent.BackColor);
            base.OnPaint(e);
        }
    }
}
