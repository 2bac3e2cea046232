/*
 * Draws a calendar by hand in OnPaint and turns left clicks into date changes. Each paint rebuilds
 * the layout rectangles in a fixed order, and each step reads what the step before it stored.
 * OnMouseClick hit-tests against those stored rectangles, so a click acts on the layout of the
 * last paint. The grid shows days under a weekday header row, or twelve months or years; title
 * clicks climb from days to months to years, and cell clicks climb back down. _date is the single
 * selection, _viewDate the page shown, and _date1 and _date2 the two range ends.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using EMR.Winform.Font;
using EMR.Winform.Properties;

namespace EMR.Winform.Controls
{
    /// <summary>
    ///     日期选择控件
    /// </summary>
    public class MaterialCalendar : MaterialControl
    {
        #region Properties

        /// <summary>
        ///     内容填充
        /// </summary>
        private const int ContentPadding = 3;

        /// <summary>
        ///     左侧面板宽度
        /// </summary>
        private const int LeftPanelWidth = 70;

        /// <summary>
        ///     左侧面板起始坐标
        /// </summary>
        private Rectangle _leftPanelRect;

        /// <summary>
        ///     左侧箭头起始坐标
        /// </summary>
        private Rectangle _leftArrowRectangle;

        /// <summary>
        ///     右侧箭头起始坐标
        /// </summary>
        private Rectangle _rightArrowRectangle;

        /// <summary>
        ///     标题起始坐标
        /// </summary>
        private Rectangle _titleTextRectangle;

        /// <summary>
        ///     标题面板起始坐标
        /// </summary>
        private Rectangle _titlePanelRectangle;

        /// <summary>
        ///     今天区域起始坐标
        /// </summary>
        private Rectangle _todayRectangle;

        /// <summary>
        ///     内容区域
        /// </summary>
        private Rectangle _gridRectangle;

        /// <summary>
        ///     选择的起始日期
        /// </summary>
        private DateTime? _date1;

        /// <summary>
        ///     选择的终止日期
        /// </summary>
        private DateTime? _date2;

        /// <summary>
        /// 箭头按钮大小
        /// </summary>
        private int ArrowSize => (IsMiniMode ? 18 : 24);

        /// <summary>
        /// 是否最小模式，迷你模式不显示额外圆点
        /// </summary>
        private bool IsMiniMode => Height < 300;

        /// <summary>
        /// 选择日期事件
        /// </summary>
        public event EventHandler DateSelected;

        /// <summary>
        /// 选择日期范围事件
        /// </summary>
        public event EventHandler DateRangeSelected;

        /// <summary>
        /// 标题宽度
        /// </summary>
        private int TitleWidth = 120;

        #endregion

        #region Public Members

        /// <summary>
        ///     获取或设置一周中的起始位置
        /// </summary>
        public DayOfWeek FirstDayOfWeek
        {
            // Returns the stored start of the week, which is Monday unless it has been set.
            get => _firstDayOfWeek;
            set
            {
                // The new value changes where each day page starts (GetDateRange), the order of
                // the weekday header and which seven days WeekView shades. Nothing is recomputed
                // here; the next paint reads the value.
                _firstDayOfWeek = value;
                this.Invalidate();
            }
        }

        /// <summary>
        ///     获取或设置选着类型
        /// </summary>
        public CalenderViewType CalenderViewType
        {
            get => _calenderViewType;
            set
            {
                // Switching mode does not clear _date1, _date2 or _date. It only changes what the
                // next paint draws: RangeSelection adds the preset panel, empties the today button
                // and switches the cell shading rules.
                _calenderViewType = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// 获取或设置当前视图类型
        /// </summary>
        internal DatePickerViewType ViewType
        {
            get => _viewType;
            set
            {
                // Code inside the control writes _viewType directly and calls Invalidate itself.
                // This setter is the route for other code in the assembly.
                _viewType = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// 是否正在选择
        /// </summary>
        private bool IsSelecting => (!_date1.HasValue || !_date2.HasValue) && (_date1.HasValue || _date2.HasValue);

        /// <summary>
        ///     选着日期起始时间
        /// </summary>
        [Browsable(false)]
        public DateTime StartDate
        {
            // With both ends set, returns the earlier end at midnight. With one end or neither
            // set, it falls back to Date, time of day included. Example: ends of day 5 at 14:00
            // and day 2 at 09:00 give day 2 at 00:00.
            get => (_date1.HasValue && _date2.HasValue) ? GetMinDate(_date1.Value, _date2.Value) : Date;
            set
            {
                // Sets only _date1, with no clamping to MinDate and no ordering against _date2;
                // which end is earlier is worked out on every read.
                _date1 = value; Invalidate();
            }
        }

        /// <summary>
        ///     选着日期终止时间
        /// </summary>
        [Browsable(false)]
        public DateTime EndDate
        {
            // With both ends set, returns the later end's last second, 23:59:59, so a range built
            // from two dates covers the whole final day. Otherwise returns Date.
            get => (_date1.HasValue && _date2.HasValue) ? GetMaxDate(_date1.Value, _date2.Value) : Date;
            set
            {
                // Sets only _date2. If _date1 is still empty, the control counts as mid-selection
                // (IsSelecting).
                _date2 = value; Invalidate();
            }
        }

        /// <summary>
        ///     获取或设置选中的日期
        /// </summary>
        public DateTime Date
        {
            get => _date;
            set
            {
                // No MinDate or MaxDate check is made here; the click handlers in this file check
                // bounds before they assign.
                _date = value;
                // The view moves with the selection, so a click on a grey leading or trailing day
                // turns the page to that day's month. ViewDate's setter does the repaint.
                ViewDate = value;
            }
        }

        /// <summary>
        ///     获取或设置当前视图日期
        /// </summary>
        private DateTime ViewDate
        {
            get => _viewDate;
            set
            {
                _viewDate = value;
                // Leaves the view level unchanged; the arrows and cell clicks use this to turn
                // pages.
                Invalidate();
            }
        }

        /// <summary>
        ///     获取或设置可选取的起始日期
        /// </summary>
        public DateTime MinDate
        {
            get => _minDate;
            set
            {
                // A value at or above the current MaxDate is dropped without notice, which keeps
                // MinDate below MaxDate. When moving both bounds later, set MaxDate first, or the
                // new MinDate may be refused.
                if (value >= MaxDate) return;
                _minDate = value;
                // The range ends and the selected date that now lie before the new bound are
                // pulled up to it. Neither DateRangeSelected nor DateSelected is raised for these
                // changes.
                if (_date1.HasValue && _date1.Value.CompareTo(value) < 0) { _date1 = value; }
                if (_date2.HasValue && _date2.Value.CompareTo(value) < 0) { _date2 = value; }
                if (_date.CompareTo(value) < 0)
                {
                    _date = value;
                    // The backing field is written directly so that one repaint happens, at the
                    // end.
                    _viewDate = value;
                }
                Invalidate();
            }
        }

        /// <summary>
        ///     获取或设置可选取的终止日期
        /// </summary>
        public DateTime MaxDate
        {
            get => _maxDate;
            set
            {
                // Mirrors MinDate: a value at or below the current MinDate is ignored.
                if (value <= MinDate) return;
                _maxDate = value;
                // Range ends and the selected date that lie past the new bound are pulled down to
                // it, again without raising events.
                if (_date1.HasValue && _date1.Value.CompareTo(value) > 0) { _date1 = value; }
                if (_date2.HasValue && _date2.Value.CompareTo(value) > 0) { _date2 = value; }
                if (_date.CompareTo(value) > 0)
                {
                    _date = value;
                    _viewDate = value;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// 获取或设置今天是否高亮显示
        /// </summary>
        public bool HightlightToday { get; set; } = true;

        /// <summary>
        /// 指示是否绘制边框
        /// </summary>
        private bool _isDrawBorder = true;

        /// <summary>
        /// Turns on or off the one-pixel outline that DrawControlBorder draws last in each paint.
        /// </summary>
        public bool DrawBorder
        {
            get => _isDrawBorder;
            set
            {
                _isDrawBorder = value;
                this.Invalidate();
            }
        }

        #endregion

        #region Fonts

        /// <summary>
        ///     Ms Yahei 10.5 Bold
        /// </summary>
        private System.Drawing.Font _msyh105;

        /// <summary>
        ///     Ms Yahei 10.5 Bold
        /// </summary>
        private System.Drawing.Font MsYahei105Bold => _msyh105 ?? (_msyh105 = new System.Drawing.Font("Microsoft Yahei", 10.5f, FontStyle.Bold));

        /// <summary>
        ///     Ms Yahei 9 Bold
        /// </summary>
        private System.Drawing.Font _msyh09Bold;

        /// <summary>
        ///     Ms Yahei 9 Bold
        /// </summary>
        private System.Drawing.Font MsYahei09Bold => _msyh09Bold ?? (_msyh09Bold = new System.Drawing.Font("Microsoft Yahei", 9, FontStyle.Bold));

        #endregion

        #region Constructor
        public MaterialCalendar()
        {
            InitProperties();
            // Hooks enter, leave and move so that hover effects repaint.
            RegisterMouseEvent();
        }

        /// <summary>
        /// 初始化属性值
        /// </summary>
        private void InitProperties()
        {
            Padding = new Padding(5, 0, 5, 0);
            // A height of 350 keeps IsMiniMode (Height < 300) false at start, so the full-size
            // title, arrows and today dot are used.
            Size = new Size(300, 350);
            Font = FontProvider.MsYahei09;
            HightlightToday = true;
        }

        #endregion


        #region Private Members

        /// <summary>
        /// 标题文本高度
        /// </summary>
        private int _titleHeight = 35;

        /// <summary>
        /// 底部按钮高度
        /// </summary>
        private int _buttonHeight = 30;

        /// <summary>
        /// 今天按钮左右内边距
        /// </summary>
        private int _todayBtnPadding = 5;

        /// <summary>
        /// Centered both ways; the title, the today button and every grid cell share it.
        /// </summary>
        private readonly StringFormat _sf = new StringFormat()
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center
        };

        /// <summary>
        /// Monday is the default start of the week, both for page layout and for WeekView shading.
        /// </summary>
        private DayOfWeek _firstDayOfWeek = DayOfWeek.Monday;
        /// <summary>
        /// 选择类型
        /// </summary>
        private CalenderViewType _calenderViewType = EMR.Winform.Controls.CalenderViewType.DayView;
        /// <summary>
        /// 视图类型
        /// </summary>
        private DatePickerViewType _viewType = DatePickerViewType.Day;

        /// <summary>
        /// 选中的日期
        /// </summary>
        private DateTime _date = DateTime.Now;
        /// <summary>
        /// 当前视图日期
        /// </summary>
        private DateTime _viewDate = DateTime.Now;

        /// <summary>
        /// 可选日期之间的间隔，条件是起始和终止时间在此范围内
        /// 这里必须是全局的值，因为计算时依赖于它
        /// </summary>
        private DateTime _minDate = DateTime.MinValue;
        /// <summary>
        /// 可选日期之间的间隔，条件是起始和终止时间在此范围内
        /// 这里必须是全局的值，因为计算时依赖于它
        /// </summary>
        private DateTime _maxDate = DateTime.MaxValue;

        #endregion

        #region Paint

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            var g = e.Graphics;
            // Clearing first means that cells skipped as out of range show plain background.
            g.Clear(this.Theme.BaseLine.Surface);

            // The pointer is read here and not from event arguments, so hover is drawn correctly
            // whether the repaint came from MouseMove, MouseLeave or anywhere else.
            var mousePos = PointToClient(MousePosition);
            // Mini mode shrinks the title, the button heights and the padding before any layout is
            // computed, and a larger size restores them. The later draw calls and the mouse hit
            // tests read these fields.
            if (IsMiniMode)
            {
                _titleHeight = 25;
                _buttonHeight = 25;
                _todayBtnPadding = 3;
            }
            else
            {
                _titleHeight = 35;
                _buttonHeight = 30;
                _todayBtnPadding = 5;
            }
            // The order matters. The left panel sets _leftPanelRect, which the title starts from.
            // The title sets _titleTextRectangle, beside which the arrows sit. The today button
            // sets _todayRectangle, whose height the grid subtracts. The border comes last so no
            // cell paints over it.
            DrawLeftPanel(g, mousePos);
            DrawTitle(g, mousePos);
            DrawArrow(g, mousePos);
            DrawTodayButton(g, mousePos);
            DrawContent(g, mousePos);
            DrawControlBorder(g);
        }

        /// <summary>
        /// 绘制左侧面板
        /// </summary>
        /// <param name="g"></param>
        /// <param name="mousePos"></param>
        private void DrawLeftPanel(Graphics g, Point mousePos)
        {
            // Outside range mode the panel collapses to an empty rectangle at the origin, so later
            // layout starts at x = 0 and no click matches it.
            _leftPanelRect = CalenderViewType == CalenderViewType.RangeSelection
              ? new Rectangle(0, 0, LeftPanelWidth, Height - _titleHeight)
              : new Rectangle(0, 0, 0, 0);

            if (CalenderViewType != CalenderViewType.RangeSelection) return;

            // Vertical divider at x = 70 between the presets and the calendar.
            using (var linePen = new Pen(Theme.BaseLine.Seperator)) g.DrawLine(linePen, LeftPanelWidth, _leftPanelRect.Top, LeftPanelWidth, Height - _leftPanelRect.Top);
            using (SolidBrush backgroundBrush = new SolidBrush(Theme.BaseLine.Hover))
            using (SolidBrush textBrush = new SolidBrush(Theme.TextColor.PrimaryText))
            using (Pen pen = new Pen(Theme.BaseLine.Seperator))
            using (StringFormat sf = new StringFormat() { LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Near })
            {
                // Five preset bands stack from y = 0, each _buttonHeight tall. LeftPanelClicked
                // picks a band with the same arithmetic, so the two must change together. Text is
                // inset 3 pixels from the left edge.
                Rectangle rect = new Rectangle(0, _leftPanelRect.Top, LeftPanelWidth, _buttonHeight);
                Rectangle textRect = new Rectangle(3, _leftPanelRect.Top, LeftPanelWidth - 3, _buttonHeight);

                if (rect.Contains(mousePos))
                {
                    g.FillRectangle(backgroundBrush, rect);
                }
                // Labels are keys passed through LocalizationManager.GetText. The hover fill is
                // drawn before the text so the text stays on top.
                g.DrawString(LocalizationManager.GetText("今天"), FontProvider.MsYahei09, textBrush, textRect, sf);
                g.DrawLine(pen, 0, rect.Bottom, LeftPanelWidth, rect.Bottom);

                // Each later band moves down by one button height: 30, 60, 90 and 120 pixels at
                // full size, 25 pixels apart in mini mode.
                rect.Y += _buttonHeight;
                textRect.Y += _buttonHeight;
                if (rect.Contains(mousePos))
                {
                    g.FillRectangle(backgroundBrush, rect);
                }
                g.DrawString(LocalizationManager.GetText("最近7天"), FontProvider.MsYahei09, textBrush, textRect, sf);
                g.DrawLine(pen, 0, rect.Bottom, LeftPanelWidth, rect.Bottom);

                rect.Y += _buttonHeight;
                textRect.Y += _buttonHeight;
                if (rect.Contains(mousePos))
                {
                    g.FillRectangle(backgroundBrush, rect);
                }
                g.DrawString(LocalizationManager.GetText("最近30天"), FontProvider.MsYahei09, textBrush, textRect, sf);
                g.DrawLine(pen, 0, rect.Bottom, LeftPanelWidth, rect.Bottom);

                rect.Y += _buttonHeight;
                textRect.Y += _buttonHeight;
                if (rect.Contains(mousePos))
                {
                    g.FillRectangle(backgroundBrush, rect);
                }
                g.DrawString(LocalizationManager.GetText("本月"), FontProvider.MsYahei09, textBrush, textRect, sf);
                g.DrawLine(pen, 0, rect.Bottom, LeftPanelWidth, rect.Bottom);

                rect.Y += _buttonHeight;
                textRect.Y += _buttonHeight;
                if (rect.Contains(mousePos))
                {
                    g.FillRectangle(backgroundBrush, rect);
                }
                g.DrawString(LocalizationManager.GetText("上个月"), FontProvider.MsYahei09, textBrush, textRect, sf);
                g.DrawLine(pen, 0, rect.Bottom, LeftPanelWidth, rect.Bottom);
            }
        }

        /// <summary>
        /// 绘制标题栏
        /// </summary>
        /// <param name="g"></param>
        /// <param name="mousePos"></param>
        private void DrawTitle(Graphics g, Point mousePos)
        {
            // The title band spans from the panel's right edge to the control's right edge and is
            // _titleHeight tall.
            _titlePanelRectangle = new Rectangle(_leftPanelRect.Right, 0, Width - _leftPanelRect.Right, _titleHeight);
            // A fixed 120-pixel text box is centered in the band. For a 300-pixel control without
            // the panel, X = (300 - 120) / 2 = 90, so the text spans 90 to 210.
            _titleTextRectangle = new Rectangle((_titlePanelRectangle.Width - TitleWidth) / 2 + _titlePanelRectangle.Left, _titlePanelRectangle.Y, TitleWidth, _titlePanelRectangle.Height);

            string title;
            switch (_viewType)
            {
                case DatePickerViewType.Day:
                    // Day view shows the viewed year and month.
                    title = ViewDate.ToString("yyyy-MM");
                    break;
                case DatePickerViewType.Month:
                    title = ViewDate.Year.ToString();
                    break;
                case DatePickerViewType.Year:
                    // Year view shows the first and last of the twelve drawn years. For a viewed
                    // year of 1987 the title reads 1979-1990, one year on each side of the decade.
                    var range = GetDateRange();
                    title = string.Format("{0}-{1}", range.Min.Year, range.Max.Year);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // The title is drawn lighter while hovered.
            var titleColor = _titleTextRectangle.Contains(mousePos) ? this.Theme.ThemeColor.PrimaryLight : this.Theme.ThemeColor.Primary;

            using (var brush = new SolidBrush(titleColor))
            {
                var font = IsMiniMode ? MsYahei09Bold : MsYahei105Bold;
                // The stored rectangle is nudged down 1 pixel, and the shift lasts until the next
                // paint, so the click hit-test uses the shifted box too.
                if (IsMiniMode == false) _titleTextRectangle.Y += 1;
                g.DrawString(title, font, brush, _titleTextRectangle, _sf);
            }
        }

        /// <summary>
        /// 绘制箭头
        /// </summary>
        /// <param name="g"></param>
        /// <param name="mousePos"></param>
        private void DrawArrow(Graphics g, Point mousePos)
        {
            // Centers the arrow vertically in the title band, using integer division: (0 + 35 -
            // 24) / 2 = 5 at full size and (25 - 18) / 2 = 3 in mini mode.
            var padding = (_titlePanelRectangle.Y + _titlePanelRectangle.Height - ArrowSize) / 2;
            // The arrows sit flush against the left and right sides of the title text box.
            _leftArrowRectangle = new Rectangle(_titleTextRectangle.Left - ArrowSize, padding, ArrowSize, ArrowSize);
            _rightArrowRectangle = new Rectangle(_titleTextRectangle.Right, padding, ArrowSize, ArrowSize);

            DateRange range = GetDateRange();

            // The left arrow is drawn only while the page starts after MinDate. Its rectangle
            // still exists when it is hidden, so OnMouseClick repeats this test.
            if (range.Min > MinDate)
            {
                // Centers a 10×10 icon; the offset is (24 - 10) / 2 = 7 at full size.
                var imageRect = new Rectangle(_leftArrowRectangle.X + (ArrowSize - 10) / 2, _leftArrowRectangle.Y + (ArrowSize - 10) / 2, 10, 10);
                if (_leftArrowRectangle.Contains(mousePos))
                {
                    using (var brush = new SolidBrush(Theme.BaseLine.Hover))
                    {
                        g.FillRectangle(brush, _leftArrowRectangle);
                    }
                }
                g.DrawImage(Resources.ArrowLeft, imageRect);
            }

            // Same rule for the right arrow against MaxDate. The extra +1 on the icon's X moves it
            // one pixel right.
            if (range.Max < MaxDate)
            {
                var rightImageRect = new Rectangle(_rightArrowRectangle.X + (ArrowSize - 10) / 2 + 1, _rightArrowRectangle.Y + (ArrowSize - 10) / 2, 10, 10);
                if (_rightArrowRectangle.Contains(mousePos))
                {
                    using (var brush = new SolidBrush(Theme.BaseLine.Hover))
                    {
                        g.FillRectangle(brush, _rightArrowRectangle);
                    }
                }
                g.DrawImage(Resources.ArrowRight, rightImageRect);
            }
        }

        /// <summary>
        /// 绘制今天按钮
        /// </summary>
        /// <param name="g"></param>
        /// <param name="mousePos"></param>
        private void DrawTodayButton(Graphics g, Point mousePos)
        {
            // In range mode the button becomes a zero-height strip at the bottom edge. It contains
            // no point, so it cannot be clicked, and the grid loses no button height to it.
            // Otherwise it is inset _todayBtnPadding on the left, right and bottom; at 300×350
            // full size it is (5, 315, 290, 30).
            _todayRectangle = CalenderViewType == CalenderViewType.RangeSelection
              ? new Rectangle(0, Height, Width - _leftPanelRect.Right, 0)
              : new Rectangle(_todayBtnPadding, Height - _buttonHeight - _todayBtnPadding, Width - _todayBtnPadding * 2, _buttonHeight);

            if (CalenderViewType == CalenderViewType.RangeSelection) return;

            using (var brush = new SolidBrush(Theme.TextColor.PrimaryText))
            {
                g.DrawString(LocalizationManager.GetText("今天"), FontProvider.MsYahei09, brush, _todayRectangle, _sf);
            }

            // The outline turns lighter under the pointer. Width and height minus 1 keep the
            // outline inside the rectangle.
            var todayColor = _todayRectangle.Contains(mousePos) ? Theme.ThemeColor.PrimaryLight : Theme.ThemeColor.Primary;
            using (var pen = new Pen(todayColor))
            {
                g.DrawRectangle(pen, _todayRectangle.X, _todayRectangle.Y, _todayRectangle.Width - 1, _todayRectangle.Height - 1);
            }
        }

        /// <summary>
        /// 绘制内容表格
        /// </summary>
        /// <param name="g"></param>
        /// <param name="mousePos"></param>
        private void DrawContent(Graphics g, Point mousePos)
        {
            // In the designer nothing is drawn and _gridRectangle keeps its old value.
            if (DesignMode) return;

            // The grid fills what is left. X = 3 + panel width, Y = title bottom + 3, and height =
            // Height - button height - 2 × button padding - title bottom - 3. At 300×350 full size
            // without the panel it is (3, 38, 294, 272).
            _gridRectangle = new Rectangle(ContentPadding + _leftPanelRect.Right, _titlePanelRectangle.Bottom + ContentPadding, Width - 2 * ContentPadding - _leftPanelRect.Right, Height - _todayRectangle.Height - _todayBtnPadding * 2 - _titlePanelRectangle.Bottom - ContentPadding);
            var minX = _gridRectangle.X;
            var minY = _gridRectangle.Y;

            // Day view is 7 columns by 7 rows, with the first row holding weekday names. Month and
            // year views are 3 rows by 4 columns, twelve cells.
            var rows = _viewType == DatePickerViewType.Day ? 7 : 3;
            var cols = _viewType == DatePickerViewType.Day ? 7 : 4;
            // Float division keeps the cells even: 294 / 7 = 42 wide and 272 / 7 ≈ 38.9 high.
            var cellWidth = _gridRectangle.Width / (cols * 1f);
            var cellHeight = _gridRectangle.Height / (rows * 1f);
            int index = 0;

            // In day view the walk starts one week before the page's first day. The seven header
            // cells then run through a full week in order from FirstDayOfWeek, and row 1 starts
            // exactly at GetDateRange().Min.
            DateTime minDate = _viewType == DatePickerViewType.Day ? GetDateRange().Min.AddDays(-7) : GetDateRange().Min;

            for (int row = 0; row < rows; row++)
            {
                for (int col = 0; col < cols; col++)
                {
                    var cellRect = new RectangleF(minX + cellWidth * col, minY + row * cellHeight, cellWidth, cellHeight);
                    string text;
                    var isToday = false;
                    var isMouseHover = cellRect.Contains(mousePos);
                    var isLowLight = false;
                    var isOutRange = false;
                    var isHightLight = false;
                    var isRange = false;

                    switch (_viewType)
                    {
                        case DatePickerViewType.Day:
                            // index counts every cell, header included, so index 7 is the page's
                            // first day.
                            DateTime cursor = minDate.AddDays(index);
                            // The header row shows the shortest day names in mini mode and the
                            // abbreviated names otherwise, both from the current culture. The
                            // other rows show the day number.
                            text = row == 0 ? IsMiniMode ? System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetShortestDayName(cursor.DayOfWeek) : System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(cursor.DayOfWeek) : cursor.Day.ToString();
                            if (row == 0)
                            {
                                // Header cells neither show hover nor get shaded.
                                isMouseHover = false;
                                isRange = false;
                            }
                            else
                            {
                                // Days from the neighbouring months are drawn in the prompt color.
                                isLowLight = cursor.Month != ViewDate.Month;
                                // Days outside MinDate..MaxDate, compared by date alone, are
                                // skipped further down.
                                isOutRange = cursor.Date > MaxDate.Date || cursor.Date < MinDate.Date;
                                // Today's cell gets a dot below.
                                isToday = cursor.Date == DateTime.Now.Date;
                                // Marks the single selected date; RangeSelection replaces this
                                // with the two ends.
                                isHightLight = cursor.Date == Date.Date;

                                switch (CalenderViewType)
                                {
                                    case CalenderViewType.DayView:
                                        isRange = false;
                                        break;
                                    case CalenderViewType.WeekView:
                                        // WeekView shades the seven days that start on the first
                                        // day of the week containing Date.
                                        isRange = cursor.Date >= GetWeekFirstDay(Date, FirstDayOfWeek) && cursor.Date <= GetWeekFirstDay(Date, FirstDayOfWeek).AddDays(6);
                                        break;
                                    case CalenderViewType.RangeSelection:
                                        // In range mode both set ends are highlighted, in whatever
                                        // order they were picked.
                                        isHightLight = (_date1.HasValue && cursor.Date == _date1.Value.Date) || (_date2.HasValue && cursor.Date == _date2.Value.Date);
                                        if (_date1.HasValue && _date2.HasValue)
                                        {
                                            // Shading runs strictly after StartDate's midnight and
                                            // before EndDate's last second. The two end cells are
                                            // painted by the highlight branch below, which is
                                            // checked first.
                                            isRange = cursor.Date > StartDate && cursor.Date < EndDate;
                                        }
                                        else if (IsSelecting)
                                        {
                                            // While picking the second end, the cells between the
                                            // end already set and the hovered date are shaded as a
                                            // preview.
                                            isMouseHover = isMouseHover && !isHightLight;
                                            // GetDateAt maps the pointer even when it is outside
                                            // the grid, so the preview follows whatever date that
                                            // computes.
                                            var dt = GetDateAt(mousePos);
                                            var minDt = GetMinDate((_date1 ?? _date2).Value, dt);
                                            var maxDt = GetMaxDate((_date1 ?? _date2).Value, dt);
                                            isRange = cursor.Date > minDt && cursor.Date < maxDt;
                                        }
                                        break;
                                }
                            }
                            break;
                        case DatePickerViewType.Month:
                            // Month view starts from the 1st of January of the viewed year and
                            // walks twelve months.
                            var monthStart = new DateTime(minDate.Year, minDate.Month, 1);
                            DateTime monthCursor = monthStart.AddMonths(index);
                            text = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(monthCursor.Month);
                            // A month is hidden when its first day is after MaxDate or before
                            // MinDate. With MinDate on the 15th of a month, that month's cell is
                            // hidden.
                            isOutRange = monthCursor.Date > MaxDate.Date || monthCursor.Date < MinDate.Date;
                            break;
                        case DatePickerViewType.Year:
                            // Year view walks twelve consecutive years, starting one year before
                            // the decade.
                            DateTime yearCursor = minDate.AddYears(index);
                            text = yearCursor.Year.ToString();
                            // Whole years are compared, so a bound's own year stays visible.
                            isOutRange = yearCursor.Date.Year > MaxDate.Date.Year || yearCursor.Date.Year < MinDate.Date.Year;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    // Skipped cells still advance index, so later cells keep their grid positions
                    // and a blank gap is left.
                    if (isOutRange)
                    {
                        index++;
                        continue;
                    }
                    var backgroundColor = Theme.BaseLine.Surface;
                    bool isSelected = false;
                    // The background depends on the selection mode, not the view level. In month
                    // and year views only hover changes it, because the highlight and range flags
                    // stay false there.
                    switch (CalenderViewType)
                    {
                        case CalenderViewType.DayView:
                            // DayView shades the selected day and the hovered cell the same way.
                            if (isHightLight | isMouseHover) backgroundColor = Theme.BaseLine.Hover;
                            break;
                        case CalenderViewType.WeekView:
                            if (isMouseHover) backgroundColor = Theme.BaseLine.Hover;
                            else if (isRange) backgroundColor = Theme.BaseLine.Background;
                            break;
                        case CalenderViewType.RangeSelection:
                            // Range ends are filled with the primary color and drawn with reversed
                            // text.
                            if (isHightLight)
                            {
                                backgroundColor = Theme.ThemeColor.Primary;
                                isSelected = true;
                            }
                            else
                            {
                                if (isMouseHover)
                                {
                                    // While one end is set, the hovered cell is drawn as the
                                    // second end it would become; otherwise it is only hovered.
                                    backgroundColor = IsSelecting ? Theme.ThemeColor.Primary : Theme.BaseLine.Hover;
                                    isSelected = IsSelecting;
                                }
                                else if (isRange)
                                {
                                    backgroundColor = Theme.BaseLine.Background;
                                }
                            }
                            break;
                    }

                    using (var backgroundBrush = new SolidBrush(backgroundColor))
                    {
                        g.FillRectangle(backgroundBrush, cellRect);
                    }

                    // Only DayView bolds and outlines the selected day.
                    var font = (isHightLight && CalenderViewType == CalenderViewType.DayView) ? MsYahei09Bold : this.Font;
                    var foreColor = isLowLight ? Theme.TextColor.PromptText : Theme.TextColor.PrimaryText;
                    if (isSelected) foreColor = Theme.TextColor.PrimaryTextReverse;
                    using (var textBrush = new SolidBrush(foreColor))
                    {
                        g.DrawString(text, font, textBrush, cellRect, _sf);
                    }

                    if (isHightLight && CalenderViewType == CalenderViewType.DayView)
                    {
                        using (Pen p = new Pen(Theme.ThemeColor.Primary, 1f))
                        {
                            g.DrawRectangle(p, cellRect.X, cellRect.Y, cellRect.Width - 1f, cellRect.Height - 1f);
                        }
                    }

                    if (isToday && HightlightToday && IsMiniMode == false)
                    {
                        // An 8-pixel dot, centered horizontally, whose bottom sits 3 pixels above
                        // the cell's bottom. Mini mode omits it.
                        var pointRect = new RectangleF(cellRect.X + (cellRect.Width - 8) / 2f, cellRect.Bottom - 8 - 3, 8, 8);

                        using (var dotBrush = new SolidBrush(Theme.ThemeColor.Primary))
                            g.FillEllipse(dotBrush, pointRect);
                    }

                    index++;
                }
            }
        }

        /// <summary>
        /// 绘制控件边框
        /// </summary>
        /// <param name="g"></param>
        private void DrawControlBorder(Graphics g)
        {
            if (!_isDrawBorder) return;
            using (var pen = new Pen(Theme.BaseLine.Line))
            {
                // Width - 1 and Height - 1 keep the right and bottom edges of the outline inside
                // the client area.
                g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }

        #endregion

        #region Mouse

        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (Enabled)
            {
                if (e.Button == MouseButtons.Left)
                {
                    var mousePoint = new Point(e.X, e.Y);
                    // Tests run against the rectangles stored by the last paint, in this order,
                    // and only the first match acts.
                    if (_leftPanelRect.Contains(mousePoint))
                    {
                        LeftPanelClicked(mousePoint);
                    }
                    else if (_leftArrowRectangle.Contains(mousePoint))
                    {
                        DateRange range = GetDateRange();
                        // The arrow's rectangle is set even when the arrow is hidden, so this
                        // repeats DrawArrow's test and drops the click.
                        if (range.Min <= MinDate) return;
                        ArrowClicked(true);
                    }
                    else if (_rightArrowRectangle.Contains(mousePoint))
                    {
                        DateRange range = GetDateRange();
                        if (range.Max >= MaxDate) return;
                        ArrowClicked(false);
                    }
                    else if (_titleTextRectangle.Contains(mousePoint))
                    {
                        TextClicked();
                    }
                    else if (_gridRectangle.Contains(mousePoint))
                    {
                        GridClicked(mousePoint);
                    }
                    else if (_todayRectangle.Contains(mousePoint))
                    {
                        TodayTextClicked();
                    }
                }
            }
            // The base handler is called for every click, whether or not the control is enabled
            // and whichever button was used.
            base.OnMouseClick(e);
        }

        /// <summary>
        /// 左侧面板点击事件
        /// </summary>
        /// <param name="mousePos"></param>
        private void LeftPanelClicked(Point mousePos)
        {
            // The band is picked from the Y coordinate alone, matching the five bands that
            // DrawLeftPanel stacks from y = 0. A click below the fifth band does nothing.
            if (mousePos.Y < _buttonHeight)
            {
                // First band: today from midnight to 23:59:59.
                _date1 = DateTime.Now.Date; _date2 = DateTime.Now.Date.AddDays(1).AddSeconds(-1);
                RaiseDateRangedEvent();
            }
            else if (mousePos.Y < _buttonHeight * 2)
            {
                // Second band: today and six days back, seven days inclusive. _date1 holds the
                // later day; StartDate and EndDate put the ends in order when read.
                _date1 = DateTime.Now.Date; _date2 = DateTime.Now.Date.AddDays(-6);
                RaiseDateRangedEvent();
            }
            else if (mousePos.Y < _buttonHeight * 3)
            {
                // Third band: thirty days inclusive, today and 29 days back.
                _date1 = DateTime.Now.Date; _date2 = DateTime.Now.Date.AddDays(-29);
                RaiseDateRangedEvent();
            }
            else if (mousePos.Y < _buttonHeight * 4)
            {
                // Fourth band: the first day of the current month through its last second.
                _date1 = new DateTime(DateTime.Now.Date.Year, DateTime.Now.Date.Month, 1);
                _date2 = new DateTime(DateTime.Now.Date.Year, DateTime.Now.Date.Month, 1).AddMonths(1).AddSeconds(-1);
                RaiseDateRangedEvent();
            }
            else if (mousePos.Y < _buttonHeight * 5)
            {
                // Fifth band: the previous month, with _date1 at its last second and _date2 at its
                // first day. None of the presets is clamped to MinDate or MaxDate, and Date and
                // the viewed page stay unchanged.
                _date1 = new DateTime(DateTime.Now.Date.Year, DateTime.Now.Date.Month, 1).AddSeconds(-1);
                _date2 = new DateTime(DateTime.Now.Date.Year, DateTime.Now.Date.Month, 1).AddMonths(-1);
                RaiseDateRangedEvent();
            }
        }

        /// <summary>
        /// 网格坐标点击事件
        /// </summary>
        /// <param name="mousePos"></param>
        private void GridClicked(Point mousePos)
        {
            // The time is dropped so that comparisons are by day.
            var date = GetDateAt(mousePos).Date;
            switch (_viewType)
            {
                case DatePickerViewType.Day:
                    // Clicks inside the weekday header band are ignored.
                    if (mousePos.Y >= _gridRectangle.Y && mousePos.Y <= _gridRectangle.Y + _gridRectangle.Height / 7f)
                        return;
                    // Days are compared by date, as they are drawn, so MinDate's own day counts.
                    if (date < MinDate.Date || date > MaxDate) return;
                    // This also moves the view to the month of the clicked date.
                    Date = date;
                    if (_calenderViewType != CalenderViewType.RangeSelection)
                    {
                        DateSelected?.Invoke(this, EventArgs.Empty);
                    }
                    else
                    {
                        // The first range click sets `_date1` and clears `_date2`, which starts
                        // selecting. The second click sets the end not yet set and raises the
                        // range event.
                        if (IsSelecting)
                        {
                            // Fills whichever end is empty, so the two ends can come in either
                            // order.
                            if (_date1.HasValue) _date2 = date; else _date1 = date;
                            RaiseDateRangedEvent();
                        }
                        else
                        {
                            // After a complete range, a click starts a new one: _date1 takes the
                            // date and _date2 is cleared, with no event raised.
                            _date1 = date;
                            _date2 = null;
                        }
                    }
                    break;
                case DatePickerViewType.Month:
                    // A month is accepted or refused by its first day, compared against the full
                    // MinDate and MaxDate values.
                    var minDate = new DateTime(date.Year, date.Month, 1);
                    if (minDate < MinDate || minDate > MaxDate) return;
                    // Drops one level to the day view of the clicked month; the day part comes
                    // from GetDateAt.
                    ViewDate = date;
                    _viewType = DatePickerViewType.Day;
                    break;
                case DatePickerViewType.Year:
                    // Year clicks compare whole years and drop to the month view of that year.
                    if (date.Year < MinDate.Year || date.Year > MaxDate.Year) return;
                    ViewDate = date;
                    _viewType = DatePickerViewType.Month;
                    break;
            }
            // This repaint also covers the level changes above, which write _viewType directly.
            Invalidate();
        }

        /// <summary>
        /// 从坐标获取日期
        /// </summary>
        public DateTime GetDateAt(Point point)
        {
            // Uses the same grid geometry as DrawContent, so the result is only as current as the
            // last paint's _gridRectangle.
            var rows = _viewType == DatePickerViewType.Day ? 7 : 3;
            var cols = _viewType == DatePickerViewType.Day ? 7 : 4;
            var cellWidth = _gridRectangle.Width / (cols * 1f);
            var cellHeight = _gridRectangle.Height / (rows * 1f);
            var minX = _gridRectangle.X;
            // In day view the header row is skipped, so row 0 is the page's first week and maps
            // from GetDateRange().Min.
            var minY = _viewType == DatePickerViewType.Day ? _gridRectangle.Y + cellHeight : _gridRectangle.Y;
            DateTime startDate = GetDateRange().Min;
            DateTime cursor = startDate;

            var offsetX = point.X - minX;
            var offsetY = point.Y - minY;
            // Floor is used, so points above or left of the first cell give negative indexes and
            // dates before the page start. Points outside the grid still yield a date. Example at
            // 300×350: point (100, 100) gives offsetY ≈ 23.1, row 0, and offsetX = 97, column 2.
            // That is index 2, the page's third day.
            var row = (int)Math.Floor(offsetY / cellHeight);
            var cell = (int)Math.Floor(offsetX / cellWidth);
            var index = row * cols + cell;
            switch (_viewType)
            {
                case DatePickerViewType.Day:
                    cursor = startDate.AddDays(index);
                    break;
                case DatePickerViewType.Month:
                    // Month view starts on January with ViewDate's day. AddMonths caps the day at
                    // each month's length, so the returned day can change from month to month.
                    cursor = startDate.AddMonths(index);
                    break;
                case DatePickerViewType.Year:
                    // Year view starts one year before the decade, on ViewDate's month and day as
                    // capped by GetDateRange.
                    cursor = startDate.AddYears(index);
                    break;
            }
            return cursor;
        }

        /// <summary>
        /// 标题点击事件
        /// </summary>
        private void TextClicked()
        {
            // Each title click goes up one level; year view is the top and ignores further clicks.
            switch (_viewType)
            {
                case DatePickerViewType.Day:
                    _viewType = DatePickerViewType.Month;
                    Invalidate();
                    break;
                case DatePickerViewType.Month:
                    _viewType = DatePickerViewType.Year;
                    Invalidate();
                    break;
                case DatePickerViewType.Year:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// 跳转到今天按钮点击事件
        /// </summary>
        private void TodayTextClicked()
        {
            // Today is compared at midnight, so a MinDate or MaxDate that falls later on today's
            // date still lets today through.
            if (DateTime.Now.Date < MinDate.Date || DateTime.Now.Date > MaxDate) return;
            // Date keeps the current time of day and moves the view to today's month; the view
            // level stays as it is. This runs only outside range mode, because the button is empty
            // there.
            Date = DateTime.Now;
            DateSelected?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 箭头点击事件
        /// </summary>
        /// <param name="isLeft">指示是否左箭头</param>
        private void ArrowClicked(bool isLeft)
        {
            // One step is one month in day view, one year in month view and ten years in year
            // view; the left arrow steps backwards.
            var offset = 1;
            if (_viewType == DatePickerViewType.Year) offset = 10;
            if (isLeft) offset = -1 * offset;
            switch (_viewType)
            {
                case DatePickerViewType.Day:
                    ViewDate = ViewDate.AddMonths(offset);
                    break;
                case DatePickerViewType.Month:
                    ViewDate = ViewDate.AddYears(offset);
                    break;
                case DatePickerViewType.Year:
                    ViewDate = ViewDate.AddYears(offset);
                    break;
            }
            Invalidate();
        }

        /// <summary>
        /// 注册鼠标悬浮事件
        /// </summary>
        protected void RegisterMouseEvent()
        {
            MouseEnter += (s, e) => { MouseState = MouseState.Hover; Invalidate(); };

            MouseLeave += (s, e) => { MouseState = MouseState.Out; Invalidate(); };

            // Every move repaints, because hover shading and the range preview are read from the
            // pointer during OnPaint.
            MouseMove += (s, e) => { Invalidate(); };
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// 设置两个日期之间的范围
        /// </summary>
        /// <param name="date1"></param>
        /// <param name="date2"></param>
        public void SetDateRange(DateTime date1, DateTime date2)
        {
            // Sets both ends as given, with no ordering or clamping. With both ends set,
            // IsSelecting turns false and the next grid click starts a new range.
            _date1 = date1; _date2 = date2;
            this.Invalidate();
            // Programmatic ranges raise the same event as a preset or a second grid click.
            DateRangeSelected?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 选择日期差范围事件
        /// </summary>
        private void RaiseDateRangedEvent()
        {
            // Shared by the preset bands and the second range click in the grid.
            DateRangeSelected?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 计算当前显示的日期表格的数据范围
        /// </summary>
        /// <returns></returns>
        private DateRange GetDateRange()
        {
            var dateRange = new DateRange();

            switch (_viewType)
            {
                case DatePickerViewType.Day:
                    // A day page starts on the first day of the week on or before the 1st of the
                    // viewed month. With Monday first and the 1st on a Wednesday, Min is the
                    // Monday two days earlier. GetWeekFirstDay returns midnight.
                    dateRange.Min = GetWeekFirstDay(new DateTime(ViewDate.Year, ViewDate.Month, 1), _firstDayOfWeek);
                    // Max is 48 days after Min; the arrows compare Min against MinDate and Max
                    // against MaxDate.
                    dateRange.Max = dateRange.Min.AddDays(48);
                    break;
                case DatePickerViewType.Month:
                    // The month range runs from January to December of the viewed year on
                    // ViewDate's day, which both months can hold because they have 31 days.
                    dateRange.Min = new DateTime(ViewDate.Year, 1, ViewDate.Day);
                    dateRange.Max = new DateTime(ViewDate.Year, 12, ViewDate.Day);
                    break;
                case DatePickerViewType.Year:
                    var year = ViewDate.Year.ToString();
                    // The decade is found by replacing the last digit: a year of 1987 gives the
                    // prefix 198, so the decade runs from 1980 to 1989.
                    var decadePrefix = year.Substring(0, year.Length - 1);
                    var minYear = int.Parse(decadePrefix + "0");
                    var maxYear = int.Parse(decadePrefix + "9");

                    // One year is added on each side to make twelve cells, 1979 to 1990 here. The
                    // day is capped to the month's length, so a viewed 29 February maps to the
                    // 28th in a year that is not a leap year.
                    dateRange.Min = new DateTime(minYear - 1, ViewDate.Month, Math.Min(ViewDate.Day, DateTime.DaysInMonth(minYear - 1, ViewDate.Month)));
                    dateRange.Max = new DateTime(maxYear + 1, ViewDate.Month, Math.Min(ViewDate.Day, DateTime.DaysInMonth(maxYear + 1, ViewDate.Month)));
                    break;
            }
            return dateRange;
        }

        /// <summary>
        /// 获取最小DateTime
        /// </summary>
        /// <param name="date1"></param>
        /// <param name="date2"></param>
        /// <returns></returns>
        private DateTime GetMinDate(DateTime date1, DateTime date2)
        {
            // Returns the earlier input truncated to midnight.
            return (date1.CompareTo(date2) > 0 ? date2 : date1).Date;
        }

        /// <summary>
        /// 获取最大DateTime
        /// </summary>
        /// <param name="date1"></param>
        /// <param name="date2"></param>
        /// <returns></returns>
        private DateTime GetMaxDate(DateTime date1, DateTime date2)
        {
            var dt = date1.CompareTo(date2) > 0 ? date1 : date2;
            // Returns the later input's last second. With day 5 at 14:00 and day 2 at 09:00, the
            // result is 23:59:59 on day 5.
            return dt.Date.AddDays(1).AddSeconds(-1);
        }

        /// <summary>
        /// 获取本周第一天
        /// </summary>
        /// <param name="datetime"></param>
        /// <param name="firstDayOfWeek"></param>
        /// <returns></returns>
        private DateTime GetWeekFirstDay(DateTime datetime, DayOfWeek firstDayOfWeek)
        {
            //星期天为[0]，星期六为[6]
            int weekNow = Convert.ToInt32(firstDayOfWeek);

            //当天
            int dayNow = Convert.ToInt32(datetime.DayOfWeek);

            // `DayOfWeek` numbers Sunday as 0. The count back is (dayNow - weekNow + 7) % 7, never
            // negative: with Monday (1) as the first day, a Wednesday (3) steps back 2 days and a
            // Sunday (0) 6 days; with Wednesday (3) first, a Tuesday (2) steps back 6 days.
            dayNow = (dayNow - weekNow + 7) % 7;

            //本周第一天
            int weekday = -1 * dayNow;
            // AddDays steps back by the computed count, and .Date drops the time so that day pages
            // start at midnight.
            return datetime.AddDays(weekday).Date;
        }
        #endregion
    }
}
