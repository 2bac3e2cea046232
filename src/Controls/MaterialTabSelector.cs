/*
 * Draws a strip of tab headers for a linked MaterialTabControl and turns mouse clicks into
 * selecting or removing that control's pages. Assigning BaseTabControl hooks the tab control's
 * selection, page and text events so the strip repaints. On each paint, the header rectangles are
 * rebuilt by UpdateTabRects when the cache is null or holds the wrong count. Each header is then
 * drawn, and the close-cross boxes it drew are stored in _closeBtnRects. OnMouseUp hit-tests
 * against these same cached rectangles, so a close click counts only on a cross drawn by the
 * latest paint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using EMR.Winform.Font;

namespace EMR.Winform.Controls
{
    public class MaterialTabSelector : MaterialControl
    {
        /// <summary>
        /// Tab control whose pages are shown; while it is null, painting only clears the background
        /// and clicks do nothing.
        /// </summary>
        private MaterialTabControl _baseTabControl;

        private int _headerWidth = 80;

        private ItemDockStyle _itemDockStyle = ItemDockStyle.Near;

        private bool _allowClose;

        private StringAlignment _textAlignment = StringAlignment.Near;

        /// <summary>
        /// Index that was selected before the latest deselection; it is shifted down when a page at
        /// or before it is closed so it keeps pointing at the same page.
        /// </summary>
        private int _previousSelectedTabIndex;

        /// <summary>
        /// Cached header rectangles, one per tab, left to right; null forces a rebuild on the next
        /// paint or mouse-up.
        /// </summary>
        private List<Rectangle> _tabRects;

        /// <summary>
        /// Maps a tab index to the cross box drawn for it during the latest paint; it is emptied at
        /// the start of every paint.
        /// </summary>
        private readonly Dictionary<int, Rectangle> _closeBtnRects;

        private const int InnerPadding = 5;

        private const int CloseBtnSize = 8;

        /// <summary>
        /// Width of the right-hand strip reserved for the close cross, and also the smallest width
        /// a header is allowed to shrink to.
        /// </summary>
        private const int CloseBtnRectWidth = 18;

        /// <summary>
        /// Least width the text area needs before a caption is drawn at all.
        /// </summary>
        private const int MiniTextRectWidth = 20;

        /// <summary>
        /// Height of the vertical divider drawn at the right edge of unselected headers.
        /// </summary>
        private const int SpliterHeight = 12;
       

        public MaterialTabControl BaseTabControl
        {
            get => _baseTabControl;
            set
            {
                _baseTabControl = value;
                if (_baseTabControl == null) return;

                // Seeds the previous index with the current selection so it is valid before any
                // deselection happens.
                _previousSelectedTabIndex = _baseTabControl.SelectedIndex;

                // Deselected is raised before the new page becomes selected, so reading
                // SelectedIndex here captures the outgoing index.
                _baseTabControl.Deselected +=
                    (sender, args) => { _previousSelectedTabIndex = _baseTabControl.SelectedIndex; };

                // Added and removed pages only invalidate here; the tab-count check in OnPaint
                // then rebuilds the layout.
                _baseTabControl.SelectedIndexChanged += (sender, args) => Invalidate();
                _baseTabControl.ControlAdded += (e, g) => Invalidate();
                _baseTabControl.ControlRemoved += (e, g) => Invalidate();
                _baseTabControl.TextChanged += (e, g) => Invalidate();
                Invalidate();
            }
        }

        public int HeaderWidth
        {
            get => _headerWidth;
            set
            {
                _headerWidth = value;
                // Clearing the cache makes the next paint recompute every header from the new
                // width.
                _tabRects = null;
                Invalidate();
            }
        }

        public ItemDockStyle ItemDockStyle
        {
            get => _itemDockStyle;
            set
            {
                _itemDockStyle = value;
                _tabRects = null;
                Invalidate();
            }
        }

        /// <summary>
        /// Alignment only feeds the StringFormat used when drawing, so the layout cache is left as
        /// is.
        /// </summary>
        public StringAlignment TextAlignment
        {
            get => _textAlignment;
            set
            {
                _textAlignment = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Set by UpdateTabRects when headers were clamped to the minimum width and may run past
        /// the right edge.
        /// </summary>
        [Browsable(false)]
        public bool IsItemFull { get; private set; }

        public bool AllowClose
        {
            get => _allowClose;
            set
            {
                _allowClose = value;
                Invalidate();
            }
        }

        // 事件
        public event TabHeaderClickedDelegate TabHeaderClicked;

        public event TabHeaderClosingDelegate TabHeaderClosing;
        public MaterialTabSelector()
        {
            Height = 48;
            _closeBtnRects = new Dictionary<int, Rectangle>();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            var g = e.Graphics;

            g.Clear(Theme.BaseLine.Background);

            if (_baseTabControl == null || _baseTabControl.TabCount < 1) return;

            // The layout is rebuilt when the tab count changes, and after a change of width,
            // HeaderWidth or dock style, which clears it.
            if (_tabRects == null || _tabRects.Count != _baseTabControl.TabCount)
                UpdateTabRects();
            // Pointer position in client coordinates; it drives hover fill and the red cross, and
            // stays current because every mouse move invalidates.
            var mousePos = PointToClient(MousePosition);

            // Only boxes drawn in this pass stay clickable, so a cross that is no longer shown
            // cannot close a tab.
            _closeBtnRects.Clear();
            // 绘制底线
            using (var p = new Pen(Theme.BaseLine.Line))
            {
                g.DrawLine(p, ClientRectangle.Left, ClientRectangle.Bottom - 1, ClientRectangle.Right,
                    ClientRectangle.Bottom - 1);
            }

            using (var sf = new StringFormat()
            {
                Alignment = TextAlignment,
                LineAlignment = StringAlignment.Center
            })
            {
                for (var i = 0; i < _baseTabControl.TabCount; i++)
                {
                    var text = _baseTabControl.TabPages[i].Text;
                    var currentRect = _tabRects[i];
                    // onHover
                    var onHover = currentRect.Contains(mousePos);
                    var isSelected = i == _baseTabControl.SelectedIndex;

                    // is show close button
                    var isShowCloseBtn = AllowClose && (onHover || isSelected);

                    // selected button will always show close button, normal button only can show close button at (width >= 38)
                    if (isShowCloseBtn && !isSelected && currentRect.Width < CloseBtnRectWidth + MiniTextRectWidth)
                        isShowCloseBtn = false;

                    // is show text
                    var isShowText = isShowCloseBtn ? currentRect.Width >= CloseBtnRectWidth + MiniTextRectWidth : currentRect.Width >= MiniTextRectWidth;
                    // 绘制背景色
                    if (isSelected)
                    {
                        using (var b = new SolidBrush(Theme.BaseLine.Surface))
                        {
                            g.FillRectangle(b, currentRect);
                        }
                    }
                    else if (onHover)
                    {
                        using (var b = new SolidBrush(Theme.BaseLine.Hover))
                        {
                            // The hover fill stops one pixel short of the bottom so the baseline
                            // stays visible. The selected fill covers that pixel, which leaves the
                            // selected header open at the bottom.
                            g.FillRectangle(b,
                                new Rectangle(currentRect.X, currentRect.Y, currentRect.Width, currentRect.Height - 1));
                        }
                    }

                    // 绘制关闭按钮
                    if (isShowCloseBtn)
                    {
                        // 关闭按钮rect
                        var closeBtnOutterRect = isShowText
                            ? new Rectangle(currentRect.Right - CloseBtnRectWidth, currentRect.Y, CloseBtnRectWidth,
                                currentRect.Height)
                            : currentRect;
                        // 叉叉的rect
                        var closeBtnInnerRect = new Rectangle(closeBtnOutterRect.X + (closeBtnOutterRect.Width - CloseBtnSize) / 2, closeBtnOutterRect.Y + (closeBtnOutterRect.Height - CloseBtnSize) / 2, CloseBtnSize,
                            CloseBtnSize);
                        // 叉叉颜色
                        var closeBtnColor = closeBtnInnerRect.Contains(mousePos) ? Theme.FunctionColor.Error : Theme.BaseLine.Line;

                        using (var p = new Pen(closeBtnColor, 2f))
                        {
                            g.DrawLine(p, closeBtnInnerRect.Left, closeBtnInnerRect.Top, closeBtnInnerRect.Right,
                                closeBtnInnerRect.Bottom);
                            g.DrawLine(p, closeBtnInnerRect.Left, closeBtnInnerRect.Bottom, closeBtnInnerRect.Right,
                                closeBtnInnerRect.Top);
                        }

                        // Recorded so OnMouseUp can tell a close click from a plain header click.
                        _closeBtnRects.Add(i, closeBtnInnerRect);
                    }
                    // 绘制字符
                    if (isShowText)
                    {
                        // 14 is the height of the text box, which is centred vertically and
                        // clamped to 0 for headers shorter than 14 px.
                        int centerY = currentRect.Y + (currentRect.Height - 14) / 2;
                        if (centerY < 0)
                            centerY = 0;
                        // With a cross, an 80 px header gets a 62 px text box starting 5 px in;
                        // without a cross it gets 80 − 10 = 70 px.
                        var textRectangle = isShowCloseBtn ?
                            new Rectangle(currentRect.X + InnerPadding, centerY, currentRect.Width - CloseBtnRectWidth, 14) :
                            new Rectangle(currentRect.X + InnerPadding, centerY, currentRect.Width - 2 * InnerPadding, 14);

                        using (Brush b = new SolidBrush(Theme.TextColor.PrimaryText))
                        {
                            g.DrawString(text, FontProvider.MsYahei09, b, textRectangle, sf);
                        }
                    }

                    // Selected headers get left, top and right edges; the others get a 12 px
                    // divider at the right edge, spanning y 18–30 when the height is 48.
                    if (isSelected)
                    {
                        using (var p = new Pen(Theme.BaseLine.Line))
                        {
                            g.DrawLine(p, currentRect.Left, currentRect.Top, currentRect.Left, currentRect.Bottom - 1);
                            g.DrawLine(p, currentRect.Left, currentRect.Top, currentRect.Right, currentRect.Top);
                            g.DrawLine(p, currentRect.Right, currentRect.Top, currentRect.Right, currentRect.Bottom - 1);
                        }
                    }
                    else
                    {
                        using (var p = new Pen(Theme.BaseLine.Line))
                        {
                            g.DrawLine(p, currentRect.Right, currentRect.Top + (currentRect.Height - SpliterHeight) / 2, currentRect.Right, currentRect.Bottom - (currentRect.Height - SpliterHeight) / 2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts on the first header containing the pointer. A hit on its recorded cross raises
        /// TabHeaderClosing and removes the page unless cancelled; any other hit raises
        /// TabHeaderClicked and then selects that tab.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Covers a click arriving before the first paint, or after a resize cleared the cache.
            if (_tabRects == null) UpdateTabRects();
            for (var i = 0; i < _tabRects.Count; i++)
            {
                if (!_tabRects[i].Contains(e.Location)) continue;

                // closing tab
                if (_closeBtnRects.ContainsKey(i) && _closeBtnRects[i].Contains(e.Location))
                {
                    // Cancel starts false; a handler sets it to keep the page.
                    var args = new TabControlCancelEventArgs(_baseTabControl.TabPages[i], i, false,
                        TabControlAction.Deselecting);
                    TabHeaderClosing?.Invoke(i, args);
                    if (args.Cancel) return;

                    // when the TabPage being removed is left to the end tab
                    if (i <= _previousSelectedTabIndex) _previousSelectedTabIndex--;

                    _baseTabControl.TabPages.RemoveAt(i);
                    // The removed page changes the tab count, so the next paint rebuilds the
                    // layout and redraws the crosses.
                    _closeBtnRects.Remove(i);
                    return;
                }

                TabHeaderClicked?.Invoke(i);
                // The click event is raised before the selection changes, so handlers still see
                // the old SelectedIndex.
                _baseTabControl.SelectedIndex = i;
                return;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Repaints on every move so the hover fill and cross colour follow the pointer.
            Invalidate();
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnResize(EventArgs e)
        {
            // Header widths depend on Width, so the cache is dropped and rebuilt lazily.
            _tabRects = null;
            base.OnResize(e);
        }

        /// <summary>
        /// Lays headers out side by side from a left margin chosen by the dock style, all with one
        /// shared width, and updates IsItemFull.
        /// </summary>
        private void UpdateTabRects()
        {
            _tabRects = new List<Rectangle>();
            if (_baseTabControl == null || _baseTabControl.TabCount == 0) return;

            var itemWidth = HeaderWidth;
            var leftMargin = 0;

            var itemDockStyle = ItemDockStyle;
            // Headers that would overflow switch to Fill. Example: 5 tabs at 80 px in a 300 px
            // strip need 400 px, so each gets 300 / 5 = 60 px.
            if (_baseTabControl.TabCount * HeaderWidth > Width)
            {
                itemDockStyle = ItemDockStyle.Fill;
            }
            switch (itemDockStyle)
            {
                case ItemDockStyle.Fill:
                    {
                        // to fill the tabselector
                        itemWidth = Width / _baseTabControl.TabCount;
                        break;
                    }
                case ItemDockStyle.Near:
                    break;
                case ItemDockStyle.Center:
                    // Example: 3 tabs at 80 px in 300 px leave a left margin of (300 − 240) / 2 =
                    // 30.
                    leftMargin = (Width - _baseTabControl.TabCount * itemWidth) / 2;
                    if (leftMargin < 0) leftMargin = 0;
                    break;
                case ItemDockStyle.Far:
                    // The same 3 tabs docked far start at 300 − 240 = 60.
                    leftMargin = Width - _baseTabControl.TabCount * itemWidth;
                    if (leftMargin < 0) leftMargin = 0;
                    break;
            }
            // Headers never shrink below the close button width, so they can run past the right
            // edge; IsItemFull tells whether they do.
            IsItemFull = false;
            if (itemWidth < CloseBtnRectWidth)
            {
                // Example: 20 tabs in 300 px give 15 px each, so they are raised to 18 px, 360 px
                // in total.
                itemWidth = CloseBtnRectWidth;
                IsItemFull = true;
            }
            var firstRect = new Rectangle(leftMargin, 0, itemWidth, Height);
            _tabRects.Add(firstRect);

            for (var i = 1; i < _baseTabControl.TabPages.Count; i++)
            {
                // Each header starts at the previous header's right edge, so neighbours share a
                // border column.
                var rect = new Rectangle(_tabRects[i - 1].Right, 0, itemWidth, Height);
                _tabRects.Add(rect);
            }
        }
    }

}
