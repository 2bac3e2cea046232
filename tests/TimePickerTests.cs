using EMR.Winform.Controls;
using Xunit;

namespace EMR.Winform.Tests
{
    public class TimePickerTests
    {
        [Fact]
        public void ArrowStripStepsAndWrapsTheHour()
        {
            var picker = new MaterialTimePicker();
            using (Ui.Show(picker))
            {
                var changes = 0;
                picker.EditorValueChanged += (s, e) => changes++;

                // The arrow strip is the right 24 pixels: its upper half adds, its lower half
                // subtracts; the first click selects the hour.
                Ui.Down(picker, 90, 5);
                Assert.Equal(1, picker.Time.Hour);
                Ui.Down(picker, 90, 18);
                Ui.Down(picker, 90, 18);
                Assert.Equal(23, picker.Time.Hour);
                Assert.Equal(3, changes);

                // Minutes step by five.
                Ui.Down(picker, 30, 10);
                Ui.Down(picker, 90, 18);
                Assert.Equal(55, picker.Time.Minute);
            }
        }

        [Fact]
        public void TypedDigitsFillTheSelectedCellWithinTheBounds()
        {
            var picker = new MaterialTimePicker { IsShowSecond = true };
            using (Ui.Show(picker))
            {
                picker.MaxTime = new Time(10, 30, 0);
                Ui.Down(picker, 30, 10);
                Ui.Type(picker, "4x5");
                Assert.Equal(45, picker.Time.Minute);

                // Another cell starts afresh.
                Ui.Down(picker, 55, 10);
                Ui.Type(picker, "7");
                Assert.Equal(7, picker.Time.Second);

                // 77 for the hour is clamped to 23, then past MaxTime the whole time becomes
                // MaxTime.
                Ui.Down(picker, 10, 10);
                Ui.Type(picker, "77");
                Assert.Equal("10:30:00", picker.Time.GetFormatString(true));

                // A minimum above the maximum is ignored; one above the time raises the time.
                picker.MinTime = new Time(12, 0, 0);
                Assert.Equal(Time.MinValue, picker.MinTime);
                picker.Time = new Time(9, 0, 0);
                picker.MinTime = new Time(9, 30, 0);
                Assert.Equal("09:30", picker.Time.GetFormatString());
            }
        }
    }
}
