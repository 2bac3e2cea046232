/*
 * Builds GDI+ shapes and paints small themed widgets: rounded-rectangle and triangle arrow paths,
 * linear color blends, bitmap arrows, check boxes and radio buttons. The path builders return a
 * new GraphicsPath that the caller owns and must dispose. The painting methods draw straight onto
 * the Graphics passed in. Check box and radio colors are read from ThemeManager.Instance.Theme on
 * each call, so a theme switch shows on the next repaint. The bool DrawCheckBox overload maps to a
 * CheckBoxState and defers to the state-based overload.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using EMR.Winform.Theme;

namespace EMR.Winform
{
    /// <summary>
    /// 绘图助手类，提供常用的绘制路径和方法等。
    /// </summary>
    public static class DrawHelper
    {
        /// <summary>
        /// 创建圆角矩形
        /// </summary>
        /// <param name="x">坐标X</param>
        /// <param name="y">坐标Y</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <param name="radius">圆角大小</param>
        /// <returns><see cref="GraphicsPath"/> 圆角矩形图形路径。</returns>
        public static GraphicsPath CreateRoundRect(float x, float y, float width, float height, float radius)
        {
            // Traces the outline clockwise from the top-left corner. Each corner is a quarter arc
            // inside a square of side 2*radius, and straight edges join the arcs; e.g. x=0, y=0,
            // width=100, radius=5 gives a top edge from (5,0) to (95,0).
            var gp = new GraphicsPath();
            gp.AddArc(x, y, radius * 2, radius * 2, 180, 90);
            gp.AddLine(x + radius, y, x + width - radius, y);
            gp.AddArc(x + width - radius * 2, y, radius * 2, radius * 2, 270, 90);
            gp.AddLine(x + width, y + radius, x + width, y + height - radius);
            gp.AddArc(x + width - radius * 2, y + height - radius * 2, radius * 2, radius * 2, 0, 90);
            gp.AddLine(x + width - radius, y + height, x + radius, y + height);
            gp.AddArc(x, y + height - radius * 2, radius * 2, radius * 2, 90, 90);
            gp.AddLine(x, y + height - radius, x, y + radius);
            // The left edge ends where the first arc starts, and CloseFigure seals the outline so
            // it fills as one closed shape.
            gp.CloseFigure();
            return gp;
        }

        /// <summary>
        /// 创建圆角矩形
        /// </summary>
        /// <param name="rect">矩形边界</param>
        /// <param name="radius">圆角大小</param>
        /// <returns><see cref="GraphicsPath"/> 圆角矩形图形路径。</returns>
        public static GraphicsPath CreateRoundRect(Rectangle rect, float radius)
        {
            // The path spans the full Width and Height, so its right edge lies at rect.X +
            // rect.Width and its bottom at rect.Y + rect.Height.
            return CreateRoundRect(rect.X, rect.Y, rect.Width, rect.Height, radius);
        }

        /// <summary>
        /// 创建箭头路径
        /// </summary>
        /// <param name="rect">矩形边界</param>
        /// <param name="direction">箭头指向的方向</param>
        /// <param name="arrowSize">箭头的大小</param>
        /// <returns><see cref="GraphicsPath"/> 箭头图像路径</returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public static GraphicsPath CreateArrowPath(Rectangle rect, ArrowDirection direction, int arrowSize = 10)
        {
            var gp = new GraphicsPath();
            // The triangle is centered on the rectangle's midpoint, and only arrowSize sets its
            // extent: the base is arrowSize long and the height is arrowSize/2. Example: a 20x20
            // rect at the origin with arrowSize 10 pointing Up gives a base from (5,12.5) to
            // (15,12.5) and a tip at (10,7.5).
            var center = new PointF(rect.X + rect.Width / 2f, rect.Y + rect.Height / 2f);
            switch (direction)
            {
                case ArrowDirection.Up:
                    var upP1 = new PointF(center.X - arrowSize / 2f, center.Y + arrowSize / 4f);
                    var upP2 = new PointF(center.X + arrowSize / 2f, center.Y + arrowSize / 4f);
                    var upP3 = new PointF(center.X, center.Y - arrowSize / 4f);
                    // The base is drawn first, then the two sides back to the starting point.
                    gp.AddLine(upP1, upP2);
                    gp.AddLine(upP2, upP3);
                    gp.AddLine(upP3, upP1);
                    break;
                // Down mirrors Up vertically: the base lies above the center and the tip below it.
                case ArrowDirection.Down:
                    var downP1 = new PointF(center.X - arrowSize / 2f, center.Y - arrowSize / 4f);
                    var downP2 = new PointF(center.X + arrowSize / 2f, center.Y - arrowSize / 4f);
                    var downP3 = new PointF(center.X, center.Y + arrowSize / 4f);
                    gp.AddLine(downP1, downP2);
                    gp.AddLine(downP2, downP3);
                    gp.AddLine(downP3, downP1);
                    break;
                // Left and Right turn the base vertical, arrowSize tall, with the tip arrowSize/4
                // from the center horizontally.
                case ArrowDirection.Left:
                    var leftP1 = new PointF(center.X + arrowSize / 4f, center.Y - arrowSize / 2f);
                    var leftP2 = new PointF(center.X + arrowSize / 4f, center.Y + arrowSize / 2f);
                    var leftP3 = new PointF(center.X - arrowSize / 4f, center.Y);
                    gp.AddLine(leftP1, leftP2);
                    gp.AddLine(leftP2, leftP3);
                    gp.AddLine(leftP3, leftP1);
                    break;
                case ArrowDirection.Right:
                    var rightP1 = new PointF(center.X - arrowSize / 4f, center.Y - arrowSize / 2f);
                    var rightP2 = new PointF(center.X - arrowSize / 4f, center.Y + arrowSize / 2f);
                    var rightP3 = new PointF(center.X + arrowSize / 4f, center.Y);
                    gp.AddLine(rightP1, rightP2);
                    gp.AddLine(rightP2, rightP3);
                    gp.AddLine(rightP3, rightP1);
                    break;
                default:
                    // Only the four named directions are accepted; any other enum value throws.
                    throw new ArgumentOutOfRangeException(nameof(direction), direction, null);
            }

            return gp;
        }

        /// <summary>
        /// 背景颜色（如背景图的颜色）与前景色合并，产生染色后的颜色。
        /// 使用线性内插法实现Alpha通道与特定背景的颜色合并。
        /// </summary>
        /// <param name="backgroundColor"></param>
        /// <param name="frontColor"></param>
        /// <param name="blend"></param>
        /// <returns></returns>
        public static Color BlendColor(Color backgroundColor, Color frontColor, double blend)
        {
            // blend is a weight on a 0–255 scale, not 0–1: 0 yields the background and 255 the
            // front color. Example: background R=255, front R=0, blend 51 gives ratio 0.2 and R =
            // (int)(255*0.8 + 0*0.2) = 204. A blend outside 0–255 can push a channel out of range,
            // which Color.FromArgb rejects with an exception.
            var ratio = blend / 255;
            var invRatio = 1 - ratio;

            var r = (int) (backgroundColor.R * invRatio + frontColor.R * ratio);
            var g = (int) (backgroundColor.G * invRatio + frontColor.G * ratio);
            var b = (int) (backgroundColor.B * invRatio + frontColor.B * ratio);
            // The result is fully opaque, and the int casts truncate rather than round.
            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// 背景颜色（如背景图的颜色）与前景色(含有blend透明度通道)合并，产生染色后的颜色。
        /// 使用线性内插法实现Alpha通道与特定背景的颜色合并。
        /// </summary>
        /// <param name="backgroundColor"></param>
        /// <param name="frontColor"></param>
        /// <returns></returns>
        public static Color BlendColor(Color backgroundColor, Color frontColor)
        {
            // The front color's own alpha is the weight, so a half-transparent front (A=128) is
            // flattened onto the background into an opaque color.
            return BlendColor(backgroundColor, frontColor, frontColor.A);
        }

        public static void DrawArrow(Graphics g, Rectangle rect, ArrowDirection direction)
        {
            // The bitmap is drawn at a fixed 10x10 centered in rect, whatever the image's own
            // size; e.g. rect (0,0,30,20) gives (10,5,10,10). Integer division rounds an odd
            // leftover toward the top-left.
            var rec = new Rectangle(rect.X + (rect.Width - 10) / 2, rect.Y + (rect.Height - 10) / 2, 10, 10);
            switch (direction)
            {
                case ArrowDirection.Up:
                    g.DrawImage(Properties.Resources.Up, rec);
                    break;
                case ArrowDirection.Down:
                    g.DrawImage(Properties.Resources.Down, rec);
                    break;
                case ArrowDirection.Left:
                    g.DrawImage(Properties.Resources.Left, rec);
                    break;
                case ArrowDirection.Right:
                    g.DrawImage(Properties.Resources.Right, rec);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(direction), direction, null);
            }
        }

        public static void DrawCheckBox(Graphics g, Rectangle checkBoxRect, bool isChecked, bool isActive)
        {
            // This overload can express only checked or unchecked; the mixed look needs the
            // CheckBoxState overload.
            CheckBoxState state = isChecked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal;
            DrawCheckBox(g, checkBoxRect, state, isActive);
        }

        public static void DrawCheckBox(Graphics g, Rectangle checkBoxRect, CheckBoxState checkBoxState, bool isActive)
        {
            // Checked fills the box with the primary color and stretches the check bitmap over it.
            // Mixed draws a primary outline around a solid inner square. Every other state,
            // including the hot, pressed and disabled variants, draws only an outline. isActive
            // affects only that outline.
            switch (checkBoxState)
            {
                case CheckBoxState.CheckedNormal:
                {
                    using (var sb = new SolidBrush(ThemeManager.Instance.Theme.ThemeColor.Primary))
                    {
                        g.FillRectangle(sb, checkBoxRect);
                    }

                    //画√
                    g.DrawImage(Properties.Resources.Check, checkBoxRect);
                    break;
                }
                case CheckBoxState.MixedNormal:
                    using (var p = new Pen(ThemeManager.Instance.Theme.ThemeColor.Primary, 1))
                    {
                        // Width - 1 and Height - 1 keep the 1 px outline inside the box, because
                        // DrawRectangle covers one pixel past the given width and height.
                        g.DrawRectangle(p, checkBoxRect.X, checkBoxRect.Y, checkBoxRect.Width - 1, checkBoxRect.Height - 1);
                    }

                    using (var sb = new SolidBrush(ThemeManager.Instance.Theme.ThemeColor.Primary))
                    {
                        // For a 16x16 box the fill is 12x12 at offset (2,2), which leaves a 1 px
                        // gap between the fill and the outline.
                        var paintRect = new Rectangle(checkBoxRect.X + 2, checkBoxRect.Y + 2, checkBoxRect.Width - 4,
                            checkBoxRect.Height - 4);
                        g.FillRectangle(sb, paintRect);
                    }

                    break;
                default:
                    var penColor = isActive
                        ? ThemeManager.Instance.Theme.ThemeColor.Primary
                        : ThemeManager.Instance.Theme.BaseLine.Line;
                    using (var p = new Pen(penColor, 1))
                    {
                        var paintRect = new Rectangle(checkBoxRect.X, checkBoxRect.Y, checkBoxRect.Width - 1, checkBoxRect.Height - 1);
                        g.DrawRectangle(p, paintRect.X, paintRect.Y, paintRect.Width, paintRect.Height);
                    }

                    break;
            }
        }

        public static void DrawRadioButton(Graphics graphics, Rectangle boxRect, bool itemChecked, bool isActive)
        {
            // A checked item uses the primary color even when inactive; an unchecked item uses it
            // only while active.
            var mainColor = isActive || itemChecked ? ThemeManager.Instance.Theme.ThemeColor.Primary : ThemeManager.Instance.Theme.BaseLine.Line;

            using (var b = new SolidBrush(mainColor))
            {
                using (var p = new Pen(mainColor, 2))
                {
                    // The 2 px pen is centered on the ellipse bounds, so the ring extends about a
                    // pixel beyond boxRect.
                    graphics.DrawEllipse(p, boxRect.X, boxRect.Y, boxRect.Width, boxRect.Height);

                    // An unchecked item stops after the ring; the using blocks still dispose the
                    // pen and brush on this early return.
                    if (!itemChecked) return;
                    // The dot is inset 3 px and uses width - 6 for both axes, so it is round and
                    // centered only in a square box; e.g. a 16x16 box gives a 10x10 dot at (3,3).
                    var width = boxRect.Width - 4 - 2;
                    graphics.FillEllipse(b, boxRect.X + 2 + 1, boxRect.Y + 2 + 1, width, width);
                }
            }
        }
    }
}
