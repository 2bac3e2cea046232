/*
 * Checks the two orderings the grid sorts by. DefaultGridGroup.CompareTo compares a group's Value
 * with another value, and GridRowComparer compares a named property of rows wrapped in
 * DataSourceRow. Both put null last in either direction.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EMR.Winform.Controls;
using EMR.Winform.Controls.DataGridView;
using Xunit;

namespace EMR.Winform.Tests
{
    public class GridComparerTests
    {
        private static int Compare(object value, object other, SortOrder order = SortOrder.Ascending)
        {
            // Only the sign is kept, since CompareTo may return any magnitude.
            return Math.Sign(new DefaultGridGroup { Value = value, SortOrder = order }.CompareTo(other));
        }

        [Fact]
        public void GroupCompareOrdersEachTypeWithNullsLast()
        {
            // B before a means the strings are compared by character code, uppercase first, not
            // alphabetically. Descending flips the sign.
            Assert.Equal(-1, Compare("B", "a"));
            Assert.Equal(1, Compare("B", "a", SortOrder.Descending));
            // Numbers compare by value: 2 comes before 10, though as text it would come after.
            Assert.Equal(-1, Compare(2, 10));
            Assert.Equal(1, Compare(ScheduleImportGrade.Very, ScheduleImportGrade.Normaly));
            Assert.Equal(1, Compare(true, false));
            Assert.Equal(-1, Compare(1.5, 2.5));
            Assert.Equal(1, Compare(new DateTime(2024, 2, 1), new DateTime(2024, 1, 1)));
            // One hour and sixty minutes compare equal.
            Assert.Equal(0, Compare(TimeSpan.FromHours(1), TimeSpan.FromMinutes(60)));
            // Null and DBNull sort after values in either order.
            Assert.Equal(1, Compare(null, "a", SortOrder.Descending));
            Assert.Equal(-1, Compare("a", DBNull.Value));
            Assert.Equal(0, Compare(null, null));
        }

        [Fact]
        public void RowComparerComparesTheBoundPropertyWithNullsLast()
        {
            Func<object, DataSourceRow> row = age => new DataSourceRow(new DataGridViewTests.Record { Age = (int?)age });
            var ascending = new GridRowComparer("Age", ListSortDirection.Ascending);
            var descending = new GridRowComparer("Age", ListSortDirection.Descending);
            Assert.True(ascending.Compare(row(1), row(2)) < 0);
            Assert.True(descending.Compare(row(1), row(2)) > 0);
            Assert.True(ascending.Compare(row(null), row(2)) > 0);
            Assert.True(descending.Compare(row(2), row(null)) < 0);
            Assert.Equal(0, ascending.Compare(row(null), row(null)));

            var missing = new GridRowComparer("Nothing", ListSortDirection.Ascending);
            // An unknown property name surfaces as a plain Exception wrapping a
            // NullReferenceException.
            Assert.IsType<NullReferenceException>(Assert.Throws<Exception>(() => missing.Compare(row(1), row(2))).InnerException);
        }
    }
}
