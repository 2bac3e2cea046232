using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EMR.Winform.Theme;

namespace EMR.Winform.Controls.DataGridView
{
    /// <summary>
    ///     Material样式表格：数据源经DataSourceManager排序、分组后显示
    /// </summary>
    public class MaterialDataGridView : System.Windows.Forms.DataGridView
    {
        private readonly DataSourceManager _dataSourceManager;

        public MaterialDataGridView()
        {
            // The rows are cloned from this template, so it is set before the style sizes it.
            RowTemplate = new GridRow();
            DataGridViewDefaultStyle.Init(this);
            _dataSourceManager = new DataSourceManager(this);
        }

        private SelectColumnMode _selectColumnMode;

        /// <summary>
        ///     选择列模式：单选或多选时首列为勾选列，None时移除
        /// </summary>
        public SelectColumnMode SelectColumnMode
        {
            get => _selectColumnMode;
            set
            {
                _selectColumnMode = value;
                var column = Columns[DataSourceManager.SelectColumnName];
                if (value == SelectColumnMode.None)
                {
                    if (column != null) Columns.Remove(column);
                }
                else if (column == null)
                {
                    // Read-only, so that a click toggles the value here and not through editing.
                    Columns.Insert(0, new DataGridViewCheckBoxColumn
                    {
                        Name = DataSourceManager.SelectColumnName,
                        HeaderText = string.Empty,
                        Width = 30,
                        ReadOnly = true
                    });
                }
                // The rows hold one value per column, so they are rebuilt for the new columns.
                if (DataSource != null) RefreshDataSource();
            }
        }

        /// <summary>
        ///     数据源，设置后立即生成行
        /// </summary>
        [Browsable(false)]
        public new IList DataSource
        {
            get => _dataSourceManager.DataSource;
            set
            {
                _dataSourceManager.DataSource = value;
                ShowRows();
            }
        }

        public new void Sort(DataGridViewColumn column, ListSortDirection direction)
        {
            _dataSourceManager.Sort(column, direction);
            ShowRows();
        }

        public void Group(IGridGroup grouper, DataGridViewColumn column, ListSortDirection direction = ListSortDirection.Ascending)
        {
            _dataSourceManager.Group(grouper, column, direction);
            ShowRows();
        }

        public void RefreshDataSource()
        {
            _dataSourceManager.RefreshDataSource();
            ShowRows();
        }

        /// <summary>
        ///     The index of the first data row whose bound object has propertyName equal to value,
        ///     or -1.
        /// </summary>
        public int GetRowIndex(object value, string propertyName)
        {
            return _dataSourceManager.GetRowIndex(value, propertyName);
        }

        /// <summary>
        ///     A click on a group header collapses or expands its members; a click in the selection
        ///     column checks or unchecks the row, and in SingleSelect unchecks the others.
        /// </summary>
        protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseClick(e);
            if (e.RowIndex < 0 || !(Rows[e.RowIndex] is GridRow row)) return;
            if (row.IsGroupRow)
            {
                row.Group.Collapsed = !row.Group.Collapsed;
                foreach (GridRow member in Rows)
                {
                    if (!member.IsGroupRow && member.Group == row.Group) member.Visible = !row.Group.Collapsed;
                }
            }
            else if (e.ColumnIndex >= 0 && Columns[e.ColumnIndex].Name == DataSourceManager.SelectColumnName)
            {
                var isChecked = !(bool)row.Cells[e.ColumnIndex].Value;
                if (isChecked && SelectColumnMode == SelectColumnMode.SingleSelect)
                {
                    foreach (GridRow other in Rows)
                    {
                        if (!other.IsGroupRow) other.Cells[e.ColumnIndex].Value = false;
                    }
                }
                row.Cells[e.ColumnIndex].Value = isChecked;
            }
        }

        /// <summary>
        ///     A group header is drawn as one band across the row with its group's text.
        /// </summary>
        protected override void OnRowPrePaint(DataGridViewRowPrePaintEventArgs e)
        {
            base.OnRowPrePaint(e);
            if (!(Rows[e.RowIndex] is GridRow row) || !row.IsGroupRow) return;
            var theme = ThemeManager.Instance.Theme;
            var bounds = e.RowBounds;
            using (var back = new SolidBrush(theme.BaseLine.Background))
            using (var fore = new SolidBrush(theme.TextColor.PrimaryText))
            using (var line = new Pen(theme.BaseLine.Seperator))
            using (var sf = new StringFormat { LineAlignment = StringAlignment.Center })
            {
                e.Graphics.FillRectangle(back, bounds);
                DrawHelper.DrawArrow(e.Graphics, new Rectangle(bounds.X, bounds.Y, 24, bounds.Height), row.Group.Collapsed ? ArrowDirection.Right : ArrowDirection.Down);
                e.Graphics.DrawString(row.Group.Text, Font, fore, new Rectangle(bounds.X + 24, bounds.Y, bounds.Width - 24, bounds.Height), sf);
                e.Graphics.DrawLine(line, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
            }
            e.Handled = true;
        }

        private void ShowRows()
        {
            Rows.Clear();
            Rows.AddRange(_dataSourceManager.Rows.ToArray<DataGridViewRow>());
        }
    }
}
