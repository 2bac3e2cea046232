/*
 * Flat button that draws no border and fills its background with the theme hover colour while
 * hovered, or with BackColor otherwise, using a rounded path when Radius is positive.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace EMR.Winform.Controls
{
    public class MaterialTextButton : MaterialButtonAbstract
    {
        /// <summary>
        /// Left empty so no outline is drawn around the fill.
        /// </summary>
        protected override void DrawBorder(Graphics graphics)
        {
            // do not draw border
        }

        protected override void DrawBackGround(Graphics graphics)
        {
            var backColor = MouseState == MouseState.Hover
                ? Theme.BaseLine.Hover
                : BackColor;

            using (SolidBrush b = new SolidBrush(backColor))
            {
                if (Radius > 0)
                {
                    GraphicsPath path = DrawHelper.CreateRoundRect(ClientRectangle, Radius);
                    graphics.FillPath(b, path);
                    path.Dispose();
                }
                else
                {
                    graphics.FillRectangle(b, ClientRectangle);
                }
            }
        }
    }
}
