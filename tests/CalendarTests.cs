using System;
using System.Drawing;
using System.Windows.Forms;
using EMR.Winform.Controls;
using EMR.Winform.Theme;
using Xunit;

namespace EMR.Winform.Tests
{
    /// <summary>
    /// A 300x350 calendar lays its day grid out at (3, 38) in cells of 42 by 38.86 pixels: the
    /// first row holds the day names, the second starts on the Monday before the 1st.
    /// </summary>
    public class CalendarTests
    {
        private static readonly DateTime May15 = new DateTime(2024, 5, 15);

        private static Point Cell(int row, int col, int left = 3, float width = 42, float height = 38.86f)
        {
            return new Point((int)(left + width * col + width / 2), (int)(38 + height * row + height / 2));
        }

        private static MaterialCalendar Calendar(CalenderViewType type = CalenderViewType.DayView)
        {
            return new MaterialCalendar { CalenderViewType = type, Date = May15 };
        }

        [Fact]
        public void ClickingADaySelectsIt()
        {
            var calendar = Calendar();
            using (Ui.Show(calendar))
            {
                var selected = 0;
                calendar.DateSelected += (s, e) => selected++;
                // Row 4, column 4: 29 April + 25 days, MinDate's own day.
                calendar.MinDate = new DateTime(2024, 5, 24, 10, 0, 0);
                var cell = Cell(4, 4);
                Ui.Click(calendar, cell.X, cell.Y);
                Assert.Equal(new DateTime(2024, 5, 24), calendar.Date);
                // The day names select nothing.
                cell = Cell(0, 1);
                Ui.Click(calendar, cell.X, cell.Y);
                Assert.Equal(1, selected);

                Ui.Click(calendar, 150, 330);
                Assert.Equal(DateTime.Today, calendar.Date.Date);
            }
        }

        [Fact]
        public void WeekViewShadesTheWeekOfTheSelectedDate()
        {
            var calendar = Calendar(CalenderViewType.WeekView);
            using (Ui.Show(calendar))
            {
                var bitmap = new Bitmap(calendar.Width, calendar.Height);
                calendar.DrawToBitmap(bitmap, new Rectangle(Point.Empty, calendar.Size));
                var theme = ThemeManager.Instance.Theme;
                // 13 May (row 3, column 0) is in the week of 15 May; 20 May is not.
                var inWeek = Cell(3, 0);
                var outside = Cell(4, 0);
                Assert.Equal(theme.BaseLine.Background.ToArgb(), bitmap.GetPixel(inWeek.X - 15, inWeek.Y - 12).ToArgb());
                Assert.Equal(theme.BaseLine.Surface.ToArgb(), bitmap.GetPixel(outside.X - 15, outside.Y - 12).ToArgb());
            }
        }

        [Fact]
        public void RangeSelectionTakesTwoClicksOrAPreset()
        {
            var calendar = Calendar(CalenderViewType.RangeSelection);
            using (Ui.Show(calendar))
            {
                var ranges = 0;
                calendar.DateRangeSelected += (s, e) => ranges++;
                // The preset panel takes the left 70 pixels: the grid cells are 32 by 43.14.
                var later = Cell(4, 4, 73, 32, 43.14f);
                var earlier = Cell(2, 1, 73, 32, 43.14f);

                // An EndDate set alone is painted as the first end; a click gives the other.
                calendar.EndDate = new DateTime(2024, 5, 24);
                using (var bitmap = new Bitmap(calendar.Width, calendar.Height))
                using (var g = Graphics.FromImage(bitmap))
                {
                    Ui.Call(calendar, "OnPaint", new PaintEventArgs(g, calendar.ClientRectangle));
                }
                Ui.Click(calendar, earlier.X, earlier.Y);
                Assert.Equal(1, ranges);
                Assert.Equal(new DateTime(2024, 5, 7), calendar.StartDate);
                Assert.Equal(new DateTime(2024, 5, 24, 23, 59, 59), calendar.EndDate);

                Ui.Click(calendar, later.X, later.Y);
                Assert.Equal(1, ranges);
                Ui.Click(calendar, earlier.X, earlier.Y);
                Assert.Equal(2, ranges);
                Assert.Equal(new DateTime(2024, 5, 7), calendar.StartDate);
                Assert.Equal(new DateTime(2024, 5, 24, 23, 59, 59), calendar.EndDate);

                // The second preset is the last seven days.
                Ui.Click(calendar, 10, 45);
                Assert.Equal(3, ranges);
                Assert.Equal(DateTime.Today.AddDays(-6), calendar.StartDate);
                Assert.Equal(DateTime.Today.AddDays(1).AddSeconds(-1), calendar.EndDate);
            }
        }

        [Fact]
        public void TitleOpensMonthAndYearViewsWhoseCellsLeadBack()
        {
            var calendar = Calendar();
            using (Ui.Show(calendar))
            {
                Ui.Click(calendar, 150, 17);
                Ui.Click(calendar, 150, 17);
                Assert.Equal(DatePickerViewType.Year, calendar.ViewType);
                calendar.Refresh();

                // The year view of 2024 runs from 2019, four years to a row of 73.5 by 90.67.
                var year2021 = Cell(0, 2, 3, 73.5f, 90.67f);
                Ui.Click(calendar, year2021.X, year2021.Y);
                Assert.Equal(DatePickerViewType.Month, calendar.ViewType);
                var march = Cell(0, 2, 3, 73.5f, 90.67f);
                Ui.Click(calendar, march.X, march.Y);
                Assert.Equal(DatePickerViewType.Day, calendar.ViewType);
                calendar.Refresh();
                // 1 March 2021 is a Monday, so the grid starts on it.
                Assert.Equal(new DateTime(2021, 3, 1), calendar.GetDateAt(Cell(1, 0)));

                // The right arrow shows the next month.
                Ui.Click(calendar, 222, 17);
                calendar.Refresh();
                Assert.Equal(new DateTime(2021, 3, 29), calendar.GetDateAt(Cell(1, 0)));

                // Other first days step back to the week holding the 1st, never forward.
                calendar.FirstDayOfWeek = DayOfWeek.Wednesday;
                calendar.Date = new DateTime(2026, 12, 13);
                calendar.Refresh();
                Assert.Equal(new DateTime(2026, 11, 25), calendar.GetDateAt(Cell(1, 0)));
                calendar.FirstDayOfWeek = DayOfWeek.Sunday;
                calendar.Date = new DateTime(2026, 2, 10);
                calendar.Refresh();
                Assert.Equal(new DateTime(2026, 2, 1), calendar.GetDateAt(Cell(1, 0)));
            }
        }
    }
}
