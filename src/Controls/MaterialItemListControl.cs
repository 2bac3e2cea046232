/*
 * Draws a scrollable, owner-painted list of MaterialItem rows in a WinForms control, with hover
 * tracking, selection, optional checkboxes and icons, and keyboard navigation. Rows are 25 px tall
 * and separators 1 px, and painting, hit testing, hover and scrolling each walk Items from the top
 * adding these heights, so they must stay in step. The hidden VScrollBar holds the view's pixel
 * offset, and OnPaint shifts every row up by its Value. AdjustHeight recomputes the control height
 * and scrollbar range when the items or the visible-row limit change. Painting also records
 * whether each row's text overflows, which the hover tooltip then reads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EMR.Winform.Font;
using EMR.Winform.Theme;

namespace EMR.Winform.Controls {
    public abstract class MaterialItemListControl : MaterialControl, IMaterialItemListControl {
        private const int ImageSize = 16;
        private const int CheckBoxSize = 12;
        private const int ItemHeight = 25;
        private const int LeftPadding = 5;
        private const int VerticalPadding = 3;

        [Browsable(false)]
        public MaterialItemCollection Items {
            // Created on first access with this control as its owner, so Items is never null.
            get { return _items ?? (_items = new MaterialItemCollection(this)); }
        }

        /// <summary>
        /// When true, AdjustHeight sizes the control to fit up to MaxVisiableItemCount rows; when
        /// false the current Height is kept and the scrollbar covers any excess.
        /// </summary>
        protected virtual bool AutoHeight { get; set; } = true;

        protected virtual int MaxVisiableItemCount {
            get { return _maxVisiableItemCount; }
            set {
                // Values below 1 are ignored; any accepted value immediately re-runs the layout.
                if (value < 1) return;
                _maxVisiableItemCount = value;
                AdjustHeight();
            }
        }

        private int _hoverIndex = -1;

        [Browsable(false)]
        public int HoverIndex {
            get { return _hoverIndex; }
            private set {
                // The tooltip is refreshed only when the hovered row actually changes, so moving
                // within one row does not re-show it.
                if (_hoverIndex == value) return;
                _hoverIndex = value;
                SetToolTip(value);
            }
        }

        protected event EventHandler SelectedIndexChanged;
        protected event EventHandler ItemDoubleClicked;

        [Browsable(false)]
        protected MaterialItem SelectedItem { get; private set; }

        [Browsable(false)]
        protected int SelectedIndex {
            get { return _selectedIndex; }
            set {
                // Setting the current value or an index past the last item is ignored; -1 clears
                // the selection.
                if (_selectedIndex == value || value > Items.Count - 1) return;
                _selectedIndex = value;
                // SelectedItem is updated before the event fires so handlers see the new item.
                SelectedItem = _selectedIndex < 0 ? null : Items[value];
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
                // Scrolls the newly selected row into view before repainting.
                SetScrollbarValue(value);
                this.Invalidate();
            }
        }
        /// <summary>
        /// Shared by MeasureString and DrawString in DrawItem so the overflow check uses the same
        /// layout as the drawn text; its defaults match the initial MiddleLeft alignment.
        /// </summary>
        private readonly StringFormat _sf = new StringFormat {
            Alignment = StringAlignment.Near,
            LineAlignment = StringAlignment.Center
        };

        protected ContentAlignment TextAlign {
            get { return _textAlign; }
            set {
                _textAlign = value;
                // The column part (Left, Center, Right) maps to Alignment and the row part (Top,
                // Middle, Bottom) to LineAlignment, each as Near, Center, Far.
                switch (_textAlign) {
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

        private int _maxVisiableItemCount = 5;
        private readonly VScrollBar _scrollbar;
        private int _selectedIndex = -1;
        private MaterialItemCollection _items;
        private ContentAlignment _textAlign = ContentAlignment.MiddleLeft;
        protected bool IsDrawCheckBox;
        protected bool IsDrawSelectedBackColor;
        protected bool IsDrawHoverWhenMouseOut;

        protected MaterialItemListControl() {
            // Starts five rows tall: 5 × 25 = 125 px.
            Size = new Size(120, _maxVisiableItemCount * ItemHeight);   
            _scrollbar = new VScrollBar {
                SmallChange = 1,
                LargeChange = 10,
                Dock = DockStyle.Right
            };
            // OnPaint reads the scrollbar Value directly, so a repaint is all a scroll needs.
            _scrollbar.Scroll += (s, e) => { this.Invalidate(); };
            _scrollbar.Minimum = 0;
            _scrollbar.Value = 0;
            // Stays hidden until AdjustHeight finds more content than fits.
            _scrollbar.Visible = false;
            Controls.Add(_scrollbar);
            RegisterMouseEvent();
            InitToolTip();
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            var g = e.Graphics;
            g.Clear(BackColor);

            if (Items.Count > 0) {
                // Rows are laid out in content coordinates and shifted up by the scroll offset;
                // rows wholly above the top edge are skipped without drawing.
                var posY = -_scrollbar.Value;
                for (int i = 0; i < Items.Count; ++i) {
                    bool isSperator = Items[i].IsSperator;
                    int itemHeight = isSperator ? 1 : ItemHeight;
                    if (posY + itemHeight < 0) {
                        posY += itemHeight;
                        continue;
                    }
                    if (isSperator) {
                        using (var pen = new Pen(Theme.BaseLine.Seperator, 1)) {
                            g.DrawLine(pen, 0, posY, Width, posY);
                        }
                    } else {
                        var item = Items[i];
                        var itemRect = new Rectangle(0, posY, Width, ItemHeight);
                        DrawItem(g, itemRect, item, i);
                    }
                    posY += itemHeight;
                }
            }


            // The border is drawn after the rows so it stays on top of them.
            using (Pen pen = new Pen(Theme.BaseLine.Line, 1)) {
                g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }

            // A disabled control gets a translucent-style overlay fill over everything drawn so
            // far.
            if (Enabled) return;
            using (var sb = new SolidBrush(Theme.BaseLine.Disabled)) {
                g.FillRectangle(sb, ClientRectangle);
            }
        }

        protected virtual void DrawItem(Graphics g, Rectangle itemRect, MaterialItem item, int index) {
            bool isHover = index == HoverIndex;
            // A row counts as selected if it is the current SelectedIndex or its own Selected flag
            // is set, which lets checkbox-style lists mark several rows.
            bool isSelected = index == SelectedIndex || item.Selected;
            // The selected background wins over hover when both apply.
            if (IsDrawSelectedBackColor && isSelected) {
                using (var b = new SolidBrush(NeutralColorPalette.LightColor04)) {
                    g.FillRectangle(b, itemRect);
                }
            } else if (isHover) {
                using (var b = new SolidBrush(HoverColor)) {
                    g.FillRectangle(b, itemRect);
                }
            }

            var left = LeftPadding;
            var top = itemRect.Y;
            if (IsDrawCheckBox) {
                // The offset of 6 roughly centres the 12 px box in the 25 px row; left then moves
                // past the box plus a 5 px gap.
                var checkBoxRect = new Rectangle(left, top + 6, CheckBoxSize, CheckBoxSize);
                DrawHelper.DrawCheckBox(g, checkBoxRect, item.Selected, isHover);
                left += 17;
            }

            //draw image
            if (item.Image != null) {
                // Top offset 4 roughly centres the 16 px image in the row; the text then starts 5
                // px after it.
                Rectangle imgRect = new Rectangle(left, top + VerticalPadding + 1, ImageSize, ImageSize);
                g.DrawImage(item.Image, imgRect);
                left += ImageSize + 5;
            }

            //draw text
            Rectangle textRect = new Rectangle(left, top + VerticalPadding, itemRect.Width - left, ItemHeight - VerticalPadding * 2);
            using (Brush brush = new SolidBrush(ForeColor)) {
                // The measurement result is stored on the item so SetToolTip can later decide
                // whether the full text needs a tooltip; a row not yet painted keeps its previous
                // flag.
                SizeF size = g.MeasureString(item.Text, FontProvider.MsYahei09, new PointF(textRect.Left, textRect.Top), _sf);
                bool isTextOverFlow = size.Width > textRect.Width;
                item.IsTextOverFlow = isTextOverFlow;
                g.DrawString(item.Text, FontProvider.MsYahei09, brush, textRect, _sf);
            }
        }

        private void SetScrollbarValue(int index) {
            if (index <= -1) return;
            // calSize ends as the bottom edge of the target row in content pixels, counting 1 px
            // per separator and 25 px per row.
            var calSize = 0;
            for (var i = 0; i <= index && i < Items.Count; ++i) {
                var item = Items[i];
                bool isSperator = item.IsSperator;
                if (isSperator) {
                    ++calSize;
                } else calSize += ItemHeight;
            }
            var offsetY = calSize - _scrollbar.Value;
            // Nothing scrolls when that bottom edge already lies within the visible height.
            if (offsetY >= 0 && offsetY <= Height) return;
            // A row below the view is scrolled up to the bottom edge, one above it down to the top.
            calSize = offsetY > Height ? calSize - Height : calSize - ItemHeight;
            // The result is clamped to the range the scrollbar can reach, Maximum + 1 −
            // LargeChange at the top end; e.g. index 6 with no separators, Height 125 and Value 0
            // gives calSize 175, offset 175, and a new Value of 50.
            if (calSize <= _scrollbar.Minimum) _scrollbar.Value = _scrollbar.Minimum;
            else if (calSize >= _scrollbar.Maximum + 1 - _scrollbar.LargeChange) _scrollbar.Value = _scrollbar.Maximum + 1 - _scrollbar.LargeChange;
            else _scrollbar.Value = calSize;
        }

        protected override void OnMouseWheel(MouseEventArgs e) {
            if (!_scrollbar.Visible) return;
            // Delta is positive when wheeling up, so subtracting it scrolls toward the top; the
            // result is clamped like SetScrollbarValue.
            var offsetV = _scrollbar.Value - e.Delta;
            if (offsetV <= _scrollbar.Minimum) _scrollbar.Value = _scrollbar.Minimum;
            else if (offsetV >= _scrollbar.Maximum + 1 - _scrollbar.LargeChange) _scrollbar.Value = _scrollbar.Maximum + 1 - _scrollbar.LargeChange;
            else _scrollbar.Value = offsetV;
            Invalidate();
            base.OnMouseWheel(e);
        }

        public void ClearHoverState() {
            HoverIndex = -1;
            Invalidate();
        }

        /// <summary>
        /// 设置覆盖的选项
        /// </summary>
        private void SetHoverIndex() {
            // Reads the global cursor position rather than event arguments so it also works from
            // MouseEnter, which carries no coordinates.
            var point = PointToClient(Control.MousePosition);
            int posY = -_scrollbar.Value;
            for (int i = 0; i < Items.Count; i++) {
                bool isSperator = Items[i].IsSperator;
                // Separators only advance the offset by 1 px and can never become the hovered row.
                if (isSperator) {
                    ++posY;
                } else {
                    if (posY + ItemHeight < 0) {
                        posY += ItemHeight;
                        continue;
                    }
                    var rect = new Rectangle(0, posY, ClientRectangle.Width, ItemHeight);
                    // If the cursor is over no row, HoverIndex keeps its previous value.
                    if (!rect.Contains(point)) {
                        posY += ItemHeight;
                        continue;
                    }
                    HoverIndex = i;
                    Invalidate();
                    return;
                }
            }
        }

        public void IncreHoverIndex() {
            // Moves hover to the first non-separator row after HoverIndex; from -1 that is the
            // first row, and separators are stepped over.
            if (HoverIndex == Items.Count - 1) return;
            var posY = 0;
            for (var i = 0; i < Items.Count; ++i) {
                var item = Items[i];
                if (!item.IsSperator) {
                    posY += ItemHeight;
                    if (i > HoverIndex) {
                        HoverIndex = i;
                        // posY is the bottom of the new row in content pixels; a bottom below the
                        // view aligns it to the bottom edge.
                        if (posY - _scrollbar.Value > Height) {
                            _scrollbar.Value = posY - Height;
                        } else if (posY - _scrollbar.Value <= 0) {
                            // A row above the view is scrolled down to the top edge.
                            _scrollbar.Value = posY - ItemHeight;
                        }
                        Invalidate();
                        return;
                    }
                    continue;
                }
                ++posY;
            }
        }

        public void DecreHoverIndex() {
            // Moves hover to the nearest non-separator above the current row; if only separators
            // lie above, nothing changes.
            if (HoverIndex <= 0) return;
            var posY = 0;
            bool isFind = false;
            int calIndex = -1;
            // posY totals the height of every item above the old hover row, which is the bottom
            // edge of the row just above it.
            for (var i = HoverIndex - 1; i >= 0; --i) {
                var item = Items[i];
                if (!item.IsSperator) {
                    if (!isFind) {
                        calIndex = i;
                        isFind = true;
                    }
                    posY += ItemHeight;
                    continue;
                }
                ++posY;
            }
            if (!isFind) return;
            HoverIndex = calIndex;
            // Only scrolls upward; e.g. old hover at 3 with no separators gives posY 75, and with
            // Value 80 the view moves to 50, that row's top.
            if (posY - _scrollbar.Value <= 0) {
                _scrollbar.Value = posY - ItemHeight;
            }
            Invalidate();
        }

        private void RegisterMouseEvent() {
            this.MouseEnter += (s, e) => {
                MouseState = EMR.Winform.MouseState.Hover;
                SetHoverIndex();
            };
            this.MouseMove += (s, e) => { SetHoverIndex(); };
            this.MouseLeave += (s, e) => {
                MouseState = EMR.Winform.MouseState.Out;
                // With IsDrawHoverWhenMouseOut set, the last hovered row stays highlighted after
                // the cursor leaves.
                if (!IsDrawHoverWhenMouseOut) HoverIndex = -1;
                Invalidate();
            };
            this.MouseClick += OnMouseClicked;
            this.MouseDoubleClick += OnMouseDoubleClick;
        }

        private void OnMouseDoubleClick(object sender, MouseEventArgs e) {
            // Only left double-clicks on an enabled control over a row raise ItemDoubleClicked;
            // the event carries no index.
            if (!Enabled || e.Button != MouseButtons.Left) return;
            var index = GetIndexByPoint(new Point(e.X, e.Y));
            if (index > -1) ItemDoubleClicked?.Invoke(this, EventArgs.Empty);
        }

        private void OnMouseClicked(object s, MouseEventArgs e) {
            if (!Enabled || e.Button != MouseButtons.Left) return;
            var index = GetIndexByPoint(new Point(e.X, e.Y));
            // Clicks route through the overridable OnItemClicked, which by default selects the
            // row.
            if (index > -1) OnItemClicked(index);
        }

        private int GetIndexByPoint(Point p) {
            // X outside the client width matches nothing.
            if (p.X < 0 || p.X > ClientRectangle.Width) return -1;
            // Converts to content coordinates; e.g. Y 10 with Value 30 gives 40, which lies in row
            // 1 (25 to 50) when no separators come first.
            int realPointY = p.Y + _scrollbar.Value;
            var calSize = 0;
            for (var i = 0; i < Items.Count; ++i) {
                var item = Items[i];
                var isSperator = item.IsSperator;
                if (isSperator) {
                    ++calSize;
                    continue;
                }
                // Both bounds are strict, so a point exactly on a row boundary matches no row and
                // -1 is returned.
                if (realPointY > calSize && realPointY < calSize + ItemHeight) {
                    return i;
                }
                calSize += ItemHeight;
            }
            return -1;
        }
        private void AdjustHeight() {
            int itemCount = 0, seperatorCount = 0;
            foreach (var item in Items) {
                bool isSperator = item.IsSperator;
                if (isSperator) ++seperatorCount;
                else ++itemCount;
            }
            // The scroll position is reset and the bar hidden before the range is recomputed for
            // the new content.
            _scrollbar.Value = 0;
            _scrollbar.Visible = false;
            if (!AutoHeight) {
                // subHeight is how many pixels of content exceed the fixed Height.
                int subHeight = ItemHeight * itemCount + seperatorCount - Height;
                if (subHeight > 0) {
                    _scrollbar.Visible = true;
                    // The thumb size is proportional to the visible share; Maximum is set so the
                    // highest reachable Value, Maximum + 1 − LargeChange, is subHeight + 1.
                    var barHeight = Height * Height / (Height + subHeight);
                    _scrollbar.SmallChange = ItemHeight;
                    _scrollbar.LargeChange = barHeight;
                    _scrollbar.Maximum = subHeight + barHeight;
                }
                Invalidate();
            } else if (Items.Count < 1) {
                // An empty list under AutoHeight keeps room for MaxVisiableItemCount rows.
                Height = MaxVisiableItemCount * ItemHeight;
                Invalidate();
            } else {
                if (itemCount > MaxVisiableItemCount) {
                    var count = 0;
                    Height = 0;
                    // Height is built from items in order until MaxVisiableItemCount rows are
                    // counted, including separators between them; e.g. row, separator, row with a
                    // limit of 2 gives 25 + 1 + 25 = 51.
                    foreach (var item in Items) {
                        if (count >= MaxVisiableItemCount) { break; }
                        var isSperator = item.IsSperator;
                        Height += isSperator ? 1 : ItemHeight;
                        if (isSperator) continue;
                        ++count;
                    }
                    var subHeight = ItemHeight * itemCount + seperatorCount - Height;
                    _scrollbar.Visible = true;
                    // E.g. 8 rows and a limit of 5 give Height 125, subHeight 75, thumb 15625 /
                    // 200 = 78 and Maximum 153.
                    var barHeight = Height * Height / (Height + subHeight);
                    _scrollbar.SmallChange = ItemHeight;
                    _scrollbar.LargeChange = barHeight;
                    _scrollbar.Maximum = subHeight + barHeight;
                } else {
                    // When everything fits, the control shrinks or grows to exactly the content
                    // height.
                    this.Height = itemCount * ItemHeight + seperatorCount;
                    _scrollbar.Visible = false;
                }
                Invalidate();
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            // Up, Down and Return are always reported as handled, even when the hover cannot move,
            // so they never reach the base key processing.
            switch (keyData) {
                case Keys.Up:
                    if (HoverIndex > 0) DecreHoverIndex();
                    return true;
                case Keys.Down:
                    if (HoverIndex < Items.Count - 1) IncreHoverIndex();
                    return true;
                case Keys.Return:
                    if (HoverIndex >= 0) {
                        // Return commits the hovered row as if it had been clicked.
                        OnItemClicked(HoverIndex);
                    }
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected virtual void OnItemClicked(int index) {
            SelectedIndex = index;
        }

        public virtual void OnInsert(int index, MaterialItem item) {
            // Any insertion re-runs the layout so height and scrollbar match the new item count.
            AdjustHeight();
        }

        public virtual void OnClear() {
            // Hover is cleared first, which also hides the tooltip; clearing SelectedIndex raises
            // SelectedIndexChanged if a row was selected.
            HoverIndex = -1;
            SelectedIndex = -1;
            AdjustHeight();
        }

        private ToolTip _toolTip;

        private void InitToolTip() {
            _toolTip = new ToolTip();
        }

        private void SetToolTip(int index) {
            // Shows the full text only for a hovered row whose text was measured as overflowing;
            // any other row or -1 removes the tooltip.
            if (Items.Count > 0 && index >= 0 && index < Items.Count) {
                if (Items[index].IsTextOverFlow) {
                    _toolTip.Show(Items[index].Text, this);
                }
                else {
                    _toolTip.RemoveAll();
                }
            }
            else
                _toolTip.RemoveAll();
        }
    }
}
