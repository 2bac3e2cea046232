/*
 * Paints a button in fixed layers: base painting, then the subclass's DrawBackGround, then
 * DrawBorder, then Text centred in ForeColor, so each later layer lies on top. The mouse handlers
 * set MouseState and invalidate, which lets subclasses paint hover and pressed looks from that
 * state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EMR.Winform.Controls
{
    /// <summary>
    /// Base of the Material buttons: the subclass paints background and border, then the text is
    /// drawn centred in ForeColor.
    /// </summary>
    public abstract class MaterialButtonAbstract : MaterialControl
    {
        private int _radius;

        /// <summary>
        /// Corner radius; 0 gives square corners.
        /// </summary>
        public int Radius
        {
            get => _radius;
            set
            {
                _radius = value;
                // Repaints so the new corner shape shows at once.
                Invalidate();
            }
        }

        /// <summary>
        /// Created once per button and reused on every paint.
        /// </summary>
        private readonly StringFormat _sf = new StringFormat
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center
        };

        protected abstract void DrawBackGround(Graphics graphics);

        protected abstract void DrawBorder(Graphics graphics);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawBackGround(e.Graphics);
            DrawBorder(e.Graphics);
            using (var brush = new SolidBrush(ForeColor))
            {
                e.Graphics.DrawString(Text, Font, brush, ClientRectangle, _sf);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // The state is set before the base call, so MouseEnter handlers already see Hover.
            SetMouseState(MouseState.Hover);
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            SetMouseState(MouseState.Out);
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            SetMouseState(MouseState.Down);
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Releasing returns to Hover, not Out; only OnMouseLeave sets Out.
            SetMouseState(MouseState.Hover);
            base.OnMouseUp(e);
        }

        private void SetMouseState(MouseState state)
        {
            MouseState = state;
            // Every state change triggers a repaint.
            Invalidate();
        }
    }
}
