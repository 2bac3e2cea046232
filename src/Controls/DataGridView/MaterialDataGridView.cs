using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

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

        public SelectColumnMode SelectColumnMode { get; set; }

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

        private void ShowRows()
        {
            Rows.Clear();
            Rows.AddRange(_dataSourceManager.Rows.ToArray<DataGridViewRow>());
        }
    }
}
