/*
 * Draws a horizontal bar of text items that the user selects by clicking, with hover outlines and
 * left/right scroll arrows when not all items fit. CalcItemVisiableState turns the width, dock
 * style and width settings into shared layout state: visible count, item width, first visible
 * index and x offset. OnPaint and OnMouseClick both read that state, so the click-to-index mapping
 * matches what is drawn. Layout is recalculated on resize, on item insert and when a width setting
 * changes. Arrow clicks shift only the first visible index and repaint.
 */
using EMR.Winform.Font;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EMR.Winform.Controls
{
    /// <summary>
    /// Material Design 樣式導航列
    /// </summary>
    public class MaterialButtonNavigation : MaterialControl, IMaterialItemListControl
    {
        /// <summary>
        /// 箭头项固定宽度
        /// </summary>
        const int ArrowButtonWidth = 30;
        /// <summary>
        /// 箭头项内边距
        /// </summary>
        const int ArrowButtonPadding = ArrowButtonWidth / 3;
        /// <summary>
        /// 项最小宽度
        /// </summary>
        const int ItemWidthMinValue = 80;

        /// <summary>
        /// 左箭头区域
        /// </summary>
        private Rectangle _leftArrowRectangle;
        /// <summary>
        /// 右箭头区域
        /// </summary>
        private Rectangle _rightArrowRectangle;
        /// <summary>
        /// 起始坐标
        /// </summary>
        private float _startX;
        /// <summary>
        /// 当前显示列表第一项在Items中的索引
        /// </summary>
        private int _startIndex;
        /// <summary>
        /// 是否溢出
        /// </summary>
        private bool _isOverFlow;
        /// <summary>
        /// 可见项数量
        /// </summary>
        private int _visiableCount;

        /// <summary>
        /// Fill is the default, so items share the full width until another dock style is chosen.
        /// </summary>
        private ItemDockStyle _itemDockStyle = ItemDockStyle.Fill;
        /// <summary>
        /// 列表
        /// </summary>
        private MaterialItemCollection _items;
        /// <summary>
        /// Filled behind the selected item; the constructor and ThemeChanged set it to the theme's
        /// primary color.
        /// </summary>
        private Color _activeColor;

        /// <summary>
        /// -1 means no selection; the setter does no range check, and SelectedItem returns null for
        /// any out-of-range value.
        /// </summary>
        private int _selectedIndex = -1;
        /// <summary>
        /// 固定项宽度
        /// </summary>
        private int _itemFixedWidth = 80;
        /// <summary>
        /// 浮动项宽度
        /// </summary>
        private float _itemFloatWidth = 80;
        /// <summary>
        /// 项最小宽度
        /// </summary>
        private int _itemMiniWidth = 80;
        /// <summary>
        /// 项最大宽度
        /// </summary>
        private int _itemMaxWidth = 100;
        /// <summary>
        /// 是否自动调整项宽度
        /// </summary>
        private bool _autoAdjustItem = true;

        private IContainer components = null;

        /// <summary>
        /// 列表中项数
        /// </summary>
        private int ItemCount => Items.Count;
        #region Property

        /// <summary>
        /// 选中状态背景颜色
        /// </summary>
        public Color ActiveColor
        {
            get => _activeColor;
            set
            {
                _activeColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 项在控件中的布局样式
        /// </summary>
        public ItemDockStyle ItemDockStyle
        {
            get => _itemDockStyle;
            set
            {
                _itemDockStyle = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 当前选中的项
        /// </summary>
        [Browsable(false)]
        public int SelectedIndex
        {
            get => _selectedIndex;
            // Raises SelectedIndexChanged only when the value actually changes. It does not move
            // the visible window, so a newly selected item may stay scrolled out of view until the
            // layout is recalculated.
            set
            {
                if (_selectedIndex == value) return;
                _selectedIndex = value;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
                Invalidate();
            }
        }

        /// <summary>
        /// 项固定宽度
        /// </summary>
        public int ItemFixedWidth
        {
            get => _itemFixedWidth;
            set
            {
                // Ignored while AutoAdjustItem is true, so set AutoAdjustItem to false first. The
                // value is raised to at least ItemMiniWidth, so 50 becomes 80 by default.
                if (_autoAdjustItem) return;
                if (value < ItemMiniWidth) value = ItemMiniWidth;
                _itemFixedWidth = value;
                CalcItemVisiableState();
            }
        }
        /// <summary>
        /// 项宽度
        /// </summary>
        private float ItemWidth => !_autoAdjustItem && ItemDockStyle != ItemDockStyle.Fill ? _itemFixedWidth : _itemFloatWidth;

        /// <summary>
        /// 项最小宽度
        /// </summary>
        public int ItemMiniWidth
        {
            get => _itemMiniWidth;
            set
            {
                // Never below the constant 80. In this file the value only acts as the lower bound
                // for ItemFixedWidth and ItemMaxWidth.
                if (value < ItemWidthMinValue) value = ItemWidthMinValue;
                _itemMiniWidth = value;
                CalcItemVisiableState();
            }
        }

        /// <summary>
        /// 项最大宽度
        /// </summary>
        public int ItemMaxWidth
        {
            get => _itemMaxWidth;
            set
            {
                // Raised to at least the minimum width, so 60 with a minimum of 80 is stored as
                // 80.
                if (value < _itemMiniWidth) value = _itemMiniWidth;
                _itemMaxWidth = value;
                CalcItemVisiableState();
            }
        }

        /// <summary>
        /// 是否自动调整项宽度
        /// </summary>
        public bool AutoAdjustItem
        {
            get => _autoAdjustItem;
            set
            {
                _autoAdjustItem = value;
                CalcItemVisiableState();
            }
        }

        /// <summary>
        /// 列表
        /// </summary>
        [Browsable(false)]
        public MaterialItemCollection Items => _items ?? (_items = new MaterialItemCollection(this));

        /// <summary>
        /// 当前选中的项
        /// </summary>
        [Browsable(false)]
        public MaterialItem SelectedItem => SelectedIndex < 0 || SelectedIndex >= Items.Count ? null : Items[SelectedIndex];

        #endregion Property
        public event EventHandler SelectedIndexChanged;

        #region Constructor
        /// <summary>
        /// Assigning -1 equals the field's initial value, so the setter returns early and raises no
        /// event. The arrow rectangles are computed from the size at construction and recomputed in
        /// OnResize.
        /// </summary>
        public MaterialButtonNavigation()
        {
            SelectedIndex = -1;
            InitializeComponent();
            SetArrowRect();
            InitStyle();
            RegisterMouseEvent();
        }
        private void InitStyle()
        {
            BackColor = Color.Transparent;
            Font = FontProvider.MsYahei09;
            _activeColor = Theme.ThemeColor.Primary;
        }
        /// <summary>
        /// Overwrites any ActiveColor set earlier and does not repaint by itself.
        /// </summary>
        public override void ThemeChanged()
        {
            _activeColor = Theme.ThemeColor.Primary;
        }
        #endregion Constructor

        /// <summary>
        /// 根据项名选中项
        /// </summary>
        /// <param name="name">项名</param>
        public void SelectItem(string name)
        {
            // Selects the first item whose Name matches; if none matches, the selection is left
            // unchanged.
            for (var i = 0; i < ItemCount; i++)
            {
                if (Items[i].Name != name) continue;
                SelectedIndex = i;
                break;
            }
        }
        /// <summary>
        /// 计算控件信息,控件尺寸改变、可见项列表改变、布局样式改变、项宽改变后调用
        /// </summary>
        internal void CalcItemVisiableState()
        {
            // With no items the previous layout state is kept as it is.
            if (Items.Count < 1) return;
            if (ItemDockStyle == ItemDockStyle.Fill)
            {
                // In Fill mode every item is visible and they split the width, so Width 400 with 5
                // items gives 80 each.
                _visiableCount = ItemCount;
                _itemFloatWidth = Width * 1f / _visiableCount;
            }
            else if (_autoAdjustItem)
            {
                // Auto mode fits as many 80-pixel slots as possible, then spreads the width over
                // them. Width 250 with 5 items gives 3 visible at about 83.3. Width 500 with 3
                // items gives 166.7, which is capped to ItemMaxWidth 100.
                var maxVisibleCount = Width / ItemWidthMinValue;
                _visiableCount = ItemCount > maxVisibleCount
                    ? maxVisibleCount
                    : ItemCount;
                _itemFloatWidth = Width * 1f / _visiableCount;
                if (_itemFloatWidth > ItemMaxWidth)
                    _itemFloatWidth = ItemMaxWidth;
            }
            else
            {
                // Fixed mode counts whole slots only, so Width 250 with width 80 gives 3. This can
                // be more than ItemCount, which OnPaint and the dock offsets allow for.
                _visiableCount = Width / _itemFixedWidth;
            }
            _isOverFlow = ItemCount > _visiableCount;
            // The window is reset to the start, then shifted so the selected item is the last
            // visible one. For example, 3 visible with selection 5 gives start 3, showing items 3
            // to 5.
            _startIndex = 0;
            if (SelectedIndex >= _visiableCount)
            {
                _startIndex = SelectedIndex - _visiableCount + 1;
            }
            switch (_itemDockStyle)
            {
                case ItemDockStyle.Near:
                    _startX = 0;
                    break;
                case ItemDockStyle.Center:
                    // For example, Width 250 with 2 items of 100 gives _startX 25. The fixed-width
                    // count can exceed ItemCount, so only the items there are counted.
                    _startX = (Width - Math.Min(_visiableCount, ItemCount) * ItemWidth) / 2;
                    break;
                case ItemDockStyle.Far:
                    // Far aligns the last visible item to the right edge, so Width 300 with 2
                    // items of 100 gives _startX 100.
                    _startX = Width - Math.Min(_visiableCount, ItemCount) * ItemWidth;
                    break;
                case ItemDockStyle.Fill:
                    _startX = 0;
                    break;
                default:
                    break;
            }
            Invalidate();
        }

        #region Control Kerner
        /// <summary>
        /// The left arrow appears only when items are hidden before the window.
        /// </summary>
        private bool ShowLeft => _isOverFlow && _startIndex > 0;
        /// <summary>
        /// The right arrow appears only when items remain after the window. With 8 items, 3 visible
        /// and start 5, 8 − 5 = 3 is not greater than 3, so no right arrow is shown.
        /// </summary>
        private bool ShowRight => _isOverFlow && ItemCount - _startIndex > _visiableCount;
        /// <summary>
        /// 通过鼠标X坐标计算在Items中的索引
        /// </summary>
        /// <param name="mouseX">鼠标X坐标</param>
        /// <returns>Items中的索引</returns>
        private int CalcPointIndex(int mouseX) => (int)Math.Ceiling((mouseX - _startX) / ItemWidth) - 1 + _startIndex;
        /// <summary>
        /// 更新左右箭头位置区域坐标
        /// </summary>
        private void SetArrowRect()
        {
            _leftArrowRectangle = new Rectangle(0, 0, ArrowButtonWidth, Height);
            _rightArrowRectangle = new Rectangle(Width - ArrowButtonWidth, 0, ArrowButtonWidth, Height);
        }
        /// <summary>
        /// 右箭头被点击
        /// </summary>
        private void RightArrowClick()
        {
            // Uses the same bound as ShowRight, so scrolling stops once the last item is visible.
            if (_startIndex + _visiableCount >= Items.Count) return;
            _startIndex++;
            Invalidate();
        }
        /// <summary>
        /// 左箭头被点击
        /// </summary>
        private void LeftArrowClick()
        {
            if (_startIndex == 0) return;
            _startIndex--;
            Invalidate();
        }
        #endregion Kerner

        #region Draw
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            var g = pe.Graphics;
            g.Clear(BackColor);   //背景
            if (ItemCount < 1) return;   //要绘制的项数量大于0
            var sf = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };
            // Clamped to the item count because fixed mode may offer more slots than there are
            // items.
            var visiableCount = Items.Count < _visiableCount ? Items.Count : _visiableCount;
            // The cursor position is read at paint time, so hover effects depend on the mouse
            // handlers repainting on every move.
            var mousePoint = PointToClient(Control.MousePosition);
            using (var pen = new Pen(Theme.BaseLine.Line))
            {
                g.DrawRectangle(pen, 0, 0, ClientRectangle.Width - 1, ClientRectangle.Height - 1); //绘制边线
            }

            for (var i = _startIndex; i < _startIndex + visiableCount; i++)
            {
                // Slots are laid out left to right from _startX, using the same ItemWidth that
                // CalcPointIndex divides by.
                var itemRect = new RectangleF((i - _startIndex) * ItemWidth + _startX, 0, ItemWidth, Height); //项矩形
                if (i == SelectedIndex)
                {
                    using (var brush = new SolidBrush(_activeColor))
                    {
                        g.FillRectangle(brush, itemRect);
                    }
                }
                else if (itemRect.Contains(mousePoint))
                {
                    using (Pen pen = new Pen(Theme.ThemeColor.Primary))   //绘制项边线
                    {
                        // The outline is drawn one pixel short in height, and in width for the
                        // last visible item, so it stays inside the bar's bounds.
                        var borderRect = i == _startIndex + visiableCount - 1 ? new RectangleF(itemRect.X, itemRect.Y, itemRect.Width - 1, itemRect.Height - 1) : new RectangleF(itemRect.X, itemRect.Y, itemRect.Width, itemRect.Height - 1);
                        g.DrawRectangle(pen, borderRect.X, borderRect.Y, borderRect.Width, borderRect.Height); //绘制鼠标悬停边框
                    }

                }
                else
                {
                    using (Pen pen = new Pen(Theme.BaseLine.Line))
                    {
                        // Only the first visible item gets a left separator; every other boundary
                        // comes from the right separator of the item before it. Selected and
                        // hovered items draw no separators.
                        if (i == _startIndex)
                            g.DrawLine(pen, itemRect.X, itemRect.Y, itemRect.X, itemRect.Bottom);
                        g.DrawLine(pen, itemRect.Right, itemRect.Y, itemRect.Right, itemRect.Bottom);  //其余项项右侧分割线
                    }

                }
                var foreBrushColor = i == SelectedIndex ? Theme.TextColor.TitleReverse : ForeColor;

                using (var brush = new SolidBrush(foreBrushColor))
                {
                    g.DrawString(Items[i].Text, Font, brush, itemRect, sf);   //文本
                }
            }
            sf.Dispose();

            // Arrows are drawn only when items overflow and the cursor is over the control, so
            // they show on hover and are drawn over the edge items.
            if (!_isOverFlow) return;   //是否有溢出项
            if (!ClientRectangle.Contains(mousePoint)) return;
            if (ShowLeft)
            {
                using (var brush = new SolidBrush(Color.FromArgb(120, 0, 0, 0)))
                {
                    g.FillRectangle(brush, _leftArrowRectangle);   //绘制左箭头背景
                }
                using (var pen = new Pen(Theme.TextColor.TitleReverse, 2))
                {
                    // Two strokes meet at x = 10 and mid-height and open to x = 20, 10 pixels up
                    // and down, forming a left-pointing chevron.
                    g.DrawLine(pen, ArrowButtonPadding, Height / 2, ArrowButtonWidth - ArrowButtonPadding, Height / 2 - ArrowButtonPadding);//左向下
                    g.DrawLine(pen, ArrowButtonPadding, Height / 2, ArrowButtonWidth - ArrowButtonPadding, Height / 2 + ArrowButtonPadding);//左向上
                }
            }
            if (ShowRight)
            {
                using (var brush = new SolidBrush(Color.FromArgb(120, 0, 0, 0)))
                {
                    g.FillRectangle(brush, _rightArrowRectangle);   //绘制右箭头背景
                }
                using (var pen = new Pen(Theme.TextColor.TitleReverse, 2))
                {
                    // Mirror of the left chevron, with its tip 10 pixels from the right edge.
                    g.DrawLine(pen, Width - ArrowButtonWidth + ArrowButtonPadding, Height / 2 - ArrowButtonPadding, Width - ArrowButtonPadding, Height / 2);//右向上
                    g.DrawLine(pen, Width - ArrowButtonWidth + ArrowButtonPadding, Height / 2 + ArrowButtonPadding, Width - ArrowButtonPadding, Height / 2);//右向下
                }
            }
        }

        /// <summary>
        /// Every enter, leave and move repaints so that the hover outline and arrows follow the
        /// cursor.
        /// </summary>
        protected void RegisterMouseEvent()
        {
            MouseEnter += (s, e) => Invalidate();
            MouseLeave += (s, e) => Invalidate();
            MouseMove += (s, e) => Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Arrow rectangles depend on the current size, so they are rebuilt before the layout
            // is recalculated and the control repaints.
            SetArrowRect();
            CalcItemVisiableState();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (ItemCount > 0)
            {
                var mouseX = e.Location.X;  //鼠标位置
                if (_isOverFlow)
                {
                    // Within an arrow's 30-pixel strip a click scrolls instead of selecting, even
                    // where an item lies underneath. If that arrow is hidden, the click falls
                    // through to item selection.
                    if (mouseX < ArrowButtonWidth && ShowLeft)
                    {
                        LeftArrowClick();
                        return;
                    }
                    if (mouseX > Width - ArrowButtonWidth && ShowRight)
                    {
                        RightArrowClick();
                        return;
                    }
                }
                var target = CalcPointIndex(mouseX);    //目标选中项
                // Only an item in the visible window is drawn, so only it can be clicked.
                if (target < _startIndex || target >= ItemCount || target >= _startIndex + _visiableCount) return;
                // This return and the ones above skip base.OnMouseClick. With items present, the
                // MouseClick event is raised only when a different item becomes selected.
                if (target == SelectedIndex) return;
                SelectedIndex = target;
                Invalidate();
            }
            base.OnMouseClick(e);
        }
        #endregion Draw
        /// <summary>
        /// The index and item are not used; the whole layout is recalculated, which also resets the
        /// scroll position to keep the selection in view.
        /// </summary>
        public void OnInsert(int index, MaterialItem item)
        {
            CalcItemVisiableState();
        }
        /// <summary>
        /// Resets scrolling and selection, which raises SelectedIndexChanged if something was
        /// selected. The visible count and item width keep their old values until the next
        /// recalculation.
        /// </summary>
        public void OnClear()
        {
            _startIndex = 0;
            _startX = 0;
            SelectedIndex = -1;
            _isOverFlow = false;
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }

}
