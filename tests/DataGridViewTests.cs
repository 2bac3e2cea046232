/*
 * Binds MaterialDataGridView to a four-record list through text columns named after the record's
 * properties. It checks what the grid builds: one GridRow per record, group header rows when
 * grouped by Ward, sorting with null ages last, collapsing, the check-box selection column and row
 * lookup. Records is static and shared by every test, and each test builds its own grid over it.
 * Grouped by Ward, the rows run X header, Ann, Cid, Dan, Y header, Bob.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EMR.Winform.Controls;
using EMR.Winform.Controls.DataGridView;
using Xunit;

namespace EMR.Winform.Tests
{
    public class DataGridViewTests
    {
        public class Record
        {
            public string Name { get; set; }
            public string Ward { get; set; }
            public int? Age { get; set; }
            /// <summary>
            /// Age is nullable so Bob can exercise null ordering; Grade mixes members that show a
            /// description with Defualt, which shows itself.
            /// </summary>
            public ScheduleImportGrade Grade { get; set; }
        }

        private static readonly List<Record> Records = new List<Record>
        {
            new Record { Name = "Ann", Ward = "X", Age = 40, Grade = ScheduleImportGrade.Very },
            new Record { Name = "Bob", Ward = "Y", Age = null, Grade = ScheduleImportGrade.Defualt },
            new Record { Name = "Cid", Ward = "X", Age = 30, Grade = ScheduleImportGrade.Normaly },
            new Record { Name = "Dan", Ward = "X", Age = 50, Grade = ScheduleImportGrade.Fairly }
        };

        private static MaterialDataGridView Grid()
        {
            var grid = new MaterialDataGridView { Size = new Size(600, 400) };
            foreach (var name in new[] { "Name", "Ward", "Age", "Grade" })
            {
                grid.Columns.Add(new DataGridViewTextBoxColumn { Name = name, DataPropertyName = name });
            }
            grid.DataSource = Records;
            return grid;
        }

        private static void Group(MaterialDataGridView grid)
        {
            grid.Group(new DefaultGridGroup { Column = grid.Columns["Ward"] }, grid.Columns["Ward"]);
        }

        private static string[] Names(MaterialDataGridView grid)
        {
            // Header rows contribute their Group.Text, such as "X (3)"; data rows contribute their
            // Name cell.
            return grid.Rows.Cast<GridRow>().Select(r => r.IsGroupRow ? r.Group.Text : (string)r.Cells["Name"].Value).ToArray();
        }

        private static void ClickCell(MaterialDataGridView grid, int column, int row)
        {
            // The click lands 5 pixels in from the cell's left edge at half its height.
            var cell = grid.GetCellDisplayRectangle(column, row, false);
            Ui.Click(grid, cell.X + 5, cell.Y + cell.Height / 2);
        }

        [Fact]
        public void BindingShowsARowPerItemWithEnumDescriptions()
        {
            var grid = Grid();
            using (Ui.Show(grid))
            {
                Assert.Equal(new[] { "Ann", "Bob", "Cid", "Dan" }, Names(grid));
                // The cell keeps the int itself, so it equals a boxed 40. A Grade member with a
                // description shows that text instead of the member.
                Assert.Equal(40, grid.Rows[0].Cells["Age"].Value);
                Assert.Equal("非常重要", grid.Rows[0].Cells["Grade"].Value);
                // A member without a description is shown as itself.
                Assert.Equal(ScheduleImportGrade.Defualt, grid.Rows[1].Cells["Grade"].Value);
                // DataBoundItem is the very Record from the list.
                Assert.Same(Records[2], ((GridRow)grid.Rows[2]).DataBoundItem);
            }
        }

        [Fact]
        public void GroupPutsAHeaderWithItsCountBeforeEachRunOfValues()
        {
            var grid = Grid();
            Group(grid);
            using (Ui.Show(grid))
            {
                // Groups come out X then Y. Within X the records keep their list order, Ann, Cid,
                // Dan, and each header counts its members.
                Assert.Equal(new[] { "X (3)", "Ann", "Cid", "Dan", "Y (1)", "Bob" }, Names(grid));
                var header = (GridRow)grid.Rows[0];
                Assert.True(header.IsGroupRow);
                // The header at row 0 and Dan at row 3 share one group object.
                Assert.Same(header.Group, ((GridRow)grid.Rows[3]).Group);
                Assert.Equal(DataGridViewDefaultStyle.GroupRowHeight, header.Height);

                grid.Group(new DefaultGridGroup { Column = grid.Columns["Age"] }, grid.Columns["Age"]);
                // Regrouping by Age gives each record its own group. Bob's null age yields a
                // header with empty value text, so it reads " (1)".
                Assert.Contains(" (1)", Names(grid));
            }
        }

        [Fact]
        public void SortOrdersRowsWithinGroupsAndNullsLast()
        {
            var grid = Grid();
            using (Ui.Show(grid))
            {
                grid.Sort(grid.Columns["Age"], ListSortDirection.Ascending);
                // Ascending gives 30, 40, 50 and descending 50, 40, 30; Bob's null age is last
                // both times.
                Assert.Equal(new[] { "Cid", "Ann", "Dan", "Bob" }, Names(grid));
                grid.Sort(grid.Columns["Age"], ListSortDirection.Descending);
                Assert.Equal(new[] { "Dan", "Ann", "Cid", "Bob" }, Names(grid));

                Group(grid);
                grid.Sort(grid.Columns["Name"], ListSortDirection.Descending);
                // With Ward grouping on, the Name sort only reorders rows within each group: X
                // stays before Y, while X's members run Dan, Cid, Ann.
                Assert.Equal(new[] { "X (3)", "Dan", "Cid", "Ann", "Y (1)", "Bob" }, Names(grid));
            }
        }

        [Fact]
        public void ClickingAHeaderCollapsesAndExpandsItsMembers()
        {
            var grid = Grid();
            Group(grid);
            using (Ui.Show(grid))
            {
                // Column 1 of row 0 is a cell of the X header, and the click toggles that group.
                ClickCell(grid, 1, 0);
                Assert.True(((GridRow)grid.Rows[0]).Group.Collapsed);
                // Only X's members, rows 1 to 3, are hidden; both headers and Bob stay visible.
                Assert.Equal(new[] { true, false, false, false, true, true }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Visible));
                ClickCell(grid, 1, 0);
                Assert.All(grid.Rows.Cast<DataGridViewRow>(), r => Assert.True(r.Visible));
            }
        }

        [Fact]
        public void SelectionColumnComesFirstAndSingleSelectKeepsOneRowChecked()
        {
            var grid = Grid();
            Group(grid);
            using (Ui.Show(grid))
            {
                grid.SelectColumnMode = SelectColumnMode.SingleSelect;
                // The check-box column goes in at index 0, ahead of Name, while row 0 is still the
                // X header.
                Assert.IsType<DataGridViewCheckBoxColumn>(grid.Columns[0]);
                Assert.Equal("Ann", grid.Rows[1].Cells["Name"].Value);
                ClickCell(grid, 0, 1);
                ClickCell(grid, 0, 2);
                // In single mode, checking row 2 clears row 1.
                Assert.Equal(new object[] { false, true, false }, new[] { 1, 2, 3 }.Select(i => grid.Rows[i].Cells[0].Value));

                grid.SelectColumnMode = SelectColumnMode.MultiSelect;
                ClickCell(grid, 0, 1);
                ClickCell(grid, 0, 2);
                ClickCell(grid, 0, 3);
                ClickCell(grid, 0, 3);
                // Row 2 was checked before the switch, yet one more click leaves it checked, so
                // changing the mode cleared the boxes. Row 3's two clicks turn it on and off
                // again.
                Assert.Equal(new object[] { true, true, false }, new[] { 1, 2, 3 }.Select(i => grid.Rows[i].Cells[0].Value));

                grid.SelectColumnMode = SelectColumnMode.None;
                // Setting None removes the check-box column, so Name is back at index 0.
                Assert.Equal("Name", grid.Columns[0].Name);
                Assert.Equal("Ann", grid.Rows[1].Cells[0].Value);
            }
        }

        [Fact]
        public void GetRowIndexFindsDataRowsAndSkipsHeaders()
        {
            var grid = Grid();
            Group(grid);
            using (Ui.Show(grid))
            {
                // The Y header at row 4 is passed over and Bob's row 5 is matched. A missing name
                // gives -1, and null matches Bob's null Age.
                Assert.Equal(5, grid.GetRowIndex("Y", "Ward"));
                Assert.Equal(3, grid.GetRowIndex("Dan", "Name"));
                Assert.Equal(-1, grid.GetRowIndex("Eve", "Name"));
                Assert.Equal(5, grid.GetRowIndex(null, "Age"));
            }
        }
    }
}
