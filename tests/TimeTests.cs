/*
 * Checks that Time orders by hour, minute and second, treats null as lowest, clamps out-of-range
 * fields, and formats with and without padding; it also checks that Copy gives an independent
 * value.
 */
using EMR.Winform.Controls;
using Xunit;

namespace EMR.Winform.Tests
{
    public class TimeTests
    {
        [Fact]
        public void TimesOrderByHourMinuteSecondWithNullLowest()
        {
            var time = new Time(9, 5, 7);
            Assert.True(time > new Time(9, 5, 6));
            Assert.True(time < new Time(9, 6, 0));
            Assert.True(time >= new Time(9, 5, 7));
            Assert.True(time <= new Time(10, 0, 0));
            Assert.True(time == new Time(9, 5, 7));
            Assert.True(time != null);
            // A null on either side of a comparison is handled, and null ranks below any time.
            Assert.True(null < time);
            Assert.False(null > time);
            // Equal fields give equal hash codes.
            Assert.Equal(new Time(9, 5, 7).GetHashCode(), time.GetHashCode());
        }

        [Fact]
        public void FieldsAreClampedAndFormatted()
        {
            // 25 is clamped to 23, 70 to 59, and -1 to 0. Passing true adds the seconds.
            Assert.Equal("23:59:00", new Time(25, 70, -1).GetFormatString(true));
            var time = new Time(9, 5, 7);
            Assert.Equal("09:05", time.GetFormatString());
            // ToString gives the fields without zero padding, while GetFormatString pads each
            // field to two digits.
            Assert.Equal("9:5:7", time.ToString());
            var copy = time.Copy();
            copy.Hour = 10;
            // Changing the copy's Hour leaves the original unchanged.
            Assert.Equal(9, time.Hour);
        }
    }
}
