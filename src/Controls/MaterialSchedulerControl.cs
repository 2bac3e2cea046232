/*
 * Draws a scrollable day or week grid of half-hour rows between the working hours and lays
 * schedule items onto it, and handles selecting, inline editing, creating, drag-and-drop moving
 * and conflict checking of those items. Each paint asks the ResolveScheduleItems handler for the
 * visible range and sorts the answer into _cachedScheduleItems by day of month. DrawDays, DrawDay
 * and DrawScheduleItems then rebuild ScheduleItemViews, the map from each painted item to its
 * rectangle. Hit testing, editing, lookup by Id and the conflict checks all read that map, so they
 * see what the last paint drew. Mouse input goes to one of two draw tools, held in _activeTool and
 * switched on each mouse down.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Threading;
using System.ComponentModel;
using System.Collections;
using EMR.DragDropLib;

namespace EMR.Winform.Controls
{
    public class MaterialSchedulerControl : MaterialControl
    {
        /// <summary>
        /// Drawing of hour labels, day headers and items is passed to this renderer. Assigning one
        /// repaints the control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SchedulerRenderer Renderer
        {
            get
            {
                return _renderer;
            }
            set
            {
                _renderer = value;
                OnRendererChanged();
            }
        }

        /// <summary>
        /// Pixel height of one half-hour row. Changing it recomputes the scrollbar range. The
        /// scrollbar's SmallChange and LargeChange keep the values from construction.
        /// </summary>
        [DefaultValue(80)]
        public int HalfHourHeight
        {
            get { return _halfHourHeight; }
            set
            {
                _halfHourHeight = value;
                OnHalfHourHeightChanged();
            }
        }

        [DefaultValue(true)]
        public bool AllowScroll
        {
            get;
            set;
        } = true;

        /// <summary>
        /// Width of the hour label column at the left of the grid.
        /// </summary>
        private const int HourLabelWidth = 50;
        /// <summary>
        /// Height of the day header row above the grid. Items and hit tests start below it.
        /// </summary>
        private const int HeaderHeight = 30;
        /// <summary>
        /// Passed on to the renderer when each item is drawn.
        /// </summary>
        private const int ItemGripWidth = 5;
        /// <summary>
        /// Capacity of each half-hour slot's item array, and the cap on items drawn per slot.
        /// </summary>
        private const int MaxConflictCount = 20;

        /// <summary>
        /// Passed to the renderer so it can show or hide an item's times.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowItemTime { get; set; } = true;

        /// <summary>
        /// DayWidth
        /// </summary>
        public int DayWidth => (Width - HourLabelWidth - _scrollbar?.Width) / DaysToShow ?? (Width - HourLabelWidth) / DaysToShow;

        /// <summary>
        /// Whether can insert conflict schedule item
        /// </summary>
        [DefaultValue(false)]
        public bool AllowConflict { get; set; }


        /// <summary>
        /// Editing is in progress exactly while the inline text box is visible.
        /// </summary>
        [Browsable(false)]
        public bool CurrentlyEditing => _editbox.Visible;

        /// <summary>
        /// ViewType
        /// </summary>
        private CalenderViewType _viewType = CalenderViewType.WeekView;
        /// <summary>
        /// The setter resets StartDate and DaysToShow and clears the item selection even when the
        /// value is unchanged.
        /// </summary>
        [DefaultValue(CalenderViewType.WeekView)]
        public CalenderViewType ViewType
        {
            get { return _viewType; }
            set
            {
                _viewType = value;
                OnCalendarViewChanged(_viewType);
            }
        }

        /// <summary>
        /// First visible day. In week view it is always a Monday at midnight.
        /// </summary>
        [Browsable(false)]
        public DateTime StartDate { get; private set; }

        /// <summary>
        /// Last visible day, inclusive. A week starting on Monday 3 gives AddDays(6), Sunday 9.
        /// </summary>
        [Browsable(false)]
        public DateTime EndDate => StartDate.AddDays(DaysToShow - 1);

        /// <summary>
        /// 1 in day view and 7 in week view, as set by OnCalendarViewChanged.
        /// </summary>
        [Browsable(false)]
        public int DaysToShow { get; private set; } = 7;

        /// <summary>
        /// current date.
        /// </summary>
        private DateTime _date = DateTime.Now;
        /// <summary>
        /// The setter keeps only the date part.
        /// </summary>
        [Browsable(false)]
        public DateTime Date
        {
            get
            {
                return _date;
            }
            set
            {
                _date = value.Date;
                // Day view always resets the range. Week view returns early when the new date
                // falls in the week already shown, so moving to another day of that week keeps the
                // current selection.
                switch (_viewType)
                {
                    case CalenderViewType.DayView:
                        StartDate = _date;
                        OnVisibleDateRangeChanged();
                        break;
                    case CalenderViewType.WeekView:
                        var dateTime = GetWeekFirstDayMon(_date);
                        if (StartDate == dateTime)
                            return;
                        StartDate = dateTime;
                        OnVisibleDateRangeChanged();
                        break;
                }
            }
        }

        /// <summary>
        /// current work hour start
        /// </summary>
        private int _workingHourStart = 8;
        /// <summary>
        /// Hour of the first grid row. Every y coordinate and time conversion in this control is
        /// measured from it.
        /// </summary>
        [DefaultValue(8)]
        public int WorkingHourStart
        {
            get { return _workingHourStart; }
            set
            {
                _workingHourStart = value;
                UpdateWorkingHours();
            }
        }

        private int _workingMinuteStart = 30;
        [DefaultValue(30)]
        public int WorkingMinuteStart
        {
            get { return _workingMinuteStart; }
            set
            {
                _workingMinuteStart = value;
                UpdateWorkingHours();
            }
        }

        private int _workingHourEnd = 18;
        [DefaultValue(18)]
        public int WorkingHourEnd
        {
            get { return _workingHourEnd; }
            set
            {
                _workingHourEnd = value;
                UpdateWorkingHours();
            }
        }

        private int _workingMinuteEnd = 30;
        /// <summary>
        /// Any non-zero value adds one more hour row through Hours.
        /// </summary>
        [DefaultValue(30)]
        public int WorkingMinuteEnd
        {
            get { return _workingMinuteEnd; }
            set
            {
                _workingMinuteEnd = value;
                UpdateWorkingHours();
            }
        }

        /// <summary>
        /// Number of hour rows in the grid. With the defaults 8 and 18:30 this is 18 - 8 + 2 = 12
        /// rows, from 8:00 up to 20:00.
        /// </summary>
        private int Hours => _workingMinuteEnd > 0 ? _workingHourEnd - _workingHourStart + 2 : _workingHourEnd - _workingHourStart + 1;

        /// <summary>
        /// Tells whether a time range or an item is selected. DrawDay shades the range only in the
        /// DateRange state, and OnKeyPress starts a new item only then.
        /// </summary>
        [Browsable(false)]
        public SelectionType Selection { get; private set; }

        [Browsable(false)]
        public ScheduleItem SelectedScheduleItem { get; private set; }

        /// <summary>
        /// True for an item created by typing that has not yet been passed to the NewScheduleItem
        /// handler.
        /// </summary>
        [Browsable(false)]
        public bool SelectedItemIsNew { get; private set; }

        /// <summary>
        /// OnKeyPress copies this and SelectionEnd into a new item, and DrawDay shades the range
        /// between them.
        /// </summary>
        [Browsable(false)]
        public DateTime SelectionStart { get; set; }

        [Browsable(false)]
        public DateTime SelectionEnd { get; set; }

        /// <summary>
        /// Maps each item drawn by the last paint to its view and rectangle. DrawDays clears it and
        /// DrawScheduleItems refills it, so items outside the visible days, or not drawn, cannot be
        /// found by position or Id.
        /// </summary>
        internal Dictionary<ScheduleItem, ScheduleItemView> ScheduleItemViews = new Dictionary<ScheduleItem, ScheduleItemView>();

        /// <summary>
        /// Maps a day-of-month number to a ScheduleItemList of the items that start and end on that
        /// day number. Items whose start and end day numbers differ go under -1. The seven visible
        /// days always have distinct day numbers, so a key picks out one visible date.
        /// </summary>
        private readonly Hashtable _cachedScheduleItems = new Hashtable();

        #region Constructors

        /// <summary>
        /// The scrollbar is created before AdjustScrollbar reads it. Its range is recomputed in
        /// SetBoundsCore once the control gets its real height.
        /// </summary>
        public MaterialSchedulerControl()
        {
            SetStyle(ControlStyles.Selectable, true);
            //Scroll
            _scrollbar = new VScrollBar
            {
                SmallChange = _halfHourHeight,
                LargeChange = _halfHourHeight * 2,
                Dock = DockStyle.Right,
                Visible = AllowScroll
            };
            // Scrolling only repaints and moves the edit box. The draw code reads _scrollbar.Value
            // directly.
            _scrollbar.Scroll += Scrollbar_Scroll;
            AdjustScrollbar();
            _scrollbar.Value = 0;
            Controls.Add(_scrollbar);

            //Event Edit DrawTool
            _editbox = new TextBox
            {
                Multiline = true,
                Visible = false,
                BorderStyle = BorderStyle.None,
            };
            // Escape and Return end an inline edit.
            _editbox.KeyUp += Editbox_KeyUp;
            _editbox.Margin = Padding.Empty;
            Controls.Add(_editbox);

            //Event mouse DrawTool
            _itemMouseEventDrawTool = new ScheduleItemMouseEventDrawTool
            {
                MaterialSchedulerControl = this,
            };
            // When the item tool finishes a gesture, the selected item enters edit mode.
            _itemMouseEventDrawTool.Complete += ItemMouseEventToolComplete;

            _dayRangeMouseEventTool = new DayRangeMouseEventDrawTool
            {
                MaterialSchedulerControl = this
            };

            // The range tool receives mouse moves until the first mouse down picks a tool.
            _activeTool = _dayRangeMouseEventTool;
            UpdateWorkingHours();
            Renderer = new DefaultRenderer();
        }

        private readonly TextBox _editbox;
        private readonly VScrollBar _scrollbar;
        private readonly ScheduleItemMouseEventDrawTool _itemMouseEventDrawTool;
        private readonly DayRangeMouseEventDrawTool _dayRangeMouseEventTool;
        /// <summary>
        /// Tool that receives mouse move and mouse up. OnMouseDown replaces it.
        /// </summary>
        private IMouseEventDrawTool _activeTool;
        private SchedulerRenderer _renderer;
        private int _halfHourHeight = 80;
        #endregion

        private void OnRendererChanged()
        {
            Invalidate();
        }

        /// <summary>
        /// Day view starts at the current date. Week view starts at the Monday on or before it.
        /// </summary>
        private void OnCalendarViewChanged(CalenderViewType calenderViewType)
        {
            switch (calenderViewType)
            {
                case CalenderViewType.DayView:
                    StartDate = _date;
                    DaysToShow = 1;
                    break;
                case CalenderViewType.WeekView:
                    StartDate = GetWeekFirstDayMon(_date);
                    DaysToShow = 7;
                    break;
            }

            OnVisibleDateRangeChanged();
        }

        /// <summary>
        /// Changing the visible range cancels any edit, which also drops an unsaved new item. The
        /// item selection is then cleared and the state returns to range selection.
        /// </summary>
        private void OnVisibleDateRangeChanged()
        {
            if (CurrentlyEditing)
                FinishEditing(true);

            SelectedScheduleItem = null;
            SelectedItemIsNew = false;
            Selection = SelectionType.DateRange;
            Invalidate();
        }

        /// <summary>
        /// Working hours are read while painting, so this only repaints.
        /// </summary>
        private void UpdateWorkingHours()
        {
            Invalidate();
        }

        /// <summary>
        /// The total grid height depends on the row height, so the scrollbar range is recomputed
        /// before repainting.
        /// </summary>
        private void OnHalfHourHeightChanged()
        {
            AdjustScrollbar();
            Invalidate();
        }

        /// <summary>
        /// The edit box is a child control and is not part of the painted grid. Moving it by the
        /// scroll delta keeps it over its item. Scrolling from 0 to 80 moves it up 80 pixels.
        /// </summary>
        private void Scrollbar_Scroll(object sender, ScrollEventArgs e)
        {
            Invalidate();
            if (_editbox.Visible)
                _editbox.Top += e.OldValue - e.NewValue;
        }

        /// <summary>
        /// Escape cancels the edit, which discards a new item. Return commits the text as the
        /// item's subject.
        /// </summary>
        private void Editbox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                FinishEditing(true);
            }
            else if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                FinishEditing(false);
            }
        }

        /// <summary>
        /// The handler runs on a pool thread. EnterEditMode then hands StartEditing back to the UI
        /// thread.
        /// </summary>
        private void ItemMouseEventToolComplete(object sender, EventArgs e)
        {
            if (SelectedScheduleItem != null)
            {
                ThreadPool.QueueUserWorkItem(EnterEditMode);
            }
        }

        /// <summary>
        /// The scrollbar's Maximum depends on Height, so it is recomputed whenever the bounds
        /// change.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            base.SetBoundsCore(x, y, width, height, specified);
            AdjustScrollbar();
        }

        /// <summary>
        /// OnPaint clears the whole surface with BackColor itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            //No draw in order to double buffer each control.
        }

        /// <summary>
        /// Order matters here. A running edit is committed first, then a pending new item is handed
        /// to NewScheduleItem, and only then is the point hit-tested against the views from the
        /// last paint.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();

            if (CurrentlyEditing)
            {
                FinishEditing(false);
            }

            if (SelectedItemIsNew)
            {
                RaiseNewScheduleItem();
            }

            IMouseEventDrawTool newTool;

            var item = GetScheduleItemAt(e.X, e.Y);

            if (item == null)
            {
                if (SelectedScheduleItem != null)
                {
                    SelectedScheduleItem = null;
                    Invalidate();
                }
                newTool = _dayRangeMouseEventTool;
                Selection = SelectionType.DateRange;
            }
            else
            {
                newTool = _itemMouseEventDrawTool;
                SelectedScheduleItem = item;
                Selection = SelectionType.ScheduleItem;
                Invalidate();
            }
            // The previous tool always gets the mouse down. When the tool changes, the new tool is
            // reset and gets the same event as well. When the tool stays the same, it receives the
            // event only once.
            _activeTool?.MouseDown(e);
            if (_activeTool != newTool && newTool != null)
            {
                newTool.Reset();
                newTool.MouseDown(e);
            }
            _activeTool = newTool;

            base.OnMouseDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // A character typed over a selected time range starts a new item there, edited with
            // that character; the next press hands it to NewScheduleItem, Escape drops it.
            if (Selection == SelectionType.DateRange && !CurrentlyEditing && !char.IsControl(e.KeyChar))
            {
                SelectedScheduleItem = new ScheduleItem
                {
                    StartTime = SelectionStart,
                    EndTime = SelectionEnd,
                    Subject = e.KeyChar.ToString()
                };
                SelectedItemIsNew = true;
                Selection = SelectionType.ScheduleItem;
                // Painting puts the new item into ScheduleItemViews, where StartEditing finds it.
                Refresh();
                StartEditing();
                e.Handled = true;
            }
            base.OnKeyPress(e);
        }

        /// <summary>
        /// Moves go to whichever tool the last mouse down chose.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            _activeTool?.MouseMove(e);

            base.OnMouseMove(e);
        }

        /// <summary>
        /// True while a drag is over the control. DrawDay then fills the half-hour cell under the
        /// cursor, and items under it are drawn with the drag-over flag.
        /// </summary>
        private bool _isDragOver = false;
        /// <summary>
        /// Entering a drag clears any selection. Only Serializable data gets the Copy effect and is
        /// passed on to DropTargetHelper.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            if (!AllowDrop)
                return;
            _isDragOver = true;
            ClearSelection();
            var isSupported = drgevent.Data.GetDataPresentEx(DataFormats.Serializable);
            if (isSupported)
            {
                drgevent.Effect = DragDropEffects.Copy; //传递对象，在移动源会删除， 在复制源不变。 需要返回丢弃效果
                DropTargetHelper.DragEnter(this, drgevent.Data, new Point(drgevent.X, drgevent.Y), drgevent.Effect);
            }
            base.OnDragEnter(drgevent);
        }
        SchedulerTheme _theme;
        /// <summary>
        /// Built from the Theme colours on first access and cached in _theme. Nothing here rebuilds
        /// it.
        /// </summary>
        private SchedulerTheme SchedulerTheme
        {
            get
            {
                return _theme ?? (_theme = new SchedulerTheme
                {
                    HeaderColor = Theme.BaseLine.TableHeader,
                    HourSperatorColor = Theme.ThemeColor.Primary,
                    LineColor = Theme.BaseLine.Seperator,
                    SelectionBackColor = Theme.BaseLine.Hover,
                    HighLightHeaderColor = Theme.ThemeColor.Primary
                });
            }

        }

        /// <summary>
        /// Repaints on every drag-over so the hover cell follows the cursor. Data that is a
        /// ScheduleItem gets Move when an item with the same Id is on screen and Copy otherwise,
        /// along with a matching localized drop description.
        /// </summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            if (!AllowDrop)
                return;
            Invalidate();
            var isSupported = e.Data.GetDataPresentEx(DataFormats.Serializable);
            if (isSupported)
            {
                if (e.Data.GetDataEx(DataFormats.Serializable) is ScheduleItem data)
                {
                    var found = FindVisiableItemById(data.Id) != null;
                    e.Effect = found ? DragDropEffects.Move : DragDropEffects.Copy;
                    var text = LocalizationManager.GetText(found ? "移动到这里" : "在这里创建");
                    var type = found ? DropImageType.Move : DropImageType.Copy;
                    e.Data.SetDropDescription(type, text, "");
                    DropTargetHelper.DragOver(new Point(e.X, e.Y), e.Effect);
                }
                else//Skip other type data drag
                {
                    // Serializable data that is not a ScheduleItem ends the drag state here.
                    DragDropRelease(e);
                }
            }
            base.OnDragOver(e);
        }

        protected override void OnDragLeave(EventArgs e)
        {
            if (!AllowDrop)
                return;
            DropTargetHelper.DragLeave(this);
            _isDragOver = false;
            Invalidate();
            base.OnDragLeave(e);
        }

        /// <summary>
        /// Only a dropped ScheduleItem whose Id matches a painted item is moved. The drop point
        /// comes in screen coordinates and is converted to client coordinates. The duration is
        /// kept, so 9:00–10:30 dropped at 14:00 becomes 14:00–15:30.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs e)
        {
            var isSupported = e.Data.GetDataPresentEx(DataFormats.Serializable);
            if (isSupported)
            {
                if (e.Data.GetDataEx(DataFormats.Serializable) is ScheduleItem data)
                {
                    var schedule = FindVisiableItemById(data.Id);
                    if (schedule != null)
                    {
                        DragDropRelease(e);
                        var p = PointToClient(new Point(e.X, e.Y));
                        DateTime dateTime = GetTimeAt(p.X, p.Y);
                        var span = data.EndTime - data.StartTime;

                        //Do moving schedule item not add 
                        data.StartTime = dateTime;
                        data.EndTime = dateTime + span;
                        SchedulerEventArgs args = new SchedulerEventArgs(data);
                        RaiseScheduleItemMoved(args);
                        if (args.Cancel)
                            return;
                        schedule.StartTime = dateTime;
                        schedule.EndTime = dateTime + span;
                        Selection = SelectionType.ScheduleItem;
                        SelectedScheduleItem = schedule;
                        Invalidate();
                        return;
                    }
                }
            }
            // Every drop that is not a move ends here and clears the drag state.
            DragDropRelease(e);
            Invalidate();
            base.OnDragDrop(e);
        }

        private void DragDropRelease(DragEventArgs e)
        {
            _isDragOver = false;
            DropTargetHelper.Drop(e.Data, new Point(e.X, e.Y), e.Effect);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _activeTool?.MouseUp(e);
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Delta is positive when the wheel turns away from the user, so the value falls and the
        /// view scrolls up. The highest Value a scrollbar can reach by user input is Maximum + 1 -
        /// LargeChange. With Maximum 1350 and LargeChange 160, that is 1191.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            var value = _scrollbar.Value - e.Delta;
            if (value <= _scrollbar.Minimum)
                _scrollbar.Value = _scrollbar.Minimum;
            else if (value >= _scrollbar.Maximum + 1 - _scrollbar.LargeChange)
                _scrollbar.Value = _scrollbar.Maximum + 1 - _scrollbar.LargeChange;
            else
                _scrollbar.Value = value;

            Invalidate();
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Sets the calendar's DataSource. This is fed an enumerable list of CalendarItem objects
        /// suitable for display in the current view.
        /// </summary>
        protected virtual void OnResolveSchedulerItems(ResolveScheduleItemsEventArgs args)
        {
            // Called on every paint, so the cache always holds the answer for the range being
            // drawn.
            _cachedScheduleItems.Clear();
            // With no handler there are no items.
            var items = ResolveScheduleItems?.Invoke(this, args) ?? new List<ScheduleItem>();

            // A pending new item is added so it is drawn and gets a view for StartEditing. Its
            // start must lie strictly inside the range. One starting exactly at StartDate midnight
            // is left out.
            if (SelectedItemIsNew && SelectedScheduleItem != null)
            {
                if (SelectedScheduleItem.StartTime > args.StartDate && SelectedScheduleItem.StartTime < args.EndDate)
                {
                    items.Add(SelectedScheduleItem);
                }
            }

            foreach (var item in items)
            {
                int key;
                // Only the day numbers are compared, not the full dates.
                if (item.StartTime.Day == item.EndTime.Day)
                {
                    key = item.StartTime.Day;
                }
                else
                {
                    key = -1; 
                }

                var list = (ScheduleItemList) _cachedScheduleItems[key];
                if (list == null)
                {
                    list = new ScheduleItemList();
                    _cachedScheduleItems[key] = list;
                }
                list.Add(item);
            }
        }

        /// <summary>
        /// Raised through RaiseSelectionChanged, which other types in this assembly can call.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Occurs when the Calendar needs to get the calendar items for the visible time range.
        /// </summary>
        public event ResolveScheduleItemsEventHandler ResolveScheduleItems;

        /// <summary>
        /// Occurs when the user has requested that a new item be created.
        /// </summary>
        public event NewScheduleItemEventHandler NewScheduleItem;

        /// <summary>
        /// Occurs when an item is moving.
        /// </summary>
        public event EventHandler<SchedulerEventArgs> ScheduleItemMoving;

        /// <summary>
        /// Occurs when an item is moved.
        /// </summary>
        public event EventHandler<SchedulerEventArgs> ScheduleItemMoved;

        /// <summary>
        /// Turns a client point into a time on the grid. With Width 750 and a scrollbar 17 wide,
        /// dayWidth is (750 - 67) / 7 = 97. The point x = 300, y = 230 at scroll 0 gives day 250 /
        /// 97 = 2 and slot (230 - 30) / 80 = 2. That is the third day at WorkingHourStart plus 60
        /// minutes.
        /// </summary>
        public DateTime GetTimeAt(int x, int y)
        {
            var dayWidth = (Width - (_scrollbar.Width + HourLabelWidth)) / DaysToShow;

            var halfHourNo = (y - HeaderHeight + _scrollbar.Value) / _halfHourHeight;
            x -= HourLabelWidth;
            var time = StartDate;
            time = time.Date;
            time = time.AddDays(x / dayWidth);
            time = time.AddHours(_workingHourStart);
            // Slot 0, points in the header (0 or negative after integer division) and slots of 48
            // or more all give WorkingHourStart on the hour.
            if (halfHourNo > 0 && halfHourNo < 48)
            {
                time = time.AddMinutes(halfHourNo * 30);
            }
            return time;
        }

        /// <summary>
        /// Points in the header never hit an item. Otherwise the result is the first view in
        /// dictionary enumeration order whose rectangle contains the point.
        /// </summary>
        public ScheduleItem GetScheduleItemAt(int x, int y)
        {
            if (y < HeaderHeight)
            {
                return null;
            }

            return ScheduleItemViews
                .Values
                .Where(view => view.Rectangle.Contains(x, y))
                .Select(view => view.ScheduleItem)
                .FirstOrDefault();
        }
        
        /// <summary>
        /// Detect conflict schedule item by date and time 
        /// </summary>
        /// <param name="startTime">The schedule item start time</param>
        /// <param name="endTime">The schedule item end time</param>
        /// <param name="id">The schedule item id</param>
        /// <returns>true or false</returns>
        public bool IsConflict(DateTime startTime, DateTime endTime, string id)
        {
            // Only items painted in the last paint are checked, only those on startTime's date,
            // and never the item with the given id. For the range 9:00–10:00, an item 8:00–9:00
            // matches no case and does not conflict. An item 9:30–11:00 starts inside the range
            // and does.
            foreach (KeyValuePair<ScheduleItem, ScheduleItemView> kvp in ScheduleItemViews)
            {
                ScheduleItem item = kvp.Value.ScheduleItem;
                if (item.StartTime.Date != startTime.Date || item.Id == id)
                    continue;

                // An item that only touches the range at an end does not conflict. An item covering
                // the range, sharing one or both of its bounds, does.
                if (item.StartTime > startTime && item.StartTime < endTime)
                    return true;
                if (item.EndTime > startTime && item.EndTime < endTime)
                    return true;
                if (item.StartTime <= startTime && item.EndTime >= endTime)
                    return true;
                if (item.StartTime == startTime && item.EndTime == endTime)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Get conflict scheduleitems
        /// </summary>
        /// <param name="startTime">The schedule item start time</param>
        /// <param name="endTime">The schedule item end time</param>
        /// <param name="id">The schedule item id</param>
        /// <returns>The conflict items</returns>
        public List<ScheduleItem> GetConflictItems(DateTime startTime, DateTime endTime, string id)
        {
            // Uses the same painted items, the same date and id filter and the same overlap tests
            // as IsConflict.
            var list = new List<ScheduleItem>();
            foreach (var kvp in ScheduleItemViews)
            {
                var item = kvp.Value.ScheduleItem;
                if (item.StartTime.Date != startTime.Date || item.Id == id)
                    continue;

                // As in IsConflict, the last case uses <= and >=, so an item covering the whole
                // range with equal bounds is counted. The else-if chain adds each item at most
                // once.
                if (item.StartTime > startTime && item.StartTime < endTime)
                    list.Add(item);
                else if (item.EndTime > startTime && item.EndTime < endTime)
                    list.Add(item);
                else if (item.StartTime <= startTime && item.EndTime >= endTime)
                    list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Validate conflict count exceeds maxConflictLength
        /// </summary>
        /// <param name="item">The current schedule item</param>
        /// <param name="maxConflictLength">Max conflict schedule items count </param>
        public bool VailidateConflict(ScheduleItem item, int maxConflictLength,out string date, bool isnew = false)
        {
            // Returns true when no half-hour slot of the item's day would hold more than
            // maxConflictLength items. Otherwise it returns false and date names the first slot
            // that would. The trial layout is built from the day's cached items, found by the
            // start's day number.
            date = string.Empty;
            var key = item.StartTime.Day;
            var list = _cachedScheduleItems[key] as ScheduleItemList;
            // A day with no cached items cannot be overloaded.
            if (list == null || list.Count == 0)
                return true;

            ScheduleItemList newlist = new ScheduleItemList();
            foreach (ScheduleItem cachedItem in list)
            {
                ScheduleItem copy = cachedItem.Clone() as ScheduleItem;
                newlist.Add(copy);
            }
            //Relayout：newlist add item or change list item
            if (isnew)
                newlist.Add(item);
            else
            {
                bool exists = newlist.Exists(p => p.Id == item.Id);
                if (exists)
                {
                    ScheduleItem scheduleItem = newlist.Find(p => p.Id == item.Id);
                    scheduleItem.StartTime = item.StartTime;
                    scheduleItem.EndTime = item.EndTime;
                }
                else
                    newlist.Add(item);
            }

            // If the whole day has no more items than allowed, no slot can have more, so the
            // layout is skipped.
            if (newlist.Count <= maxConflictLength)
                return true;

            var layout = GetMaxParalelAppointments(newlist);

            int index = 0;
            foreach (var halfHourLayout in layout)
            {
                if (halfHourLayout != null && halfHourLayout.ScheduleItems != null && halfHourLayout.ScheduleItems.Length != 0)
                {
                    int itemCount = 0;
                    foreach (ScheduleItem scheduleItem in halfHourLayout.ScheduleItems)
                    {
                        if (scheduleItem != null)
                            itemCount++;
                    }
                    if (itemCount > maxConflictLength)
                    {
                        // The slot index is turned into a time. Odd and even indexes both give
                        // hour index / 2 in integer division, and odd ones add "30". Slot 19 gives
                        // 9:30, preceded by the day number and a fixed suffix.
                        date = $"{key}日{(index % 2 > 0 ? (index - 1) / 2 : index / 2)}:{(index % 2 > 0 ? "30" : "00")}";
                        return false;
                    }
                }
                index++;
            }
            return true;
        }

        /// <summary>
        /// Requires a selected item. Locked items are not edited, and neither are items without a
        /// view from the last paint.
        /// </summary>
        public void StartEditing()
        {
            if (!SelectedScheduleItem.Locked)
                if (ScheduleItemViews.ContainsKey(SelectedScheduleItem))
                {
                    // The box sits just inside the item. A 100×60 rectangle at (50,30) shrinks to
                    // 96×58 at (52,31), then moves right to x 53.
                    var rect = ScheduleItemViews[SelectedScheduleItem].Rectangle;
                    rect.Inflate(-2, -1);
                    rect.X += 1;
                    _editbox.Bounds = new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
                    _editbox.Text = SelectedScheduleItem.Subject;
                    _editbox.Visible = true;
                    _editbox.SelectionStart = _editbox.Text.Length;
                    _editbox.SelectionLength = 0;
                    _editbox.Focus();
                }
        }

        /// <summary>
        /// Committing copies the text into the subject. A new item stays pending until the next
        /// mouse down hands it to NewScheduleItem. Cancelling discards only a new item, and an
        /// existing item keeps its subject. Focus returns to the control so later key presses reach
        /// OnKeyPress.
        /// </summary>
        public void FinishEditing(bool cancel)
        {
            _editbox.Visible = false;
            if (!cancel)
            {
                if (SelectedScheduleItem != null)
                    SelectedScheduleItem.Subject = _editbox.Text;
            }
            else
            {
                if (SelectedItemIsNew)
                {
                    SelectedScheduleItem = null;
                    SelectedItemIsNew = false;
                }
            }
            Invalidate();
            Focus();
        }

        /// <summary>
        /// True only inside the time grid, excluding the header, the hour label column and the
        /// scrollbar.
        /// </summary>
        public bool IsAtTimeRect(int x, int y)
        {
            Rectangle r = new Rectangle(HourLabelWidth, HeaderHeight, Width - _scrollbar.Width - HourLabelWidth,
                                        Height - HeaderHeight);
            return r.Contains(x, y);
        }

        /// <summary>
        /// Looks only among painted items. An unknown Id changes nothing.
        /// </summary>
        public void SelectItem(string id)
        {
            var scheduleItem = FindVisiableItemById(id);
            if (scheduleItem == null)
                return;
            SelectedScheduleItem = scheduleItem;
            Selection = SelectionType.ScheduleItem;
            EnsureItemVisable(scheduleItem);
        }

        /// <summary>
        /// Scrolls so the item's start hour is at the top, ignoring minutes. With start 8 and row
        /// height 80, an item at 10:45 gives (10 - 8) * 80 * 2 = 320, which is then kept within
        /// Minimum and Maximum.
        /// </summary>
        private void EnsureItemVisable(ScheduleItem item)
        {
            if (!ScheduleItemViews.ContainsKey(item))
                return;
            var y = (item.StartTime.Hour - WorkingHourStart) * HalfHourHeight * 2;
            if (y > _scrollbar.Maximum)
                y = _scrollbar.Maximum;
            if (y < _scrollbar.Minimum)
                y = _scrollbar.Minimum;
            _scrollbar.Value = y;
            Invalidate();
        }

        /// <summary>
        /// With Selection None, DrawDay shades no range and a typed key does not start a new item.
        /// </summary>
        public void ClearSelection()
        {
            SelectedScheduleItem = null;
            Selection = SelectionType.None;
            Invalidate();
        }

        /// <summary>
        /// With no subscriber the move is cancelled, so moving needs a ScheduleItemMoving handler.
        /// </summary>
        internal void RaiseScheduleItemMoving(SchedulerEventArgs e)
        {
            if (ScheduleItemMoving == null)
            {
                e.Cancel = true;
                return;
            }
            ScheduleItemMoving(this, e);
        }

        /// <summary>
        /// Same rule as RaiseScheduleItemMoving. OnDragDrop checks Cancel after this call.
        /// </summary>
        internal void RaiseScheduleItemMoved(SchedulerEventArgs e)
        {
            if (ScheduleItemMoved == null)
            {
                e.Cancel = true;
                return;
            }
            ScheduleItemMoved(this, e);
        }

        internal void RaiseSelectionChanged(EventArgs e)
        {
            SelectionChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Requires a selected item. After the handler runs, the pending item is dropped. From then
        /// on it appears only if ResolveScheduleItems returns it.
        /// </summary>
        internal void RaiseNewScheduleItem()
        {
            NewScheduleItemEventArgs e = new NewScheduleItemEventArgs(SelectedScheduleItem.Subject,
                                                                      SelectedScheduleItem.StartTime,
                                                                      SelectedScheduleItem.EndTime);
            NewScheduleItem?.Invoke(this, e);

            SelectedScheduleItem = null;
            SelectedItemIsNew = false;
            Invalidate();
        }

        /// <summary>
        /// Returns the painted item itself, not the object that was searched with.
        /// </summary>
        private ScheduleItem FindVisiableItemById(string id)
        {
            return ScheduleItemViews.Where(scheduleItemView => scheduleItemView.Key.Id == id).Select(scheduleItemView => scheduleItemView.Key).FirstOrDefault();
        }

        /// <summary>
        /// Maximum is the full grid height plus the header, minus the control's height. With 12
        /// hours, rows 80 high and Height 600, it is 1920 + 30 - 600 = 1350. When it is 0 or less,
        /// every row fits and the scrollbar is hidden.
        /// </summary>
        private void AdjustScrollbar()
        {
            _scrollbar.Maximum = 2 * Hours * _halfHourHeight + HeaderHeight - Height;
            _scrollbar.Minimum = 0;
            _scrollbar.Visible = _scrollbar.Maximum > 0;
        }

        private void EnterEditMode(object state)
        {
            // Queued on the thread pool, so the edit box is opened on the UI thread.
            this.InvokeOnUiThreadIfRequired(StartEditing);
        }

        /// <summary>
        /// DayOfWeek runs from Sunday = 0 to Saturday = 6. This shifts it so Monday is 0 and Sunday
        /// is 6. A Wednesday (3) goes back 2 days, and a Sunday goes back 6 days to the Monday
        /// before it. The time part is dropped.
        /// </summary>
        private DateTime GetWeekFirstDayMon(DateTime datetime)
        {
            int weeknow = Convert.ToInt32(datetime.DayOfWeek);
            weeknow = weeknow == 0 ? 6 : weeknow - 1;
            int daydiff = (-1) * weeknow;
            return datetime.AddDays(daydiff).Date;
        }

        /// <summary>
        /// Items are resolved before anything is drawn, because DrawScheduleItems reads the cache.
        /// The days are drawn before the header and hour labels, so those two cover anything
        /// scrolled above the grid. The range passed ends at midnight after the last visible day.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(BackColor);
            ResolveScheduleItemsEventArgs args = new ResolveScheduleItemsEventArgs(StartDate, StartDate.AddDays(DaysToShow));
            OnResolveSchedulerItems(args);

            // The scrollbar's width is always taken off the drawing area, as it is in GetTimeAt
            // and IsAtTimeRect.
            Rectangle boundsRect = new Rectangle(0, 0, Width - _scrollbar.Width, Height);

            Rectangle mainRect = boundsRect;
            mainRect.X += HourLabelWidth;
            mainRect.Y += HeaderHeight;
            mainRect.Width -= HourLabelWidth;
            mainRect.Height -= HeaderHeight;

            DrawDays(e, mainRect);

            Rectangle headerRect = boundsRect;
            headerRect.Height = HeaderHeight;
            DrawDayHeaders(e, headerRect);

            Rectangle hourLabelRect = boundsRect;
            hourLabelRect.Y += HeaderHeight;
            hourLabelRect.Width = HourLabelWidth;
            hourLabelRect.Height = Height - HeaderHeight;
            DrawHourLabels(e, hourLabelRect);
        }

        /// <summary>
        /// Clipped to the label column. Row i starts i * 2 * HalfHourHeight below the header, minus
        /// the scroll offset, and is labelled with hour i + WorkingHourStart.
        /// </summary>
        private void DrawHourLabels(PaintEventArgs e, Rectangle rect)
        {
            if (!e.ClipRectangle.IntersectsWith(rect))
                return;
            e.Graphics.SetClip(rect);
            using (
                var linearGradientBrush = new LinearGradientBrush(e.ClipRectangle, Theme.BaseLine.Surface, Theme.BaseLine.Background,
                                                                  LinearGradientMode.Horizontal))
            {
                e.Graphics.FillRectangle(linearGradientBrush, ClientRectangle);
            }

            using (var linePen = new Pen(SchedulerTheme.LineColor))
            {
                // rect.Left is 0 here, so rect.Width is also the right edge.
                e.Graphics.DrawLine(linePen, rect.Left, rect.Y, rect.Width, rect.Y);
            }

            using (var hourPen = new Pen(SchedulerTheme.HourSperatorColor))
            {
                for (var i = 0; i < Hours; i++)
                {
                    var r = rect;
                    r.Y = rect.Y + i * 2 * _halfHourHeight - _scrollbar.Value;
                    r.Width = rect.Width;
                    // Rows whose top has scrolled to y 15 or above are not drawn.
                    if (r.Y > 15)
                    {
                        e.Graphics.DrawLine(hourPen, r.Left, r.Y, r.Width, r.Y);
                        _renderer.DrawHourLabel(e.Graphics, r, i + _workingHourStart);
                    }
                }
            }
            e.Graphics.ResetClip();
        }

        /// <summary>
        /// Day columns here use integer widths. Today's header is filled with the highlight colour
        /// before the renderer draws over it.
        /// </summary>
        private void DrawDayHeaders(PaintEventArgs e, Rectangle rect)
        {
            if (!e.ClipRectangle.IntersectsWith(rect))
                return;
            e.Graphics.SetClip(rect);

            using (
                var linearGradientBrush = new LinearGradientBrush(e.ClipRectangle, Theme.BaseLine.Surface, Theme.BaseLine.Background,
                                                                  LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(linearGradientBrush, ClientRectangle);
            }

            rect.X += HourLabelWidth;
            rect.Width -= HourLabelWidth;

            var dayWidth = rect.Width / DaysToShow;
            var dayRect = new Rectangle(rect.Left, rect.Top, dayWidth, rect.Height);

            var time = StartDate;
            for (var i = 0; i < DaysToShow; i++)
            {
                if (time.Date == DateTime.Now.Date)
                {
                    using (var brush = new SolidBrush(SchedulerTheme.HighLightHeaderColor))
                    {
                        e.Graphics.FillRectangle(brush, dayRect);
                    }
                }
                _renderer.DrawDayHeader(e.Graphics, dayRect, time);
                dayRect.X += dayWidth;
                time = time.AddDays(1);
            }

            e.Graphics.ResetClip();
        }

        /// <summary>
        /// Day widths are floats, so seven columns fill the area exactly. The views are cleared
        /// here and refilled by each DrawDay. The mouse position is read once for drag hover.
        /// </summary>
        private void DrawDays(PaintEventArgs e, Rectangle rect)
        {
            if (!e.ClipRectangle.IntersectsWith(rect))
                return;

            float width = rect.Width / (1f * DaysToShow);
            var time = StartDate;
            var r = new RectangleF(rect.X, rect.Y, width, rect.Height);
            ScheduleItemViews.Clear();
            var mousePos = PointToClient(Control.MousePosition);
            for (int i = 0; i < DaysToShow; i++)
            {
                DrawDay(e, r, time, mousePos);
                r.X += width;
                time = time.AddDays(1);
            }
        }
        
        /// <summary>
        /// Draws a day in order: its border, the selection shade, the half-hour lines, and then the
        /// items on top.
        /// </summary>
        private void DrawDay(PaintEventArgs e, RectangleF rect, DateTime time, Point mousePos)
        {
            using (var pen = new Pen(SchedulerTheme.LineColor))
            {
                e.Graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
            }

            // The selection shading goes on the day whose date equals SelectionStart's.
            if (Selection == SelectionType.DateRange && time.Date == SelectionStart.Date)
            {
                var selectionBackRect = GetHourRangeRectangle(SelectionStart, SelectionEnd, rect);
                using (var brush = new SolidBrush(SchedulerTheme.SelectionBackColor))
                {
                    e.Graphics.FillRectangle(brush, selectionBackRect);
                }
            }

            e.Graphics.SetClip(rect);
            // Even steps are hour lines in the separator colour, and odd steps are half-hour
            // lines. Lines above the control are skipped, and the loop stops once past the bottom.
            for (var step = 0; step < Hours * 2; step++)
            {
                float y = rect.Top + step * _halfHourHeight - _scrollbar.Value;
                if (y < 0)
                    continue;

                using (var pen = new Pen(step % 2 == 0 ? SchedulerTheme.HourSperatorColor : SchedulerTheme.LineColor))
                {
                    e.Graphics.DrawLine(pen, rect.Left, y, rect.Right, y);
                    if (_isDragOver)
                    {
                        var minuteRect = new RectangleF(rect.X, y, rect.Width, _halfHourHeight);
                        bool isSelected = minuteRect.Contains(mousePos);
                        if (isSelected)
                            using (var brush = new SolidBrush(SchedulerTheme.SelectionBackColor))
                                e.Graphics.FillRectangle(brush, minuteRect);
                    }
                }
                if (y > rect.Bottom)
                    break;
            }
            e.Graphics.ResetClip();
            DrawScheduleItems(e, rect, time);
        }

        /// <summary>
        /// The day's items are found by day number. Each item is drawn once, at the first slot
        /// where it appears, and its width is the day width divided by its ConflictCount.
        /// </summary>
        private void DrawScheduleItems(PaintEventArgs e, RectangleF rect, DateTime time)
        {
            var list = (ScheduleItemList) _cachedScheduleItems[time.Day];
            Point mousePos = PointToClient(Control.MousePosition);
            if (list != null)
            {
                var layout = GetMaxParalelAppointments(list);
                var paintedAppointment = new List<ScheduleItem>();

                for (var col = 0; col < 48; col++)
                {
                    var halfHourLayout = layout[col];

                    if (halfHourLayout != null && halfHourLayout.Count > 0)
                    {
                        // Count keeps rising past the stored MaxConflictCount items.
                        for (var ap = 0; ap < Math.Min(halfHourLayout.Count, MaxConflictCount); ap++)
                        {
                            var item = halfHourLayout.ScheduleItems[ap];
                            if (paintedAppointment.IndexOf(item) < 0)
                            {
                                // got a appointment to paint

                                var r = rect;
                                var width = rect.Width;
                                var appWidth = width / item.ConflictCount;

                                //calculate X position
                                float x = 0f;
                                foreach (var scheduleItem in halfHourLayout.ScheduleItems)
                                {
                                    if (scheduleItem == null)
                                        continue;
                                    if (ScheduleItemViews.ContainsKey(scheduleItem))
                                    {
                                        var view = ScheduleItemViews[scheduleItem];
                                        if (x < view.Rectangle.X)
                                            x = view.Rectangle.X;
                                    }
                                }
                                if (x + appWidth * 2 - 0.0001 > rect.X + rect.Width)
                                    x = 0;
                                r.Width = appWidth;
                                if (x > 0)
                                    r.X = x + appWidth;

                                r = GetHourRangeRectangle(item.StartTime, item.EndTime, r);

                                var itemView = new ScheduleItemView();
                                itemView.Rectangle = r;
                                itemView.ScheduleItem = item;

                                // The view is stored before the next item is placed, because
                                // placement reads the rectangles of items already placed.
                                ScheduleItemViews[item] = itemView;
                                e.Graphics.SetClip(rect);
                                var isDragOver = _isDragOver && r.Contains(mousePos);
                                _renderer.DrawScheduleItem(e.Graphics, r, item, item == SelectedScheduleItem, ItemGripWidth, ShowItemTime, isDragOver);
                                e.Graphics.ResetClip();
                                paintedAppointment.Add(item);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps X and width, and sets top and height from the times. With start 8 and row height
        /// 80, 9:45 gives 160 + 45 * 80 / 30 = 280, drawn at 280 - scroll + 30. 11:10 gives 480 +
        /// 26 = 506, so the height is 226.
        /// </summary>
        private RectangleF GetHourRangeRectangle(DateTime start, DateTime end, RectangleF baseRectangle)
        {
            var r = baseRectangle;

            var startY = (start.Hour - _workingHourStart) * _halfHourHeight * 2 + start.Minute * _halfHourHeight / 30;
            var endY = (end.Hour - _workingHourStart) * _halfHourHeight * 2 + end.Minute * _halfHourHeight / 30;

            r.Y = startY - _scrollbar.Value + HeaderHeight;
            r.Height = endY - startY;

            return r;
        }

        /// <summary>
        /// Count counts every item in the slot. The array keeps only the first MaxConflictCount of
        /// them.
        /// </summary>
        internal class HalfHourLayout
        {
            public int Count;
            public ScheduleItem[] ScheduleItems;
        }

        internal class ScheduleItemList : List<ScheduleItem>
        {
        }

        /// <summary>
        /// Lays a day's items onto 48 half-hour slots, slot = Hour * 2 + Minute / 30. An item fills
        /// slots from its start slot up to but not including its end slot, so 9:45–11:10 fills 19,
        /// 20 and 21. An item ending exactly on the half hour does not take that slot. An item
        /// whose end slot is not after its start slot takes its start slot alone.
        /// </summary>
        HalfHourLayout[] GetMaxParalelAppointments(List<ScheduleItem> appointments)
        {
            // Slot 0 is midnight, whatever the working hours are.
            var layout = new HalfHourLayout[48];
            foreach (var calendarItem in appointments)
            {
                // ConflictCount is stored on the items themselves, so it is reset before each
                // layout.
                calendarItem.ConflictCount = 1;
            }

            foreach (var appointment in appointments)
            {
                var start = appointment.StartTime.Hour * 2 + appointment.StartTime.Minute / 30;
                var end = Math.Max(appointment.EndTime.Hour * 2 + appointment.EndTime.Minute / 30, start + 1);
                for (int i = start; i < end; i++)
                {
                    var halfHourLayout = layout[i];

                    if (halfHourLayout == null)
                    {
                        halfHourLayout = new HalfHourLayout();
                        halfHourLayout.ScheduleItems = new ScheduleItem[MaxConflictCount];
                        layout[i] = halfHourLayout;
                    }

                    // Items past the array capacity are counted but not stored.
                    if (halfHourLayout.Count < MaxConflictCount)
                    {
                        halfHourLayout.ScheduleItems[halfHourLayout.Count] = appointment;
                    }
                    halfHourLayout.Count++;

                    // Each stored item's ConflictCount rises to the slot's count. It ends as the
                    // largest final count among the slots holding it. A at 9:00–10:00 and B at
                    // 9:30–10:30 share slot 19, so both get 2.
                    foreach (var newappointment in halfHourLayout.ScheduleItems)
                    {
                        if (newappointment == null)
                            continue;
                        if (newappointment.ConflictCount < halfHourLayout.Count)
                            newappointment.ConflictCount = halfHourLayout.Count;
                    }
                }
            }

            return layout;
        }

    }
}
