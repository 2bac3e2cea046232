/*
 * Shared base for drop-down style controls. OnPaint lays out, from left to right, an optional
 * icon, the text area, the arrow and the image buttons. It then calls overridable draw hooks in a
 * fixed order and ends with a disabled overlay. Opening and closing go through a PopupHandler
 * built in the constructor; subclasses assign DropDownControl as its content and may react in
 * OnPopup. OnMouseDown sends a left click to an image button, to the popup toggle or to
 * OnButtonClicked, depending on where it lands and on DropDownStyle. The mouse handlers keep
 * MouseState current and repaint for the hover effects.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EMR.Winform.PopupControl;

namespace EMR.Winform.Controls
{
    public abstract class MaterialDropDownControl : MaterialControl, IImageButtonControl, IPopupControlHost
    {
        /// <summary>
        /// Called when the text area is clicked in a style other than Dropdown; see OnMouseDown.
        /// </summary>
        protected abstract void OnButtonClicked();

        #region variable define
        /// <summary>
        /// Created on first use with this control as owner, so the collection can report additions
        /// and clears back through IImageButtonControl.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        protected MaterialImageButtonCollection Buttons => _buttons ?? (_buttons = new MaterialImageButtonCollection(this));

        private DropDownStyle _dropDownStyle = DropDownStyle.Dropdown;
        protected DropDownStyle DropDownStyle
        {
            get => _dropDownStyle;
            set
            {
                _dropDownStyle = value;
                Invalidate();
            }
        }

        private DropDownButtonStyle _buttonStyle = DropDownButtonStyle.Dropdown;
        protected DropDownButtonStyle ButtonStyle
        {
            get => _buttonStyle;
            set
            {
                _buttonStyle = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Width of each slot (icon, arrow, image button); the images drawn in these slots are 16
        /// by 16.
        /// </summary>
        protected const int ImageWidth = 20;
        protected const int ContentPadding = 5;

        public Image Icon { get; set; }

        /// <summary>
        /// Forwards to the popup handler. That handler is built in the base constructor, so a
        /// derived constructor can already set this.
        /// </summary>
        protected bool FixDropDownControlWidth
        {
            get => _popupHandler.FixDropDownControlWidth;
            set => _popupHandler.FixDropDownControlWidth = value;
        }

        private MaterialImageButtonCollection _buttons;
        private readonly PopupHandler _popupHandler;

        private readonly StringFormat _sf = new StringFormat
        {
            Alignment = StringAlignment.Near,
            LineAlignment = StringAlignment.Center
        };

        private ContentAlignment _textAlign = ContentAlignment.MiddleLeft;

        /// <summary>
        /// Buttons sit side by side at the right edge, ImageWidth pixels each; two buttons take 40
        /// pixels.
        /// </summary>
        private int ButtonRectWidth => Buttons.Count * ImageWidth;
        #endregion

        protected MaterialDropDownControl()
        {
            Size = new Size(100, 23);
            // Must exist before RegisterMouseEvent, which subscribes to its Popup event.
            _popupHandler = new PopupHandler(this);
            RegisterMouseEvent();
        }

        /// <summary>
        /// Maps each of the nine ContentAlignment values to a horizontal and a vertical
        /// StringAlignment; for example, BottomRight gives Far and Far. Only the base OnDrawText
        /// uses this format.
        /// </summary>
        protected ContentAlignment TextAlign
        {
            get => _textAlign;
            set
            {
                _textAlign = value;
                switch (_textAlign)
                {
                    case ContentAlignment.TopLeft:
                        _sf.Alignment = StringAlignment.Near;
                        _sf.LineAlignment = StringAlignment.Near;
                        break;

                    case ContentAlignment.TopCenter:
                        _sf.Alignment = StringAlignment.Center;
                        _sf.LineAlignment = StringAlignment.Near;
                        break;

                    case ContentAlignment.TopRight:
                        _sf.Alignment = StringAlignment.Far;
                        _sf.LineAlignment = StringAlignment.Near;
                        break;

                    case ContentAlignment.MiddleLeft:
                        _sf.Alignment = StringAlignment.Near;
                        _sf.LineAlignment = StringAlignment.Center;
                        break;

                    case ContentAlignment.MiddleCenter:
                        _sf.Alignment = StringAlignment.Center;
                        _sf.LineAlignment = StringAlignment.Center;
                        break;

                    case ContentAlignment.MiddleRight:
                        _sf.Alignment = StringAlignment.Far;
                        _sf.LineAlignment = StringAlignment.Center;
                        break;

                    case ContentAlignment.BottomLeft:
                        _sf.Alignment = StringAlignment.Near;
                        _sf.LineAlignment = StringAlignment.Far;
                        break;

                    case ContentAlignment.BottomCenter:
                        _sf.Alignment = StringAlignment.Center;
                        _sf.LineAlignment = StringAlignment.Far;
                        break;

                    case ContentAlignment.BottomRight:
                        _sf.Alignment = StringAlignment.Far;
                        _sf.LineAlignment = StringAlignment.Far;
                        break;
                }

                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;

            // The cursor position is read once in client coordinates and drives the hover fills of
            // the arrow.
            var mousePosition = PointToClient(MousePosition);

            #region Calculate rect size and display location

            // Without an icon the icon rectangle has zero size, so the text starts at x = 0;
            // with one, the text starts at its right edge.
            Rectangle iconRect = Icon == null ?
                new Rectangle(0, 0, 0, 0) :
                new Rectangle(0, 0, ImageWidth, Height);

            // The text width leaves room for the arrow and the buttons. With Width 100, an icon
            // and two buttons: icon 0–20, text 20 wide starting at 20, arrow 40–60, buttons
            // 60–100.
            Rectangle textRect = new Rectangle(iconRect.Right, iconRect.Y, Width - ImageWidth - ButtonRectWidth - iconRect.Width, Height);
            Rectangle arrowRect = new Rectangle(textRect.Right, 0, ImageWidth, Height);

            #endregion

            // The call order sets the layering: background first, then content, with the border
            // last so it lies over the hover fills.
            OnDrawBackground(g);
            OnDrawIcon(g, iconRect);
            OnDrawText(g, textRect);
            OnDrawArrow(g, arrowRect, mousePosition);
            OnDrawButton(g);
            OnDrawBorder(g);

            // When the control is disabled, a fill in the Disabled color is laid over everything
            // already drawn.
            if (Enabled) return;
            using (SolidBrush brush = new SolidBrush(Theme.BaseLine.Disabled))
            {
                g.FillRectangle(brush, ClientRectangle);
            }
        }

        protected virtual void OnDrawBackground(Graphics g)
        {
            switch (ButtonStyle)
            {
                case DropDownButtonStyle.Dropdown:
                    // The background is Surface only in Dropdown style while hovered; in every
                    // other case it is LightColor02.
                    var backColor = DropDownStyle != DropDownStyle.Dropdown || MouseState != MouseState.Hover
                        ? EMR.Winform.Theme.NeutralColorPalette.LightColor02
                        : Theme.BaseLine.Surface;
                    g.Clear(backColor);
                    break;
                case DropDownButtonStyle.Text:
                    // Text button style takes the parent's background color unless hovered, so
                    // this path reads Parent.
                    var textBackColor = MouseState == MouseState.Hover ? EMR.Winform.Theme.NeutralColorPalette.LightColor02 : Parent.BackColor;
                    g.Clear(textBackColor);
                    break;
                default:
                    // Any ButtonStyle other than the two handled values throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected virtual void OnDrawIcon(Graphics g, Rectangle iconRect)
        {
            if (Icon != null)
            {
                // The 16-pixel icon is centered vertically, or placed at the top when the control
                // is 16 pixels tall or less.
                int yOffset = Height > 16 ? (Height - 16) / 2 : 0;
                g.DrawImage(Icon, new Rectangle((iconRect.Width - 16) / 2, yOffset, 16, 16));
            }
        }

        protected virtual void OnDrawText(Graphics g, Rectangle textRect)
        {
            // The text area gets a hover highlight only in Dropdown style.
            if (DropDownStyle == DropDownStyle.Dropdown && textRect.Contains(PointToClient(MousePosition)))
            {
                var backColor = ButtonStyle == DropDownButtonStyle.Text ? Theme.BaseLine.Hover : Theme.BaseLine.Surface;
                using (SolidBrush backBrush = new SolidBrush(backColor))
                {
                    g.FillRectangle(backBrush, textRect);
                }
            }

            var textSize = g.MeasureString(Text, Font);
            // The text box is the measured height plus 2, centered vertically: Height 23 with a
            // 17-pixel text gives height 19 at offset 2. A control no taller than that uses its
            // whole height at offset 0.
            var height = Height > textSize.Height + 2 ? (int)textSize.Height + 2 : Height;
            var yOffset = Height > textSize.Height + 2 ? (Height - (int)textSize.Height - 2) / 2 : 0;
            textRect.X += ContentPadding;
            textRect.Width -= ContentPadding;
            textRect.Y += yOffset;
            textRect.Height = height;

            using (SolidBrush foreBrush = new SolidBrush(ForeColor))
            {
                g.DrawString(Text, Font, foreBrush, textRect, _sf);
            }
        }

        protected virtual void OnDrawArrow(Graphics g, Rectangle arrowRect, Point mousePosition)
        {
            // The arrow hover fill follows the same rule as the text area: Dropdown style only.
            if (DropDownStyle == DropDownStyle.Dropdown && arrowRect.Contains(mousePosition))
            {
                var backColor = ButtonStyle == DropDownButtonStyle.Text ? Theme.BaseLine.Hover : Theme.BaseLine.Surface;
                using (SolidBrush backBrush = new SolidBrush(backColor))
                {
                    g.FillRectangle(backBrush, arrowRect);
                }
            }

            // The arrow points up while the popup is open.
            ArrowDirection direction = _popupHandler.DroppedDown ? ArrowDirection.Up : ArrowDirection.Down;
            DrawHelper.DrawArrow(g, arrowRect, direction);

            // The separator between text and arrow exists only in Split style. It is always drawn
            // for Dropdown button style, and only while the arrow is hovered for Text style.
            if (DropDownStyle != DropDownStyle.Split) return;
            switch (ButtonStyle)
            {
                case DropDownButtonStyle.Dropdown:
                    using (Pen borderPen = new Pen(Theme.BaseLine.Line))
                    {
                        g.DrawLine(borderPen, arrowRect.Left + 1, 1, arrowRect.Left + 1, Height - 2);
                    }
                    break;
                case DropDownButtonStyle.Text:
                    if (arrowRect.Contains(mousePosition))
                    {
                        using (Pen borderPen = new Pen(Theme.BaseLine.Line))
                        {
                            g.DrawLine(borderPen, arrowRect.Left + 1, 1, arrowRect.Left + 1, Height - 2);
                        }
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected virtual void OnDrawButton(Graphics g)
        {
            for (int i = 0; i < Buttons.Count; ++i)
            {
                int yOffset = Height > 16 ? (Height - 16) / 2 : 0;
                // Each button is placed from the right edge: with two buttons and Width 100 they
                // land at x 62 and 82, each inset 2 pixels inside its 20-pixel slot.
                Rectangle rect = new Rectangle(Width - (Buttons.Count - i) * ImageWidth + 2, yOffset, 16, 16);
                g.DrawImage(Buttons[i], rect);
            }
        }

        protected virtual void OnDrawBorder(Graphics g)
        {
            // Hover or an open popup emphasises the border. Dropdown style switches the border to
            // the primary color; Text style draws a border only in that case.
            bool needDrawBorder = MouseState == MouseState.Hover || _popupHandler.DroppedDown;
            switch (ButtonStyle)
            {
                case DropDownButtonStyle.Dropdown:
                    var borderColor = needDrawBorder ? Theme.ThemeColor.Primary : Theme.BaseLine.Line;
                    using (Pen borderPen = new Pen(borderColor, 1))
                    {
                        g.DrawRectangle(borderPen, 0, 0, Width - 1, Height - 1);
                    }
                    break;
                case DropDownButtonStyle.Text:
                    if (needDrawBorder)
                    {
                        using (Pen pen = new Pen(Theme.BaseLine.Line, 1))
                        {
                            g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                        }
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected virtual Control DropDownControl
        {
            get => _popupHandler.DropDownControl;
            set => _popupHandler.DropDownControl = value;
        }

        /// <summary>
        /// Flips the popup between open and closed.
        /// </summary>
        private void DropdownClicked()
        {
            _popupHandler.Switch();
        }

        public void ShowDropDown()
        {
            _popupHandler.ShowDropDown();
        }

        protected virtual void OnPopup()
        {
        }

        public void HideDropDown()
        {
            _popupHandler.HideDropDown();
        }

        #region mouse event

        private void RegisterMouseEvent()
        {
            MouseEnter += (s, e) =>
            {
                MouseState = MouseState.Hover;
                Invalidate();
            };

            MouseLeave += (s, e) =>
            {
                MouseState = MouseState.Out;
                Invalidate();
            };

            // Repaints on every move because the hover fills of the text and arrow depend on the
            // cursor position read while painting.
            MouseMove += (s, e) =>
            {
                Invalidate();
            };

            // When the handler raises Popup, the control repaints (arrow direction, border) before
            // the OnPopup hook runs.
            _popupHandler.Popup += (s, e) =>
            {
                Invalidate();
                OnPopup();
            };

            LostFocus += (s, e) =>
            {
                Invalidate();
            };
        }
        #endregion

        #region Implementation of IImageButtonControl

        /// <summary>
        /// Adding or clearing buttons changes ButtonRectWidth and with it the whole layout, so both
        /// trigger a repaint.
        /// </summary>
        public void OnImageButtonAdd(int index)
        {
            Invalidate();
        }

        public void OnImageButtonsClear()
        {
            Invalidate();
        }
        #endregion

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Focus is taken on any mouse press, before the Enabled and button checks.
            Focus();
            if (Enabled && e.Button == MouseButtons.Left)
            {
                // Clicks to the right of Width - ButtonRectWidth belong to the image buttons.
                if (Buttons.Count > 0 && e.X > Width - ButtonRectWidth)
                {
                    // Gives a 1-based index counted from the leftmost button. With Width 100 and
                    // two buttons, x 70 gives ceil(10/20) = 1 and x 85 gives ceil(25/20) = 2.
                    var imgBtnIndex = (int)Math.Ceiling((e.X - Width + ButtonRectWidth) / (double)ImageWidth);
                    OnImageButtonClicked(imgBtnIndex);
                }
                else if (DropDownStyle == DropDownStyle.Dropdown)
                {
                    // In Dropdown style every other left click toggles the popup.
                    DropdownClicked();
                }
                else
                {
                    // Outside Dropdown style the text area acts as its own button. This hit
                    // rectangle starts at ContentPadding when there is no icon, or after the icon
                    // when there is one, and ends before the arrow and the buttons.
                    var textRect = Icon == null ? new Rectangle(ContentPadding, 0, Width - ContentPadding - ImageWidth - ButtonRectWidth, Height) : new Rectangle(ImageWidth, 0, Width - 2 * ImageWidth - ButtonRectWidth, Height);
                    if (textRect.Contains(e.Location))
                    {
                        OnButtonClicked();
                    }
                    else
                    {
                        // Clicks on the arrow or the icon still toggle the popup.
                        DropdownClicked();
                    }
                }
            }

            // Base handling, including MouseDown subscribers, runs after the routing above.
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Receives the 1-based index from OnMouseDown and does nothing unless overridden.
        /// </summary>
        protected virtual void OnImageButtonClicked(int imgBtnIndex)
        {
        }
    }
}
