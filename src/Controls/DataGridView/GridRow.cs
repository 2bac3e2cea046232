using System.Windows.Forms;

namespace EMR.Winform.Controls.DataGridView
{
    /// <summary>
    ///     表格行：一行数据或一个分组行
    /// </summary>
    public class GridRow : DataGridViewRow
    {
        internal DataSourceRow DataSourceRow { get; set; }

        /// <summary>
        ///     所属分组，分组行与其成员行共用同一个对象
        /// </summary>
        public IGridGroup Group { get; set; }

        public bool IsGroupRow { get; set; }

        /// <summary>
        ///     The object this row was made from.
        /// </summary>
        public new object DataBoundItem => DataSourceRow?.BoundItem;
    }
}
