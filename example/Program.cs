/*
 * Builds one form holding a text button, combo box, navigation bar, tab selector over a tab
 * control, time picker, calendar, scheduler, grid and pager, then runs it. The static Schedule
 * list is state shared by the scheduler handlers: ResolveScheduleItems reads it, while the moved
 * and new-item handlers write to it, so the next query shows the change. The grid binds Patient
 * objects, groups them by ward, and then gains a selection column. The button registers a
 * translation dictionary with LocalizationManager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EMR.Winform.Controls;
using EMR.Winform.Controls.DataGridView;

namespace EMR.Winform.Example
{
    /// <summary>
    /// Shows the library's controls on one form; each handled event writes one console line.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Row object for the grid; each column's DataPropertyName names one of these properties.
        /// </summary>
        public class Patient
        {
            public string Name { get; set; }
            public string Ward { get; set; }
            public ScheduleImportGrade Grade { get; set; }
        }

        /// <summary>
        /// Filtered by StartTime in ResolveScheduleItems and updated by the ScheduleItemMoved and
        /// NewScheduleItem handlers.
        /// </summary>
        private static readonly List<ScheduleItem> Schedule = new List<ScheduleItem>();

        [STAThread]
        public static void Main()
        {
            // Called before any control is created, so the controls pick up visual styles.
            Application.EnableVisualStyles();
            var form = new Form { Text = "EMR.Winform example", ClientSize = new Size(1200, 760), BackColor = Color.White };

            var button = new MaterialTextButton { Text = "English", Bounds = new Rectangle(10, 10, 120, 30) };
            button.Click += (s, e) =>
            {
                // Each pair maps a key string to the English text given beside it.
                LocalizationManager.AddTranslationSource(new Dictionary<string, string>
                {
                    { "今天", "Today" }, { "最近7天", "Last 7 days" }, { "最近30天", "Last 30 days" }, { "本月", "This month" },
                    { "上个月", "Last month" }, { "待完成", "To do" }, { "已完成", "Done" }, { "已逾期", "Overdue" },
                    { "移动到这里", "Move here" }, { "在这里创建", "Create here" }, { "请选择", "Choose" },
                    { "首页", "First" }, { "上页", "Previous" }, { "下页", "Next" }, { "尾页", "Last" }
                });
                Console.WriteLine("TextButton clicked: English translations loaded");
            };

            var comboBox = new MaterialComboBox { Bounds = new Rectangle(10, 50, 200, 25) };
            foreach (var text in new[] { "Morning", "Afternoon", "Night" })
            {
                comboBox.Items.Add(new MaterialItem { Text = text, Name = text });
            }
            // Adds one image button; ButtonsClicked reports the clicked button's index, here 0.
            comboBox.Buttons.Add(SystemIcons.Information.ToBitmap());
            comboBox.SelectedIndexChanged += (s, e) => Console.WriteLine("ComboBox SelectedIndexChanged: " + comboBox.SelectedItem.Text);
            comboBox.ButtonsClicked += index => Console.WriteLine("ComboBox ButtonsClicked: " + index);

            var navigation = new MaterialButtonNavigation { Bounds = new Rectangle(10, 85, 360, 32), ItemDockStyle = ItemDockStyle.Near, BackColor = Color.White };
            for (var i = 1; i <= 6; i++)
            {
                navigation.Items.Add(new MaterialItem { Text = "Page " + i, Name = "page" + i });
            }
            navigation.SelectedIndexChanged += (s, e) => Console.WriteLine("Navigation SelectedIndexChanged: " + navigation.SelectedItem.Text);

            var tabControl = new MaterialTabControl { Bounds = new Rectangle(10, 170, 360, 60) };
            foreach (var text in new[] { "Orders", "Notes", "Results" })
            {
                tabControl.TabPages.Add(new TabPage(text) { BackColor = Color.White });
            }
            // The selector sits above the tab control and draws its headers, since
            // MaterialTabControl shrinks its own header strip to one pixel.
            var tabSelector = new MaterialTabSelector { Bounds = new Rectangle(10, 125, 360, 40), BaseTabControl = tabControl, AllowClose = true };
            tabControl.SelectedIndexChanged += (s, e) => Console.WriteLine("Tab SelectedIndexChanged: " + tabControl.SelectedIndex);
            tabSelector.TabHeaderClosing += (index, args) => Console.WriteLine("Tab closing: " + index);

            var timePicker = new MaterialTimePicker { Location = new Point(10, 240), IsShowSecond = true };
            timePicker.EditorValueChanged += (s, e) => Console.WriteLine("TimePicker EditorValueChanged: " + timePicker.Time.GetFormatString(true));

            var calendar = new MaterialCalendar { Location = new Point(10, 275) };
            calendar.DateSelected += (s, e) => Console.WriteLine("Calendar DateSelected: " + calendar.Date.ToString("yyyy-MM-dd"));

            var scheduler = CreateScheduler();
            var grid = CreateGrid();
            var pager = new MaterialDataGridViewPager { Bounds = new Rectangle(390, 730, 800, 27) };
            // Passes 3 and 1 in the positions the PageChanged handler fills with PageCount and
            // CurrentIndex.
            pager.RefreshControl(3, 1, 60);
            pager.PageChanged += (s, e) =>
            {
                // Redraws with the unchanged page count and the new current index.
                pager.RefreshControl(pager.PageCount, pager.CurrentIndex, 60);
                Console.WriteLine("Pager PageChanged: " + pager.CurrentIndex);
            };

            // The tab selector and its tab control are added separately; the selector only holds a
            // reference through BaseTabControl.
            form.Controls.AddRange(new Control[] { button, comboBox, navigation, tabSelector, tabControl, timePicker, calendar, scheduler, grid, pager });
            Application.Run(form);
        }

        private static MaterialSchedulerControl CreateScheduler()
        {
            // Steps back to this week's Monday: DayOfWeek counts Sunday as 0, so Sunday gives
            // (0+6)%7 = 6 days back and Wednesday gives (3+6)%7 = 2.
            var monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
            Schedule.Add(new ScheduleItem { Subject = "Ward round", StartTime = monday.AddHours(9), EndTime = monday.AddHours(10) });
            Schedule.Add(new ScheduleItem { Subject = "Surgery", StartTime = monday.AddDays(2).AddHours(10), EndTime = monday.AddDays(2).AddHours(12), ScheduleImportGrade = ScheduleImportGrade.Very });
            Schedule.Add(new ScheduleItem { Subject = "Report", StartTime = monday.AddDays(4).AddHours(14), EndTime = monday.AddDays(4).AddHours(15), ScheduleState = ScheduleState.Complete });

            // Date = DateTime.Today, so the three items seeded for this week fall inside the first
            // queried range.
            var scheduler = new MaterialSchedulerControl { Bounds = new Rectangle(390, 10, 800, 420), AllowDrop = true, HalfHourHeight = 30, Date = DateTime.Today };
            // The control adds a pending new item to the list it gets, so it gets a copy.
            scheduler.ResolveScheduleItems += (s, e) => Schedule.Where(i => i.StartTime >= e.StartDate && i.StartTime < e.EndDate).ToList();
            // Only logs; Cancel on the arguments is left unset.
            scheduler.ScheduleItemMoving += (s, e) => Console.WriteLine("ScheduleItemMoving: " + Describe(e.ScheduleItem));
            scheduler.ScheduleItemMoved += (s, e) =>
            {
                // Looks the item up by Id in Schedule; First throws InvalidOperationException if
                // no item has that Id.
                var item = Schedule.First(i => i.Id == e.ScheduleItem.Id);
                // Writes the new times back so later ResolveScheduleItems queries return the moved
                // position.
                item.StartTime = e.ScheduleItem.StartTime;
                item.EndTime = e.ScheduleItem.EndTime;
                Console.WriteLine("ScheduleItemMoved: " + Describe(item));
            };
            scheduler.NewScheduleItem += (s, e) =>
            {
                // Built from the title and range the scheduler reports, then stored so later
                // queries covering StartDate include it.
                var item = new ScheduleItem { Subject = e.Title, StartTime = e.StartDate, EndTime = e.EndDate };
                Schedule.Add(item);
                Console.WriteLine("NewScheduleItem: " + Describe(item));
            };
            return scheduler;
        }

        private static string Describe(ScheduleItem item)
        {
            // Gives text such as "Ward round Mon 09:00-10:00"; the day name in "ddd" follows the
            // current culture.
            return item.Subject + " " + item.StartTime.ToString("ddd HH:mm") + "-" + item.EndTime.ToString("HH:mm");
        }

        private static MaterialDataGridView CreateGrid()
        {
            var grid = new MaterialDataGridView { Bounds = new Rectangle(390, 440, 800, 285) };
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Name", HeaderText = "Name", DataPropertyName = "Name", Width = 250 });
            // Held in a variable because Group takes it both as the grouper's column and as the
            // sort column.
            var ward = new DataGridViewTextBoxColumn { Name = "Ward", HeaderText = "Ward", DataPropertyName = "Ward", Width = 250 };
            grid.Columns.Add(ward);
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Grade", HeaderText = "Grade", DataPropertyName = "Grade", Width = 250 });
            // Setting DataSource builds the rows at once through DataSourceManager.
            grid.DataSource = new List<Patient>
            {
                new Patient { Name = "Li Lei", Ward = "Cardiology", Grade = ScheduleImportGrade.Very },
                new Patient { Name = "Han Meimei", Ward = "Surgery", Grade = ScheduleImportGrade.Normaly },
                new Patient { Name = "Wang Fang", Ward = "Cardiology", Grade = ScheduleImportGrade.Fairly },
                new Patient { Name = "Zhang Wei", Ward = "Surgery", Grade = ScheduleImportGrade.Fairly },
                new Patient { Name = "Liu Yang", Ward = "Neurology", Grade = ScheduleImportGrade.Normaly }
            };
            // Groups the five patients by Ward, ascending, and rebuilds the rows.
            grid.Group(new DefaultGridGroup { Column = ward }, ward, ListSortDirection.Ascending);
            // Inserts the check box column at index 0, and because DataSource is already set,
            // rebuilds the rows for the new column set.
            grid.SelectColumnMode = SelectColumnMode.MultiSelect;
            return grid;
        }
    }
}
