/*
 * Draws and drives the mouse input for a multi-day scheduler control. SchedulerRenderer paints
 * hour labels, day headers and schedule item cards using theme colors picked from each item's
 * importance grade and state. Two mouse tools share one call order: MouseDown, then MouseMove,
 * then MouseUp. DayRangeMouseEventDrawTool builds a time-range selection, and
 * ScheduleItemMouseEventDrawTool resizes the selected item or starts a drag of it. Both write
 * their results back to the MaterialSchedulerControl they are given, repaint it, and raise its
 * selection events. The remaining small types carry event data and pair each item with its
 * on-screen rectangle.
 */
using EMR.Winform.Controls;
using EMR.Winform.Theme;
using EMR.Winform.Font;
using EMR.DragDropLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace EMR.Winform.Controls
{
  /// <summary>
  /// Base renderer that holds all the drawing logic; subclasses may override any Draw method.
  /// </summary>
  public abstract class SchedulerRenderer
  {

    /// <summary>
    /// Fonts and header colors are read once, when the renderer is built, so later theme changes do
    /// not reach them; GetItemStyle reads the theme again on every call.
    /// </summary>
    private readonly System.Drawing.Font _textFont = FontProvider.MsYahei08;
    private readonly System.Drawing.Font _headerFont = FontProvider.MsYahei10;
    private readonly System.Drawing.Font _hourFont = FontProvider.MsYahei12;
    private readonly Color _headerFontColor = ThemeManager.Instance.Theme.TextColor.PrimaryText;
    private readonly Color _hightlighHeaderFontColor = ThemeManager.Instance.Theme.TextColor.TitleReverse;

    public virtual void DrawHourLabel(Graphics g, Rectangle rect, int hour)
    {
      using (SolidBrush brush = new SolidBrush(_headerFontColor))
      {
        // The "##00" format pads to two digits, so hour 8 draws as "08:00" and hour 14 as "14:00".
        g.DrawString(hour.ToString("##00") + ":00", _hourFont, brush, rect);
      }
    }

    public virtual void DrawDayHeader(Graphics g, Rectangle rect, DateTime date)
    {
      // The day name and the date are drawn into the same rectangle, shifted 5 pixels right: the
      // name is centered and the date is left-aligned, so they sit side by side without a second
      // layout rectangle.
      rect.X += 5;
      Color color = _headerFontColor;
      // Only today's header uses the highlight color; the comparison uses dates only, so the time
      // of day is ignored.
      if (date.Date == DateTime.Now.Date)
        color = _hightlighHeaderFontColor;
      StringFormat format = new StringFormat
      {
        Alignment = StringAlignment.Center,
        FormatFlags = StringFormatFlags.NoWrap,
        LineAlignment = StringAlignment.Center
      };
      var day = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(date.DayOfWeek);
      // Headers narrower than 110 pixels use the abbreviated day name, and the date below switches
      // from "MM-dd" to "dd" at the same width.
      if (rect.Width < 110)
        day = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(date.DayOfWeek);   
      using (SolidBrush brush = new SolidBrush(color))
      {
        g.DrawString(day, _headerFont, brush, rect, format);
      }
      format.Dispose();
      format = new StringFormat
      {
        Alignment = StringAlignment.Near,
        FormatFlags = StringFormatFlags.NoWrap,
        LineAlignment = StringAlignment.Center
      };
      var dayNum = date.ToString("MM-dd");
      if (rect.Width < 110)
        dayNum = date.ToString("dd");
      using (SolidBrush brush = new SolidBrush(color))
      {
        g.DrawString(dayNum, _headerFont, brush, rect, format);
      }
      format.Dispose();
    }

    /// <summary>
    /// Paints an item in layers, each drawn over the last: background, grade-colored grip strip on
    /// the left, optional border, text block, then a 50x15 state badge in the top-right corner.
    /// </summary>
    public virtual void DrawScheduleItem(Graphics g, RectangleF rect, ScheduleItem scheduleItem, bool isSelected, int gripWidth, bool showItemTime, bool isDragOver)
    {
      ItemStyle itemStyle = GetItemStyle(scheduleItem.ScheduleImportGrade, scheduleItem.ScheduleState);
      using (SolidBrush brush = new SolidBrush(itemStyle.BackColor))
      {
        g.FillRectangle(brush, rect);
      }
      RectangleF gripRect = rect;
      // The strip is one pixel wider than gripWidth; the drag preview passes 5 here, which gives a
      // 6-pixel strip.
      gripRect.Width = gripWidth + 1;
      using (SolidBrush brush = new SolidBrush(itemStyle.ImportGradeColor))
      {
        g.FillRectangle(brush, gripRect);
      }
      // DrawRectangle covers X to X+Width inclusive, so narrowing by one pixel keeps the border's
      // right edge inside the filled area.
      rect.Width -= 1f;
      if (isSelected | isDragOver)
      {
        using (Pen pen = new Pen(itemStyle.ImportGradeColor))
        {
          g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
        }
      }
      RectangleF r = rect;
      // The text starts 5 pixels past the grip and 16 pixels down, below the 15-pixel badge row;
      // for example, with X=10, Width=100 and gripWidth 5, the text starts at X=20 and is 95 wide.
      r.X = r.X + gripWidth + 5f;
      r.Y = r.Y + 16f;
      r.Width -= 4f;
      r.Height -= 17f;
      StringFormat format = new StringFormat
      {
        Alignment = StringAlignment.Near,
        LineAlignment = StringAlignment.Near
      };
      // The time range, Target, Subject and Remark each go on their own line; empty fields are
      // skipped, so no blank lines appear.
      StringBuilder builder = new StringBuilder();
      if (showItemTime)
        builder.AppendLine(scheduleItem.StartTime.ToString("HH:mm") + "-" + scheduleItem.EndTime.ToString("HH:mm"));
      if (!string.IsNullOrEmpty(scheduleItem.Target))
        builder.AppendLine(scheduleItem.Target);
      if (!string.IsNullOrEmpty(scheduleItem.Subject))
        builder.AppendLine(scheduleItem.Subject);
      if (!string.IsNullOrEmpty(scheduleItem.Remark))
        builder.AppendLine(scheduleItem.Remark);
      using (SolidBrush brush = new SolidBrush(itemStyle.TextColor))
      {
        g.DrawString(builder.ToString(), _textFont, brush, r, format);
      }
      format.Dispose();
      var state = new RectangleF()
      {
        Y = rect.Y,
        X = rect.X + rect.Width - 50,
        Width = 50,
        Height = 15
      };
      using (SolidBrush brush = new SolidBrush(itemStyle.StateColor))
      {
        g.FillRectangle(brush, state);
      }
      StringFormat format2 = new StringFormat
      {
        Alignment = StringAlignment.Center,
        LineAlignment = StringAlignment.Center
      };
      // The badge background is always filled, but for ScheduleState.None no label is drawn on it.
      if (scheduleItem.ScheduleState == ScheduleState.None)
      {
        format2.Dispose();
        return;
      }
      // This first label is the fallback for every state other than Complete and Overdue.
      string stateDescription = LocalizationManager.GetText("待完成");
      switch (scheduleItem.ScheduleState)
      {
        case ScheduleState.Complete:
          stateDescription = LocalizationManager.GetText("已完成");
          break;
        case ScheduleState.Overdue:
          stateDescription = LocalizationManager.GetText("已逾期");
          break;
      }
      using (SolidBrush brush = new SolidBrush(itemStyle.TextColorReverse))
      {
        g.DrawString(stateDescription, _textFont, brush, state, format2);
      }
      format2.Dispose();
    }

    /// <summary>
    /// Builds a new style on every call, so each paint reflects the current theme. A grade or state
    /// outside the listed cases leaves ImportGradeColor or StateColor at its default Color value.
    /// </summary>
    private ItemStyle GetItemStyle(ScheduleImportGrade grade, ScheduleState scheduleState)
    {
      ItemStyle itemStyle = new ItemStyle()
      {
        BackColor = ThemeManager.Instance.Theme.SecondaryColorPalette.Color04,
        TextColor = ThemeManager.Instance.Theme.TextColor.PrimaryText,
        TextColorReverse = ThemeManager.Instance.Theme.TextColor.TitleReverse,
      };

      switch (grade)
      {
        // Normaly and Defualt share the same secondary theme color.
        case ScheduleImportGrade.Normaly:
        case ScheduleImportGrade.Defualt:
          itemStyle.ImportGradeColor = ThemeManager.Instance.Theme.ThemeColor.Secondary;
          break;
        case ScheduleImportGrade.Fairly:
          itemStyle.ImportGradeColor = ThemeManager.Instance.Theme.FunctionColor.Warning;
          break;
        case ScheduleImportGrade.Very:
          itemStyle.ImportGradeColor = ThemeManager.Instance.Theme.FunctionColor.Error;
          break;
      }
      switch (scheduleState)
      {
        case ScheduleState.None:
          itemStyle.StateColor = ThemeManager.Instance.Theme.ThemeColor.Primary;
          break;
        case ScheduleState.Pending:
          itemStyle.StateColor = ThemeManager.Instance.Theme.ThemeColor.Secondary;
          break;
        case ScheduleState.Overdue:
          itemStyle.StateColor = ThemeManager.Instance.Theme.FunctionColor.Warning;
          break;
        case ScheduleState.Complete:
          itemStyle.StateColor = ThemeManager.Instance.Theme.BaseLine.Disabled;
          break;
      }
      return itemStyle;
    }
  }
  /// <summary>
  /// Plain holder for the five colors GetItemStyle picks for one item.
  /// </summary>
  class ItemStyle
  {
    public Color BackColor { get; set; }
    public Color ImportGradeColor { get; set; }
    public Color TextColor { get; set; }
    public Color TextColorReverse { get; set; }
    public Color StateColor { get; set; }
  }
  /// <summary>
  /// Turns a left-button press, drag and release into a selection on the control, in half-hour
  /// steps.
  /// </summary>
  class DayRangeMouseEventDrawTool : IMouseEventDrawTool
  {
    /// <summary>
    /// Anchor time from the last button press; selections extend from it in either direction.
    /// </summary>
    private DateTime _selectionStart;

    /// <summary>
    /// True only between a left MouseDown and the matching MouseUp; MouseMove does nothing outside
    /// that window.
    /// </summary>
    private bool _selectionStarted;

    public MaterialSchedulerControl MaterialSchedulerControl { get; set; }

    public event EventHandler Complete;

    public void Reset()
    {
      this._selectionStarted = false;
    }

    public void MouseMove(MouseEventArgs e)
    {
      if (e.Button != MouseButtons.Left)
        return;
      if (!this._selectionStarted)
        return;
      DateTime time = this.MaterialSchedulerControl.GetTimeAt(e.X, e.Y);
      // The pointer's time is clamped to WorkingHourStart. The half-hours under the pointer and
      // under the anchor are both included: with WorkingHourStart 8 and the anchor at 09:00, a
      // pointer at 06:15 selects 08:00 to 09:30, and one at 10:15 selects 09:00 to 10:30.
      if (time.Hour < this.MaterialSchedulerControl.WorkingHourStart)
        time = new DateTime(time.Year, time.Month, time.Day, this.MaterialSchedulerControl.WorkingHourStart, 0, 0);
      if (time < this._selectionStart)
      {
        this.MaterialSchedulerControl.SelectionStart = time;
        this.MaterialSchedulerControl.SelectionEnd = this._selectionStart.AddMinutes(30);
      }
      else
      {
        this.MaterialSchedulerControl.SelectionStart = this._selectionStart;
        this.MaterialSchedulerControl.SelectionEnd = time.AddMinutes(30);
      }
      this.MaterialSchedulerControl.Invalidate();
    }

    public void MouseUp(MouseEventArgs e)
    {
      if (e.Button != MouseButtons.Left)
        return;
      // Releasing capture comes before the events, so handlers see a control that no longer holds
      // the mouse.
      this.MaterialSchedulerControl.Capture = false;
      this._selectionStarted = false;
      this.MaterialSchedulerControl.RaiseSelectionChanged(EventArgs.Empty);
      if (this.Complete == null)
        return;
      this.Complete(this, EventArgs.Empty);
    }

    public void MouseDown(MouseEventArgs e)
    {
      // A left press starts a fresh 30-minute selection at the pointer and captures the mouse, so
      // moves outside the control still reach MouseMove.
      if (e.Button == MouseButtons.Left)
      {
        this._selectionStart = this.MaterialSchedulerControl.GetTimeAt(e.X, e.Y);
        this.MaterialSchedulerControl.SelectionStart = this._selectionStart;
        this.MaterialSchedulerControl.SelectionEnd = this._selectionStart.AddMinutes(30.0);
        this._selectionStarted = true;
        this.MaterialSchedulerControl.Invalidate();
        this.MaterialSchedulerControl.Capture = true;
      }
      // A right press keeps the current selection if the clicked time falls within it. Otherwise
      // the selection is replaced with a 30-minute slot at the click.
      if (e.Button != MouseButtons.Right)
        return;
      this._selectionStart = this.MaterialSchedulerControl.GetTimeAt(e.X, e.Y);
      if (this._selectionStart < this.MaterialSchedulerControl.SelectionStart || this._selectionStart > this.MaterialSchedulerControl.SelectionEnd)
      {
        this.MaterialSchedulerControl.SelectionStart = this._selectionStart;
        this.MaterialSchedulerControl.SelectionEnd = this._selectionStart.AddMinutes(30.0);
      }
      this.MaterialSchedulerControl.Invalidate();
      this.MaterialSchedulerControl.Capture = true;
    }
  }
  /// <summary>
  /// Concrete renderer with all the base drawing behavior unchanged.
  /// </summary>
  class DefaultRenderer : SchedulerRenderer { }
  /// <summary>
  /// Immutable carrier for a new item's title and time span.
  /// </summary>
  public class NewScheduleItemEventArgs
  {
    private readonly string _mTitle;
    private readonly DateTime _mStartDate;
    private readonly DateTime _mEndDate;

    public NewScheduleItemEventArgs(string title, DateTime start, DateTime end)
    {
      this._mTitle = title;
      this._mStartDate = start;
      this._mEndDate = end;
    }

    public string Title
    {
      get
      {
        return this._mTitle;
      }
    }

    public DateTime StartDate
    {
      get
      {
        return this._mStartDate;
      }
    }

    public DateTime EndDate
    {
      get
      {
        return this._mEndDate;
      }
    }
  }
  /// <summary>
  /// Carries a date range; its properties are settable, so a handler can change them.
  /// </summary>
  public class ResolveScheduleItemsEventArgs : EventArgs
  {
    public ResolveScheduleItemsEventArgs(DateTime start, DateTime end)
    {
      this.StartDate = start;
      this.EndDate = end;
    }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }
  }
  /// <summary>
  /// Handles resizing the selected item by its top or bottom edge, or dragging it, with the mode
  /// chosen on MouseDown from where the pointer lands on the item.
  /// </summary>
  class ScheduleItemMouseEventDrawTool : IMouseEventDrawTool
  {
    private MaterialSchedulerControl _control;

    private DateTime _startDate;

    /// <summary>
    /// Item duration recorded on the first Move event of a drag; Zero means it has not been
    /// recorded yet.
    /// </summary>
    private TimeSpan _length = TimeSpan.Zero;

    private MouseMoveMode _mouseMoveMode;

    /// <summary>
    /// Offset from the pointer's time to the item's start at press time. If an item starting at
    /// 09:00 is grabbed at 09:30, this is -30 minutes, so a pointer at 11:30 maps to 11:00.
    /// </summary>
    private TimeSpan _delta = TimeSpan.Zero;

    public event EventHandler Complete;

    public MaterialSchedulerControl MaterialSchedulerControl
    {
      get
      {
        return this._control;
      }
      set
      {
        this._control = value;
      }
    }

    public void Reset()
    {
      this._length = TimeSpan.Zero;
      this._delta = TimeSpan.Zero;
    }

    public void MouseMove(MouseEventArgs e)
    {
      ScheduleItem selectedScheduleItem = this._control.SelectedScheduleItem;
      // Locked items and an empty selection ignore both dragging and hover cursor changes.
      if (selectedScheduleItem == null || selectedScheduleItem.Locked)
        return;
      switch (e.Button)
      {
        case MouseButtons.Left:
          DateTime time = this._control.GetTimeAt(e.X, e.Y);
          switch (this._mouseMoveMode)
          {
            case MouseMoveMode.ResizeBottom:
              // The new end must come after the start and stay on the same day as the current end;
              // if a conflict is disallowed and found, the item keeps its old time.
              if (time > selectedScheduleItem.StartTime && selectedScheduleItem.EndTime.Day == time.Day)
              {
                if (!this._control.AllowConflict && this._control.IsConflict(selectedScheduleItem.StartTime, time, selectedScheduleItem.Id))
                  break;
                selectedScheduleItem.EndTime = time;
                this._control.Invalidate();
                this._control.RaiseScheduleItemMoving(new SchedulerEventArgs(selectedScheduleItem));
                break;
              }
              break;
            case MouseMoveMode.ResizeTop:
              if (time < selectedScheduleItem.EndTime && selectedScheduleItem.StartTime.Day == time.Day)
              {
                if (!this._control.AllowConflict && this._control.IsConflict(time, selectedScheduleItem.EndTime, selectedScheduleItem.Id))
                  break;
                selectedScheduleItem.StartTime = time;
                this._control.Invalidate();
                this._control.RaiseScheduleItemMoving(new SchedulerEventArgs(selectedScheduleItem));
                break;
              }
              break;
            case MouseMoveMode.Move:
              time = time.Add(this._delta);
              // The first Move event only records the start and length and does nothing else, so a
              // drag needs at least two move events to begin.
              if (this._length == TimeSpan.Zero)
              {
                this._startDate = selectedScheduleItem.StartTime;
                this._length = selectedScheduleItem.EndTime - this._startDate;
                break;
              }
              // The shifted time must fall within the days the control shows. Its hour is then
              // clamped to working hours: with WorkingHourEnd 18, a time of 18:30 becomes 17:00.
              if (time.Date >= this._control.StartDate.Date && time <= this._control.StartDate.AddDays(this._control.DaysToShow).Date)
              {
                if (time.Hour < this._control.WorkingHourStart)
                  time = new DateTime(time.Year, time.Month, time.Day, this._control.WorkingHourStart, 0, 0);
                if (time.Hour >= this._control.WorkingHourEnd)
                  time = new DateTime(time.Year, time.Month, time.Day, this._control.WorkingHourEnd - 1, 0, 0);
                DateTime endTime = time.Add(this._length);
                // Moves that would push the end into the next day are dropped.
                if (endTime.Day != time.Day)
                  break;
                if (!this._control.AllowConflict && this._control.IsConflict(time, endTime, selectedScheduleItem.Id))
                  return;
                // The dragged copy keeps the item's original times and forces the Normaly grade
                // and unlocked state; the clamped time above only decides whether the drag starts.
                var schedule = new ScheduleItem()
                {
                  Id = selectedScheduleItem.Id,
                  StartTime = selectedScheduleItem.StartTime,
                  EndTime = selectedScheduleItem.EndTime,
                  ScheduleImportGrade = ScheduleImportGrade.Normaly,
                  Subject = selectedScheduleItem.Subject,
                  Resource = selectedScheduleItem.Resource,
                  Target = selectedScheduleItem.Target,
                  Remark = selectedScheduleItem.Remark,
                  Locked = false
                };

                RectangleF rectangle = this._control.ScheduleItemViews[selectedScheduleItem].Rectangle;
                // The preview bitmap matches the item's current on-screen rectangle, and the copy
                // is rendered into it without the selection border.
                Bitmap bitmap = new Bitmap((int)rectangle.Width, (int)rectangle.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                  this._control.Renderer.DrawScheduleItem(g, new RectangleF(0.0f, 0.0f, bitmap.Width, bitmap.Height), schedule, false, 5, true, false);
                }
                // The copy is attached under DataFormats.Serializable; the bitmap is disposed once
                // DoDragDrop returns.
                DragSourceHelper.DoDragDrop(this._control, bitmap, new Point(5, 28), DragDropEffects.Copy | DragDropEffects.Move, new KeyValuePair<string, object>[1]
                {
                        new KeyValuePair<string, object>(DataFormats.Serializable, schedule)
                });
                bitmap.Dispose();
                this._control.RaiseScheduleItemMoving(new SchedulerEventArgs(selectedScheduleItem));
              }
              break;
          }
          break;
        default:
          // With no left button down, this only sets the hover cursor: vertical resize over the
          // edge strips, default elsewhere, and no change when nothing is selected.
          switch (this.GetMode(e))
          {
            case MouseMoveMode.ResizeBottom:
              this._control.Cursor = Cursors.SizeNS;
              break;
            case MouseMoveMode.ResizeTop:
              this._control.Cursor = Cursors.SizeNS;
              break;
            case MouseMoveMode.Move:
              this._control.Cursor = Cursors.Default;
              break;
          }
          break;
      }
    }

    public void MouseUp(MouseEventArgs e)
    {
      // Complete fires only for the left button, but SelectionChanged fires for every button.
      if (e.Button == MouseButtons.Left && this.Complete != null)
        this.Complete(this, EventArgs.Empty);
      this._control.RaiseSelectionChanged(EventArgs.Empty);
      // The mode falls back to Move and the offset is cleared, so the next drag starts from fresh
      // values set in MouseDown.
      this._mouseMoveMode = MouseMoveMode.Move;
      this._delta = TimeSpan.Zero;
    }

    public void MouseDown(MouseEventArgs e)
    {
      // A pending new item is raised, and any open edit is ended without saving
      // (FinishEditing(false)), before the press is read as a resize or move.
      if (this._control.SelectedItemIsNew)
        this._control.RaiseNewScheduleItem();
      if (this._control.CurrentlyEditing)
        this._control.FinishEditing(false);
      this._mouseMoveMode = this.GetMode(e);
      if (this._control.SelectedScheduleItem != null)
      {
        DateTime time = this._control.GetTimeAt(e.X, e.Y);
        this._delta = this._control.SelectedScheduleItem.StartTime - time;
      }
      else
        this._delta = TimeSpan.Zero;
      // Clearing the length makes the next Move event record the item's current span.
      this._length = TimeSpan.Zero;
    }

    /// <summary>
    /// Hit-tests the selected item's rectangle. The top 5 pixels mean ResizeTop and the bottom 5
    /// mean ResizeBottom; anywhere else, including outside the item, means Move. With Y=100 and
    /// Height=60, the strips cover 100 to 105 and 155 to 160, and the top strip is tested first.
    /// </summary>
    private MouseMoveMode GetMode(MouseEventArgs e)
    {
      if (this._control.SelectedScheduleItem == null)
        return MouseMoveMode.None;
      if (!this._control.ScheduleItemViews.ContainsKey(this._control.SelectedScheduleItem))
        return MouseMoveMode.None;
      ScheduleItemView scheduleItemView = this._control.ScheduleItemViews[this._control.SelectedScheduleItem];
      RectangleF rectangle = scheduleItemView.Rectangle;
      RectangleF r = scheduleItemView.Rectangle;
      r.Y = r.Bottom - 5f;
      r.Height = 5f;
      rectangle.Height = 5f;
      if (rectangle.Contains(e.Location))
        return MouseMoveMode.ResizeTop;
      return r.Contains(e.Location) ? MouseMoveMode.ResizeBottom : MouseMoveMode.Move;
    }
  }
  /// <summary>
  /// Pairs an item with its drawn rectangle; the mouse tool reads Rectangle for hit-testing and for
  /// the drag preview size.
  /// </summary>
  class ScheduleItemView
  {
    public ScheduleItem ScheduleItem;

    public RectangleF Rectangle;
  }
}
