/*
 * Tests MaterialSchedulerControl on one fixed week. The control gets its items through
 * ResolveScheduleItems from the shared _items list. Simulated input drives layout, hit testing,
 * range selection, inline editing, item creation, resizing, drag-and-drop moves and conflict
 * checks. At turns a day and hour into client pixels using the geometry in the class summary, so
 * every position depends on that layout. Items added to _items after the control is shown appear
 * on the next Refresh, because the handler filters the list each time it is raised.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EMR.Winform.Controls;
using Xunit;

namespace EMR.Winform.Tests
{
    /// <summary>
    /// The week of Monday 13 May 2024 from 08:00, a half hour 80 pixels high below a 30 pixel
    /// header, days 50 pixels from the left.
    /// </summary>
    public class SchedulerTests
    {
        /// <summary>
        /// Day 0 for Item and At. Scheduler sets the control's Date to the Wednesday of this week.
        /// </summary>
        private static readonly DateTime Monday = new DateTime(2024, 5, 13);

        /// <summary>
        /// Shared by Scheduler's ResolveScheduleItems handler and by tests that add items later.
        /// xUnit creates a new class instance for each test, so each test starts with an empty
        /// list.
        /// </summary>
        private readonly List<ScheduleItem> _items = new List<ScheduleItem>();

        /// <summary>
        /// day counts days after Monday. start and end are fractional hours, so 10.5 is 10:30 and
        /// 9.1 is 9:06.
        /// </summary>
        private static ScheduleItem Item(string subject, int day, double start, double end)
        {
            return new ScheduleItem { Subject = subject, StartTime = Monday.AddDays(day).AddHours(start), EndTime = Monday.AddDays(day).AddHours(end) };
        }

        /// <summary>
        /// Adds the items to _items and answers ResolveScheduleItems with the items whose start
        /// lies from StartDate up to, but not including, EndDate.
        /// </summary>
        private MaterialSchedulerControl Scheduler(params ScheduleItem[] items)
        {
            _items.AddRange(items);
            var scheduler = new MaterialSchedulerControl { Size = new Size(800, 600), Date = Monday.AddDays(2) };
            scheduler.ResolveScheduleItems += (s, e) => _items.Where(i => i.StartTime >= e.StartDate && i.StartTime < e.EndDate).ToList();
            return scheduler;
        }

        /// <summary>
        /// A point in the given day, at the given hour, a quarter into the day's width.
        /// </summary>
        private static Point At(MaterialSchedulerControl scheduler, int day, double hour, double across = 0.25)
        {
            // A half hour is 80 pixels, so an hour is 160. For example, day 1 at 9.5 hours gives x
            // = 50 + DayWidth * 1.25 and y = 30 + 1.5 * 160 = 270.
            return new Point(50 + (int)(scheduler.DayWidth * (day + across)), 30 + (int)((hour - 8) * 160));
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Pumps messages every 10 ms for up to five seconds. On timeout it returns quietly and
            // leaves the failure to the assertion that follows.
            var until = DateTime.Now.AddSeconds(5);
            while (!condition() && DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        [Fact]
        public void ItemsAreLaidOutInTheirDayAndTimeSharingTheWidthWhenTheyOverlap()
        {
            var alone = Item("alone", 0, 9, 10);
            var first = Item("first", 1, 10, 11);
            var second = Item("second", 1, 10.5, 11.5);
            var scheduler = Scheduler(alone, first, second);
            using (Ui.Show(scheduler))
            {
                Assert.Same(alone, scheduler.GetScheduleItemAt(At(scheduler, 0, 9.5).X, At(scheduler, 0, 9.5).Y));
                // 10:30 on Monday is after "alone" ends at 10:00, so nothing is hit.
                Assert.Null(scheduler.GetScheduleItemAt(At(scheduler, 0, 10.5).X, At(scheduler, 0, 10.5).Y));
                // "first" and "second" overlap from 10:30 to 11:00 and share the width. A quarter
                // across at 10:15 hits only "first", and three quarters across at 11:15 hits only
                // "second".
                var left = At(scheduler, 1, 10.25);
                var right = At(scheduler, 1, 11.25, 0.75);
                Assert.Same(first, scheduler.GetScheduleItemAt(left.X, left.Y));
                Assert.Same(second, scheduler.GetScheduleItemAt(right.X, right.Y));
                // An item that overlaps another gets half the width of an item standing alone.
                Assert.Equal(scheduler.ScheduleItemViews[alone].Rectangle.Width / 2, scheduler.ScheduleItemViews[first].Rectangle.Width, 1);

                // 21 items in one half hour paint the first twenty, and the days after them are
                // still painted: a twenty-minute item inside one half hour is laid out.
                var brief = Item("brief", 5, 9.1, 9.4);
                // "brief" is on Saturday (day 5), after Friday, where the crowd of 21 items sits.
                _items.Add(brief);
                _items.AddRange(Enumerable.Range(0, 21).Select(i => Item("crowd", 4, 9, 9.5)));
                // Refresh makes the control ask for items again, so the newly added items are
                // picked up.
                scheduler.Refresh();
                // "brief" runs from 9:06 to 9:24, inside the 9:00 to 9:30 half hour, and 9:15 lies
                // within it.
                Assert.Same(brief, scheduler.GetScheduleItemAt(At(scheduler, 5, 9.25).X, At(scheduler, 5, 9.25).Y));
                // Of the 21 items in one half hour, only twenty get a view.
                Assert.Equal(20, scheduler.ScheduleItemViews.Keys.Count(i => i.Subject == "crowd"));
            }
        }

        [Fact]
        public void DraggingOverEmptyTimeSelectsARangeInHalfHours()
        {
            var scheduler = Scheduler();
            using (Ui.Show(scheduler))
            {
                var changes = 0;
                scheduler.SelectionChanged += (s, e) => changes++;
                // 9:06 lies in the 9:00 to 9:30 half hour, and 10:36 lies in the 10:30 to 11:00
                // half hour.
                var start = At(scheduler, 2, 9.1);
                var end = At(scheduler, 2, 10.6);
                Ui.Down(scheduler, start.X, start.Y);
                // The press alone already selects the half hour under it, which ends at 9:30.
                Assert.Equal(Monday.AddDays(2).AddHours(9.5), scheduler.SelectionEnd);
                Ui.Move(scheduler, end.X, end.Y);
                Ui.Up(scheduler, end.X, end.Y);
                Assert.Equal(SelectionType.DateRange, scheduler.Selection);
                Assert.Equal(Monday.AddDays(2).AddHours(9), scheduler.SelectionStart);
                // The range covers whole half hours from the anchor to the pointer's half hour:
                // 9:00 to 11:00.
                Assert.Equal(Monday.AddDays(2).AddHours(11), scheduler.SelectionEnd);
                // The press, drag and release together raise SelectionChanged once.
                Assert.Equal(1, changes);

                // Above the anchor both half hours, the pointer's and the anchor's, are taken; back
                // below it, the start returns to the anchor.
                var above = At(scheduler, 2, 8.1);
                // A second press at the same anchor starts a new drag, with no Up in between.
                Ui.Down(scheduler, start.X, start.Y);
                Ui.Move(scheduler, above.X, above.Y);
                Assert.Equal(Monday.AddDays(2).AddHours(8), scheduler.SelectionStart);
                Assert.Equal(Monday.AddDays(2).AddHours(9.5), scheduler.SelectionEnd);
                Ui.Move(scheduler, end.X, end.Y);
                Assert.Equal(Monday.AddDays(2).AddHours(9), scheduler.SelectionStart);
                Assert.Equal(Monday.AddDays(2).AddHours(11), scheduler.SelectionEnd);
            }
        }

        [Fact]
        public void ClickingAnItemOpensItsSubjectForEditing()
        {
            var item = Item("Ward round", 0, 9, 10);
            var scheduler = Scheduler(item);
            using (Ui.Show(scheduler))
            {
                // The inline editor is a private field, so it is read through reflection.
                var editbox = Ui.Field<TextBox>(scheduler, "_editbox");
                var point = At(scheduler, 0, 9.5);
                Ui.Click(scheduler, point.X, point.Y);
                // WaitFor pumps messages until editing has started, in case it starts from queued
                // work rather than within the click.
                WaitFor(() => scheduler.CurrentlyEditing);
                Assert.Same(item, scheduler.SelectedScheduleItem);
                Assert.True(scheduler.CurrentlyEditing);
                Assert.Equal("Ward round", editbox.Text);

                editbox.Text = "Rounds";
                // Escape ends editing without writing the typed text back to the item.
                Ui.KeyUp(editbox, Keys.Escape);
                Assert.False(scheduler.CurrentlyEditing);
                Assert.Equal("Ward round", item.Subject);

                Ui.Click(scheduler, point.X, point.Y);
                WaitFor(() => scheduler.CurrentlyEditing);
                editbox.Text = "Rounds";
                // Return writes the editor's text to the item's Subject.
                Ui.KeyUp(editbox, Keys.Return);
                Assert.Equal("Rounds", item.Subject);
            }
        }

        [Fact]
        public void TypingOverASelectedRangeCreatesAnItemOnTheNextPress()
        {
            var scheduler = Scheduler();
            using (Ui.Show(scheduler))
            {
                var created = new List<NewScheduleItemEventArgs>();
                scheduler.NewScheduleItem += (s, e) => created.Add(e);
                var editbox = Ui.Field<TextBox>(scheduler, "_editbox");
                // Thursday (day 3) from 10:06 to 10:36, which the drag turns into a 10:00 to 11:00
                // range.
                var start = At(scheduler, 3, 10.1);
                var end = At(scheduler, 3, 10.6);
                Ui.Down(scheduler, start.X, start.Y);
                Ui.Move(scheduler, end.X, end.Y);
                Ui.Up(scheduler, end.X, end.Y);

                // Typing a character over a selected range creates a new item and starts editing
                // it, with the typed character already in the editor.
                Ui.Type(scheduler, "C");
                Assert.True(scheduler.SelectedItemIsNew);
                Assert.True(scheduler.CurrentlyEditing);
                Assert.Equal("C", editbox.Text);
                // The new item is laid out over the range, so a hit test at the range's start
                // returns it.
                Assert.Same(scheduler.SelectedScheduleItem, scheduler.GetScheduleItemAt(start.X, start.Y));
                editbox.Text = "Consult";

                var elsewhere = At(scheduler, 5, 9);
                // A press elsewhere commits the new item: NewScheduleItem is raised once, with the
                // editor text as the title and the selected range as the dates.
                Ui.Down(scheduler, elsewhere.X, elsewhere.Y);
                Assert.Equal("Consult", created.Single().Title);
                Assert.Equal(Monday.AddDays(3).AddHours(10), created.Single().StartDate);
                Assert.Equal(Monday.AddDays(3).AddHours(11), created.Single().EndDate);
                Assert.False(scheduler.SelectedItemIsNew);

                // Escape drops a typed item: the next press creates nothing.
                Ui.Up(scheduler, elsewhere.X, elsewhere.Y);
                Ui.Type(scheduler, "D");
                Ui.KeyUp(editbox, Keys.Escape);
                Assert.Null(scheduler.SelectedScheduleItem);
                // The dropped item raises no event, so pressing again leaves a single creation.
                Ui.Down(scheduler, start.X, start.Y);
                Assert.Single(created);
            }
        }

        [Fact]
        public void DraggingTheBottomEdgeResizesUnlessItOverlapsAnotherItem()
        {
            var item = Item("resized", 0, 9, 10);
            var other = Item("other", 0, 11.5, 12);
            var scheduler = Scheduler(item, other);
            using (Ui.Show(scheduler))
            {
                var moving = 0;
                scheduler.ScheduleItemMoving += (s, e) => moving++;
                var bottom = At(scheduler, 0, 10);
                // y at 10:00 is 30 + 2 * 160 = 350. The press at 348 is 2 pixels inside the item's
                // bottom edge, which starts a resize.
                Ui.Down(scheduler, bottom.X, bottom.Y - 2);
                var to = At(scheduler, 0, 11.1);
                // The pointer at 11:06 puts the end at 11:00, and ScheduleItemMoving is raised
                // once.
                Ui.Move(scheduler, to.X, to.Y);
                Assert.Equal(Monday.AddHours(11), item.EndTime);
                Assert.Equal(1, moving);

                // Lays the item out again with its new end before the next drag.
                scheduler.Refresh();
                var over = At(scheduler, 0, 12.1);
                // An end of 12:00 would overlap "other" (11:30 to 12:00), so the resize is
                // refused: the end stays at 11:00 and no Moving event is raised.
                Ui.Move(scheduler, over.X, over.Y);
                Assert.Equal(Monday.AddHours(11), item.EndTime);
                Assert.Equal(1, moving);

                // With conflicts allowed, the same move extends the end to 12:00.
                scheduler.AllowConflict = true;
                Ui.Move(scheduler, over.X, over.Y);
                Assert.Equal(Monday.AddHours(12), item.EndTime);
            }
        }

        [Fact]
        public void DroppingAnItemMovesItUnlessTheHandlerCancels()
        {
            var item = Item("moved", 0, 9, 10);
            var scheduler = Scheduler(item);
            // Without AllowDrop the control would not take part in drag and drop.
            scheduler.AllowDrop = true;
            using (Ui.Show(scheduler))
            {
                var cancel = true;
                var moved = new List<ScheduleItem>();
                scheduler.ScheduleItemMoved += (s, e) =>
                {
                    moved.Add(e.ScheduleItem);
                    e.Cancel = cancel;
                };
                // DragEventArgs carries screen coordinates, so the client point is converted
                // first.
                var target = scheduler.PointToScreen(At(scheduler, 4, 13.2));
                Action drop = () =>
                {
                    // A clone of the item is dragged, while the item itself stays in _items.
                    var dragged = (ScheduleItem)item.Clone();
                    var data = new DataObject(DataFormats.Serializable, dragged);
                    var args = new DragEventArgs(data, 0, target.X, target.Y, DragDropEffects.Move, DragDropEffects.Move);
                    // The protected handlers are called directly in the order of a real drag:
                    // enter, over, drop.
                    Ui.Call(scheduler, "OnDragEnter", args);
                    Ui.Call(scheduler, "OnDragOver", args);
                    Ui.Call(scheduler, "OnDragDrop", args);
                };

                drop();
                // The handler sees the proposed start of Friday 13:00, since 13:12 gives 13:00.
                // Because the handler cancelled, the original item keeps 9:00.
                Assert.Equal(Monday.AddDays(4).AddHours(13), moved.Single().StartTime);
                Assert.Equal(Monday.AddHours(9), item.StartTime);

                cancel = false;
                // Lays the items out again before the second drop.
                scheduler.Refresh();
                drop();
                // Once the handler no longer cancels, the original item moves and keeps its
                // one-hour length.
                Assert.Equal(Monday.AddDays(4).AddHours(13), item.StartTime);
                Assert.Equal(Monday.AddDays(4).AddHours(14), item.EndTime);
                Assert.Same(item, scheduler.SelectedScheduleItem);
            }
        }

        [Fact]
        public void ConflictsAreOverlapsOnTheSameDayNotTouchingRanges()
        {
            var item = Item("booked", 0, 9, 10);
            var scheduler = Scheduler(item, Item("later", 0, 10, 11));
            using (Ui.Show(scheduler))
            {
                var day = Monday;
                // The 8:00 to 9:00 range only touches "booked" at 9:00, which is not a conflict.
                Assert.False(scheduler.IsConflict(day.AddHours(8), day.AddHours(9), "x"));
                Assert.True(scheduler.IsConflict(day.AddHours(9.5), day.AddHours(10.5), "x"));
                // An identical range conflicts.
                Assert.True(scheduler.IsConflict(day.AddHours(9), day.AddHours(10), "x"));
                Assert.True(scheduler.IsConflict(day.AddHours(9), day.AddHours(9.5), "x"));
                // The same hours on Tuesday do not conflict, because conflicts are only found on
                // the same day.
                Assert.False(scheduler.IsConflict(day.AddDays(1).AddHours(9), day.AddDays(1).AddHours(10), "x"));

                // "later" starts at 10:00 and only touches this range, so only "booked" is
                // returned.
                Assert.Equal(new[] { item }, scheduler.GetConflictItems(day.AddHours(9), day.AddHours(10), "x"));
                Assert.Empty(scheduler.GetConflictItems(day.AddHours(8), day.AddHours(9), "x"));

                var extra = Item("extra", 0, 9.5, 10.5);
                // "extra" (9:30 to 10:30) overlaps both "booked" and "later". The call returns
                // true with 2 and false with 1.
                Assert.True(scheduler.VailidateConflict(extra, 2, out var date, true));
                Assert.False(scheduler.VailidateConflict(extra, 1, out date, true));
                // The text gives day of month 13 and 9:30, which is both the start of "extra" and
                // where its overlap with "booked" begins.
                Assert.Equal("13日9:30", date);
            }
        }
    }
}
