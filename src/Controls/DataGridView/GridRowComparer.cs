/*
 * Compares two DataSourceRows by reading one property, named at construction, from each row's
 * BoundItem through reflection, then ordering the two values according to their type.
 * DataSourceManager uses it both to order rows by the grouping property and to sort members inside
 * groups.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace EMR.Winform.Controls.DataGridView
{
    /// <summary>
    ///     表格行比较器
    /// </summary>
    internal class GridRowComparer : IComparer
    {
        #region 字段
        /// <summary>
        /// Read from the bound object, not from the formatted cell, so enum columns sort by their
        /// underlying number rather than their Description text.
        /// </summary>
        private readonly string _dataPropertyName;
        private readonly ListSortDirection _sortOrder;
        #endregion

        #region 构造函数
        public GridRowComparer(string dataPropertyName, ListSortDirection sortOrder)
        {
            _dataPropertyName = dataPropertyName;
            _sortOrder = sortOrder;
        }
        #endregion

        #region 实现IComparer的排序方法
        public int Compare(object x, object y)
        {
            //默认两者相等
            var result = 0;

            var sortModifier = _sortOrder == ListSortDirection.Ascending ? 1 : -1;

            try
            {
                var x1 = ((DataSourceRow)x)?.BoundItem;
                var y1 = ((DataSourceRow)y)?.BoundItem;
                // GetProperty returns null for an unknown property name, so the GetValue call then
                // fails and ends up in the catch below.
                var o1 = x1.GetType().GetProperty(_dataPropertyName).GetValue(x1, null);
                var o2 = y1.GetType().GetProperty(_dataPropertyName).GetValue(y1, null);
                // Null and DBNull always sort after real values in both directions, because these
                // results are not multiplied by sortModifier. For example, ascending on 3, null, 1
                // gives 1, 3, null, and descending gives 3, 1, null.
                if ((o1 == null || o1 == DBNull.Value) && (o2 != null && o2 != DBNull.Value))
                {
                    result = 1;
                }
                else if (o1 != null && o1 != DBNull.Value)
                {
                    if (o2 == null || o2 == DBNull.Value)
                        result = -1;
                    else
                    {
                        //下面根据不同类型实现自己的比较算法
                        if (o1 is string)
                        {
                            // Ordinal comparison uses character codes, so uppercase sorts before
                            // lowercase and culture rules are ignored.
                            result = string.CompareOrdinal(o1.ToString(), o2.ToString()) * sortModifier;
                        }
                        else if (o1 is DateTime)
                        {
                            result = ((DateTime)o1).CompareTo((DateTime)o2) * sortModifier;
                        }
                        else if (o1 is int || o1 is Enum)
                        {
                            // Both values are unboxed by o1's type; an o2 of a different type, or
                            // an enum whose underlying type is not int, fails the cast.
                            result = ((int)o1).CompareTo((int)o2) * sortModifier;
                        }
                        else if (o1 is bool)
                        {
                            var b1 = (bool)o1;
                            var b2 = (bool)o2;
                            result = (b1 == b2 ? 0 : (b1 ? 1 : -1)) * sortModifier;
                        }
                        else if (o1 is float)
                        {
                            var f1 = (float)o1;
                            var f2 = (float)o2;
                            result = (f1 > f2 ? 1 :
                                f1 < f2 ? -1 : 0) * sortModifier;
                        }
                        else if (o1 is double)
                        {
                            var f1 = (double)o1;
                            var f2 = (double)o2;
                            result = (f1 > f2 ? 1 :
                                f1 < f2 ? -1 : 0) * sortModifier;
                        }
                        else if (o1 is decimal)
                        {
                            var f1 = (decimal)o1;
                            var f2 = (decimal)o2;
                            result = (f1 > f2 ? 1 :
                                f1 < f2 ? -1 : 0) * sortModifier;
                        }
                        else if (o1 is long)
                        {
                            var f1 = (long)o1;
                            var f2 = (long)o2;
                            result = (f1 > f2 ? 1 :
                                f1 < f2 ? -1 : 0) * sortModifier;
                        }
                        else if (o1 is TimeSpan)
                        {
                            var f1 = (TimeSpan)o1;
                            var f2 = (TimeSpan)o2;
                            result = (f1 > f2 ? 1 :
                                f1 < f2 ? -1 : 0) * sortModifier;
                        }
                    }
                }
                // Types with no branch, and two nulls, leave 0, so those rows have no defined
                // order relative to each other.
                return result;
            }
            catch (Exception e)
            {
                // Any failure, such as a bad cast or a missing property, is wrapped with this
                // comparer's ToString in the message and the original exception as the inner
                // exception.
                throw new Exception("GridRowComparer: " + this, e);
            }
        }
        #endregion
    }
}
