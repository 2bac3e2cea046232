/*
 * Edits an hour:minute(:second) value held in a mutable Time object. A left click picks one cell
 * (hour, minute, or second when IsShowSecond is set), focuses the control and shows a caret. Typed
 * digits, the mouse wheel, or clicks on the up/down column at the right then change that cell in
 * place. After each change the whole value is clamped into MinTime..MaxTime and EditorValueChanged
 * is raised. Losing focus clears the selection, so keystrokes are ignored until a cell is clicked
 * again.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EMR.Winform.Font;

namespace EMR.Winform.Controls
{
    public class MaterialTimePicker : MaterialControl
    {
        public event EventHandler EditorValueChanged;
        /// <summary>
        /// The cell that keys, the wheel and arrow clicks act on; with None, no cell is changed.
        /// </summary>
        private enum SelectionArea
        {
            None,
            Hour,
            Minute,
            Second
        }

        [System.ComponentModel.Browsable(false)]
        public Time Time
        {
            get => _time;
            set
            {
                // Assigning a value that == reports equal to the current one does nothing, so no
                // event is raised.
                if (value == _time) return;
                _time = value;
                Invalidate();
                EditorValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public virtual Time MinTime
        {
            get => _minTime;
            set
            {
                // A minimum not below the current maximum is ignored. A raised minimum pulls Time
                // up to it.
                if (value >= MaxTime)
                    return;
                _minTime = value;
                if (value > Time)
                    Time = value.Copy();
            }
        }

        public virtual Time MaxTime
        {
            get => _maxTime;
            set
            {
                // A maximum not above the current minimum is ignored. A lowered maximum pulls Time
                // down to it.
                if (value <= MinTime)
                    return;
                _maxTime = value;
                if (value < Time)
                    Time = value.Copy();
            }
        }

        private const int HorizonPadding = 3;
        private const int VerticalPadding = 3;
        /// <summary>
        /// Cells are 20 wide with a 3-pixel separator between them: hour at x 3–23, minute 26–46,
        /// second 49–69.
        /// </summary>
        private const int InputRectWidth = 20;
        private const int SperatorCharWidth = 3;
        private const string SperatorChar = ":";
        private const int ArrowWidth = 24;
        private Time _time = Time.MinValue;
        private Time _minTime = Time.MinValue;
        private Time _maxTime = Time.MaxValue;
        private readonly StringFormat _sf = new StringFormat
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center
        };

        public bool IsShowSecond
        {
            get => _isShowSecond;
            set
            {
                _isShowSecond = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Created on first use and bound to this control.
        /// </summary>
        public Win32Caret Caret => _caret ?? (_caret = new Win32Caret(this));
        public bool CaretCreated { get; private set; }

        private bool _isShowSecond;
        private Win32Caret _caret;
        private Rectangle _hourRect;
        private Rectangle _minuteRect;
        private Rectangle _secondRect;

        private SelectionArea _selectionArea;
        /// <summary>
        /// Changing the cell also hides the caret; callers that want it shown call SetCaretPos
        /// afterwards.
        /// </summary>
        private SelectionArea SelectArea
        {
            get => _selectionArea;
            set
            {
                _selectionArea = value;
                // Another cell starts two-digit entry afresh.
                _preKeyDownValue = 0;
                Caret.Hide();
                Invalidate();
            }
        }

        public MaterialTimePicker()
        {
            Size = new Size(100, 23);
            ImeMode = ImeMode.Off;
            _selectionArea = SelectionArea.None;
            // The cell rectangles are built once here from the initial 23-pixel height, which
            // gives cells 17 high.
            _hourRect = new Rectangle(HorizonPadding, VerticalPadding, InputRectWidth, Height - 2 * VerticalPadding);
            _minuteRect = new Rectangle(_hourRect.Right + SperatorCharWidth, VerticalPadding, InputRectWidth, Height - 2 * VerticalPadding);
            _secondRect = new Rectangle(_minuteRect.Right + SperatorCharWidth, VerticalPadding, InputRectWidth, Height - 2 * VerticalPadding);
            RegisterEvents();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            var mousePosition = PointToClient(MousePosition);
            g.Clear(Theme.BaseLine.Surface);

            DrawValue(g, _hourRect, Time.Hour, SelectArea == SelectionArea.Hour);
            DrawSperator(g, new Rectangle(_hourRect.Right, 0, SperatorCharWidth, Height - 2));
            DrawValue(g, _minuteRect, Time.Minute, SelectArea == SelectionArea.Minute);
            if (IsShowSecond)
            {
                DrawSperator(g, new Rectangle(_minuteRect.Right, 0, SperatorCharWidth, Height - 2));
                DrawValue(g, _secondRect, Time.Second, SelectArea == SelectionArea.Second);
            }

            using (Pen borderPen = new Pen(Theme.BaseLine.Line))
            {
                g.DrawLine(borderPen, Width - ArrowWidth, 1, Width - ArrowWidth, Height - 1);
                // The horizontal line splits the arrow column into an upper increment half and a
                // lower decrement half, which MouseDown tells apart at Height / 2.
                g.DrawLine(borderPen, Width - ArrowWidth + 1, (Height - 2) / 2, Width - 2, (Height - 2) / 2);
            }

            Rectangle arrowRect = new Rectangle(Width - ArrowWidth, 0, ArrowWidth, Height);
            var backColor = arrowRect.Contains(mousePosition) ? Theme.BaseLine.Surface : EMR.Winform.Theme.NeutralColorPalette.LightColor02;
            using (SolidBrush backBrush = new SolidBrush(backColor))
            {
                g.FillRectangle(backBrush, arrowRect);
            }
            // The two arrows are drawn in 10-pixel bands, one near the top and one starting at the
            // middle.
            DrawHelper.DrawArrow(g, new Rectangle(arrowRect.X, arrowRect.Y + 2, arrowRect.Width, 10), ArrowDirection.Up);
            DrawHelper.DrawArrow(g, new Rectangle(arrowRect.X, arrowRect.Y + arrowRect.Height / 2, arrowRect.Width, 10), ArrowDirection.Down);

            // The border turns to the primary color while the control is hovered or focused.
            var borderColor = (MouseState != MouseState.Hover && !Focused) ? Theme.BaseLine.Line : Theme.ThemeColor.Primary;
            using (Pen pen = new Pen(borderColor))
            {
                g.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
            }
        }

        private void DrawSperator(Graphics g, Rectangle rect)
        {
            using (SolidBrush sperator = new SolidBrush(Theme.TextColor.PrimaryText))
            {
                g.DrawString(SperatorChar, FontProvider.MsYahei09, sperator, rect, _sf);
            }
        }

        private void DrawValue(Graphics g, Rectangle rect, int value, bool isSelected)
        {
            // The selected cell gets a fixed blue background with the reversed text color.
            Color selectionbackColor = isSelected ? Color.FromArgb(0, 120, 215) : Theme.BaseLine.Surface;
            Color selectionForeColor = isSelected ? Theme.TextColor.PrimaryTextReverse : Theme.TextColor.PrimaryText;
            using (SolidBrush back = new SolidBrush(selectionbackColor))
            {
                g.FillRectangle(back, rect);
                using (SolidBrush fore = new SolidBrush(selectionForeColor))
                {
                    // Pads to two digits, so 7 becomes "07".
                    var text = value < 10 ? "0" + value : value.ToString();
                    g.DrawString(text, FontProvider.MsYahei09, fore, rect, _sf);
                }
            }
        }

        private void RegisterEvents()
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

            MouseDown += MaterialTimePicker_MouseDown;
            MouseWheel += MaterialTimePicker_MouseWheel;
            KeyPress += MaterialTimePicker_KeyPress;

            LostFocus += (s, e) =>
            {
                // Clears the pending digit and the selection, so later keys are ignored until a
                // cell is clicked.
                _preKeyDownValue = 0;
                SelectArea = SelectionArea.None;
            };
        }

        /// <summary>
        /// Last digit typed into the current cell; the next digit is appended to it.
        /// </summary>
        private int _preKeyDownValue;

        private void MaterialTimePicker_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (SelectArea == SelectionArea.None)
                return;

            // Only single digits 0–9 are accepted; other keys pass through unhandled.
            if (!Regex.IsMatch(e.KeyChar.ToString(), @"^[0-9]$"))
                return;

            var digit = int.Parse(e.KeyChar.ToString());
            // Entry keeps the last two digits: typing 1, 2, 3 in the hour cell sets 1, then 12,
            // then 23.
            var value = _preKeyDownValue * 10 + digit;
            switch (SelectArea)
            {
                case SelectionArea.None:
                    break;
                case SelectionArea.Hour:
                    // Edits the Time object in place, which bypasses the Time setter and its
                    // event. That is why the clamp, the repaint and the event follow explicitly.
                    Time.Hour = value;
                    break;
                case SelectionArea.Minute:
                    Time.Minute = value;
                    break;
                case SelectionArea.Second:
                    Time.Second = value;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // A result beyond either bound is replaced by that bound, which goes through the
            // setter and repaints.
            if (Time > MaxTime)
            {
                Time = MaxTime.Copy();
            }
            else if (Time < MinTime)
            {
                Time = MinTime.Copy();
            }
            else
            {
                Invalidate();
            }

            EditorValueChanged?.Invoke(this, EventArgs.Empty);

            // Only the digit is kept, so the next key always sees a one-digit prefix.
            _preKeyDownValue = digit;
            e.Handled = true;
        }

        private void MaterialTimePicker_MouseWheel(object sender, MouseEventArgs e)
        {
            // The wheel steps hours by 1 and minutes or seconds by 5; a negative delta steps down.
            int increment = SelectArea == SelectionArea.Hour ? 1 : 5;
            if (e.Delta < 0) increment *= -1;
            AdjustTime(increment);
        }

        private void MaterialTimePicker_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // Minute is tested first, then second (only when shown), then hour. A click elsewhere
            // selects the hour only when nothing was selected; otherwise the current cell is kept.
            if (_minuteRect.Contains(e.Location))
            {
                SelectArea = SelectionArea.Minute;
                SetCaretPos(_minuteRect);
            }
            else if (IsShowSecond && _secondRect.Contains(e.Location))
            {
                SelectArea = SelectionArea.Second;
                SetCaretPos(_secondRect);
            }
            else if (SelectArea == SelectionArea.None || _hourRect.Contains(e.Location))
            {
                SelectArea = SelectionArea.Hour;
                SetCaretPos(_hourRect);
            }
            // Clicks left of the arrow column only select a cell. Inside it, the upper half
            // increments and the lower half decrements the selected cell.
            if (e.X < Width - ArrowWidth)
            {
                return;
            }

            int increment = SelectArea == SelectionArea.Hour ? 1 : 5;
            if (e.Y >= Height / 2) increment *= -1;
            AdjustTime(increment);
        }

        private void SetCaretPos(Rectangle rect)
        {
            // Focus is taken first so the following keystrokes reach KeyPress. The caret is then
            // placed at the right edge of the cell.
            Focus();
            CaretCreated = Caret.Create(0, 1, rect.Height - 1);
            Caret.SetPos(new Point(rect.Right, rect.Top + 1));
            Caret.Show();
        }

        private void AdjustTime(int increment)
        {
            switch (SelectArea)
            {
                case SelectionArea.None:
                    break;
                case SelectionArea.Hour:
                    // Hours wrap within MinTime.Hour..MaxTime.Hour: with bounds 8:00–18:00, 18 + 1
                    // gives 8 and 8 − 1 gives 18.
                    int hour = Time.Hour + increment;
                    if (hour > MaxTime.Hour) hour = MinTime.Hour;
                    if (hour < MinTime.Hour) hour = MaxTime.Hour;
                    Time.Hour = hour;
                    break;
                case SelectionArea.Minute:
                    int minute = Time.Minute + increment;
                    // Minutes wrap inside the hour but not evenly: 3 − 5 gives 58, while 57 + 5
                    // gives 0 rather than 2.
                    if (minute < 0) minute = minute + 60;
                    if (minute > 59) minute = 0;
                    Time.Minute = minute;
                    break;
                case SelectionArea.Second:
                    int second = Time.Second + increment;
                    if (second < 0) second = second + 60;
                    if (second > 59) second = 0;
                    Time.Second = second;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Minutes and seconds are not checked against the bounds above, so the whole value is
            // compared and snapped to MinTime or MaxTime.
            if (Time > MaxTime)
                Time = MaxTime.Copy();
            else if (Time < MinTime)
                Time = MinTime.Copy();
            else
                Invalidate();
            // Raised after every adjustment, including when no cell is selected.
            EditorValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
