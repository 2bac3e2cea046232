using System;
using System.Windows.Forms;

namespace EMR.Winform.Controls.DataGridView
{
    /// <summary>
    ///     表格行分组
    /// </summary>
    public interface IGridGroup : ICloneable, IComparable
    {
        /// <summary>
        ///     分组行显示的文本
        /// </summary>
        string Text { get; }

        /// <summary>
        ///     分组的值
        /// </summary>
        object Value { get; set; }

        /// <summary>
        ///     指示分组是否折叠 false:表示已展开 true:折叠
        /// </summary>
        bool Collapsed { get; set; }

        /// <summary>
        ///     该组里包括的行数
        /// </summary>
        int ItemCount { get; set; }

        /// <summary>
        ///     分组行的高度
        /// </summary>
        int Height { get; set; }

        /// <summary>
        ///     当前分组所属的列
        /// </summary>
        DataGridViewColumn Column { get; set; }

        /// <summary>
        ///     分组的排序方向
        /// </summary>
        SortOrder SortOrder { get; set; }
    }
}
