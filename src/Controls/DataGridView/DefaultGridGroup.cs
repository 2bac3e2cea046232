/*
 * Holds one group of grid rows: its value, member count, header height, column and direction.
 * DataSourceManager clones a template instance once per distinct value. It then calls CompareTo
 * with a cell value to decide whether the next row still belongs to the same group, where only a
 * result of 0 matters.
 */
using System;
using System.Windows.Forms;

namespace EMR.Winform.Controls.DataGridView
{
    /// <summary>
    ///     表格行分组信息
    /// </summary>
    public class DefaultGridGroup : IGridGroup
    {
        #region 属性

        /// <summary>
        /// 默认值：分组值(个数)
        /// </summary>
        public virtual string Text => string.Format("{0} ({1})", Value, ItemCount);

        /// <summary>
        ///     分组的值
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        ///     指示分组是否折叠 false:表示已展开 true:折叠
        /// </summary>
        public bool Collapsed { get; set; }

        /// <summary>
        ///     该组里包括的行数
        /// </summary>
        public int ItemCount { get; set; }

        /// <summary>
        ///     分组行的高度
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        ///     当前分组所属的列
        /// </summary>
        public DataGridViewColumn Column { get; set; }

        /// <summary>
        ///     分组的排序方向
        /// </summary>
        public SortOrder SortOrder { get; set; }
        #endregion

        #region 构造函数

        public DefaultGridGroup()
        {
            // Every group starts at the shared default height, and FillRows uses this Height for
            // header rows.
            Height = DataGridViewDefaultStyle.GroupRowHeight;
        }
        #endregion

        #region 实现IComparable的排序方法

        public int CompareTo(object obj)
        {
            // Only Ascending gives 1; None and Descending both reverse the result.
            var sortModifier = SortOrder == SortOrder.Ascending ? 1 : -1;
            //默认两者想相等
            var result = 0;
            //可以简单的把自己当成x,传递过来的参数当做y
            var Value = this.Value;
            // A null or DBNull group value is greater than any real value, and a real value is
            // less than null, whatever the direction. When both are null, none of the type checks
            // below match, so the result is 0.
            if ((Value == null || Value == DBNull.Value) &&
                (obj != null && obj != Convert.DBNull))
            {
                result = 1;
            }
            else if ((Value != null && Value != DBNull.Value) &&
                     (obj == null || obj == Convert.DBNull))
            {
                result = -1;
            }
            else
            {
                //下面根据不同类型实现自己的比较算法
                if (Value is string)
                {
                    // Every branch casts obj to Value's type, so obj must have that type; a type
                    // with no branch compares as 0, which makes all such values fall into one
                    // group.
                    if (obj != null)
                        result = string.CompareOrdinal(Value.ToString(), obj.ToString()) * sortModifier;
                }
                else if (Value is DateTime)
                {
                    if (obj != null)
                        result = ((DateTime)Value).CompareTo((DateTime)obj) * sortModifier;
                }
                else if (Value is Int32 || Value is Enum)
                {
                    // Enum values are unboxed as int, which requires an int-based enum.
                    if (obj != null)
                        result = ((int)Value).CompareTo((int)obj) * sortModifier;
                }
                else if (Value is bool)
                {
                    var b1 = (bool)Value;
                    // A null obj counts as false here, while the other branches leave 0. For
                    // example, ascending true against false gives 1, and descending gives -1.
                    var b2 = obj != null && (bool)obj;
                    result = (b1 == b2 ? 0 : (b1 ? 1 : -1)) * sortModifier;
                }
                else if (Value is float)
                {
                    if (obj != null)
                    {
                        var f1 = (float)Value;
                        var f2 = (float)obj;
                        // The explicit greater and less tests give 0 for equal values; with
                        // double, a NaN on either side also gives 0.
                        result = (f1 > f2 ? 1 :
                            f1 < f2 ? -1 : 0) * sortModifier;
                    }
                }
                else if (Value is double)
                {
                    if (obj != null)
                    {
                        var f1 = (double)Value;
                        var f2 = (double)obj;
                        result = (f1 > f2 ? 1 :
                            f1 < f2 ? -1 : 0) * sortModifier;
                    }
                }
                else if (Value is decimal)
                {
                    if (obj != null)
                    {
                        var f1 = (decimal)Value;
                        var f2 = (decimal)obj;
                        result = (f1 > f2 ? 1 :
                            f1 < f2 ? -1 : 0) * sortModifier;
                    }
                }
                else if (Value is long)
                {
                    if (obj != null)
                    {
                        var f1 = (long)Value;
                        var f2 = (long)obj;
                        result = (f1 > f2 ? 1 :
                            f1 < f2 ? -1 : 0) * sortModifier;
                    }
                }
                else if (Value is TimeSpan)
                {
                    if (obj != null)
                    {
                        var f1 = (TimeSpan)Value;
                        var f2 = (TimeSpan)obj;
                        result = (f1 > f2 ? 1 :
                            f1 < f2 ? -1 : 0) * sortModifier;
                    }
                }
            }
            return result;
        }
        #endregion

        #region 克隆方法
        public object Clone()
        {
            // Returns a new instance so that each group can hold its own ItemCount; Column refers
            // to the same column object, and the other values are copied as they are.
            return new DefaultGridGroup()
            {
                Value = Value,
                Collapsed = Collapsed,
                ItemCount = ItemCount,
                Height = Height,
                Column = Column,
                SortOrder = SortOrder,
            };
        }
        #endregion
    }
}
