/*
 * Turns a bound list into the grid's row objects, optionally grouped and sorted. Setting
 * DataSource, or calling RefreshDataSource, Sort or Group, rebuilds everything through
 * InitDataSource. Each item becomes a DataSourceRow of per-column values, and rows are ordered by
 * the group comparer with a header row inserted before each run of equal group values. Members are
 * then sorted inside each group, and FillRows clones the grid's row template into Rows. Sort and
 * group settings live in fields, so they stay in force for every later rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace EMR.Winform.Controls.DataGridView
{
    /// <summary>
    ///     数据源管理 先举出个例子，比如数据集里有10000条数据 DataSource.Count==10000
    ///     首先有一个属性存储这10000条数据，姑且叫SourceRows ArrayList DataSourceRows
    ///     在分组状态时，需要按顺序插入分组行，所以首先按照分组值排序，然后遍历DataSource
    ///     ，每次创建1个GridRow，然后插入行，后面差几行创建几行，
    ///     在需要重新分组的时候就分组 不需要时，就清空原有的，然后重新创建 GridView.Rows
    ///     即 SourceRows = {物理老师、语文老师、数学老师}
    ///     DataSource ={物理1班学生，数学2班学生，语文2班学生,数学1班学生，语文1班学生，物理2班学生}
    ///     可以直接对SourceRows进行排序或者分组
    /// 
    ///     首先排序得出的结果： SourceRows={
    ///     物理1班学生，
    ///     物理2班学生,
    ///     数学1班学生，
    ///     数学2班学生，
    ///     语文1班学生,
    ///     语文2班学生,
    ///     }
    ///     该结果还不是最终结果，最终要和分组的结果联合排序 比如按照物理老师，语文老师，数学老师的顺序
    ///     分组，再排序
    /// 
    ///     如果分组值一样，就递增 Group.Count
    ///     {
    ///     物理老师（2）,
    ///     物理1班学生，
    ///     物理2班学生,
    ///     
    ///     数学老师（2）,
    ///     数学1班学生，
    ///     数学2班学生，
    /// 
    ///     语文老师（2）,
    ///     语文1班学生,
    ///     语文2班学生
    ///     }
    /// 
    ///     另外，排序可以分为2步 1：先排学生的班级 2：再分组置顶
    /// 
    /// </summary>
    internal class DataSourceManager
    {
        #region Fields

        /// <summary>
        /// The caller's list, which every rebuild reads again; Sort and Group therefore need it
        /// assigned first, because a foreach over null throws.
        /// </summary>
        private IList _ds;
        /// <summary>
        /// Template group; a clone is made for each distinct value so that every header keeps its
        /// own ItemCount.
        /// </summary>
        private IGridGroup _grouper;
        /// <summary>
        /// Orders rows by the grouping column's property so that equal values sit next to each
        /// other before headers are inserted.
        /// </summary>
        private GridRowComparer _groupComparer;
        /// <summary>
        /// Orders member rows; when grouping is active it is applied only within each group's
        /// range.
        /// </summary>
        private GridRowComparer _sortComparer;
        /// <summary>
        /// A column with this name receives false in every data row instead of a property value.
        /// </summary>
        internal const string SelectColumnName = "Material_Selection_CheckBox_Column";
        #endregion

        public DataGridViewColumnCollection Columns => GridView.Columns;

        /// <summary>
        /// Built by FillRows with one GridRow per DataSourceRows entry, group headers included, so
        /// its indexes also count header rows.
        /// </summary>
        public List<GridRow> Rows { get; }

        /// <summary>
        /// Per-row values in display order; when grouped, header rows (IsGroup true) are
        /// interleaved with their member rows.
        /// </summary>
        public ArrayList DataSourceRows { get; private set; }

        public MaterialDataGridView GridView { get; }

        public IList DataSource
        {
            get { return _ds; }
            // Any assignment, even of the same list, rebuilds columns, rows and grouping straight
            // away.
            set
            {
                _ds = value;
                InitDataSource();
            }
        }

        private bool IsGroup => _grouper != null && _groupComparer != null;
        private bool IsSort => _sortComparer != null;

        public DataSourceManager(MaterialDataGridView gridView)
        {
            GridView = gridView;
            Rows = new List<GridRow>();
        }


        /// <summary>
        ///     数据源初始化
        /// </summary>
        private void InitDataSource()
        {
            // Order matters: values are read per column first, members are sorted only after the
            // headers are placed and only between them, and FillRows needs the final order.
            InitColumn();
            DataSourceRows = ResovleDataSourceRows();
            SortSourceRows();
            FillRows();
        }

        /// <summary>
        ///     解析原数据源为指定数据类型ArrayList {DataSourceRow}
        /// </summary>
        /// <returns></returns>
        private ArrayList ResovleDataSourceRows()
        {
            var dsrows = new ArrayList();
            foreach (var item in _ds)
            {
                // Holds one value per grid column in column order, so dr[j] matches Columns[j] in
                // FillRows.
                var dr = new DataSourceRow(item);
                //添加一行原始数据
                foreach (DataGridViewColumn col in Columns)
                {

                    //如果该列是一个checkBox列
                    if (col.Name == SelectColumnName)
                    {
                        dr.Add(false);
                        continue;
                    }
                    //如果该列未设置关联属性，则清空 并且继续执行
                    if (string.IsNullOrEmpty(col.DataPropertyName))
                    {
                        // Storing null keeps the position, so later indexes still line up with the
                        // columns.
                        dr.Add(null);
                        continue;
                    }

                    //获取原始数据
                    var value =
                        item.GetType().InvokeMember(col.DataPropertyName,
                            BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty, null, item, null);
                    // 根据枚举特性获取显示文本值
                    var newvalue = GetFormatValue(value);
                    dr.Add(newvalue);
                }
                dsrows.Add(dr);
            }

            //如果没有分组，则不走后续流程
            if (!IsGroup) return dsrows;

            // Sorting by the group property first puts equal values together, and the single pass
            // below relies on this to open a new group only when the value changes.
            dsrows.Sort(_groupComparer);
            //存放插入分组行之后的数据
            IGridGroup group = null;
            var sourceRows = new ArrayList();
            //循环插入分组行
            foreach (DataSourceRow dr in dsrows)
            {
                //获取当前分组列的值
                var groupValue = dr[_grouper.Column.Index];
                // The value is the formatted cell value, for example an enum's Description text.
                // With sorted values A, A, B: the first A opens a group and a header, the second A
                // raises its ItemCount to 2, and B opens a second group. The output is headerA,
                // a1, a2, headerB, b1.
                if (group != null && group.CompareTo(groupValue) == 0)
                {
                    //如果是同一组 则递增数量
                    group.ItemCount++;
                }
                else
                {
                    //必须使用克隆，因为要赋值不同的隔组数量 ItemCount
                    group = (IGridGroup)_grouper.Clone();
                    // DefaultGridGroup.Clone copies ItemCount, so with that type counting starts
                    // from the template's own count.
                    group.Value = groupValue;
                    group.ItemCount++;
                    // The header row's BoundItem is the group value itself, and it has no
                    // per-column values.
                    sourceRows.Add(new DataSourceRow(groupValue) { IsGroup = true, GridGroup = group });
                }
                // The header and its members share one group object, so every later ItemCount
                // increment is seen through all of them.
                dr.GridGroup = group;
                sourceRows.Add(dr);
            }
            return sourceRows;
        }

        /// <summary>
        /// 帮助方法，用来解析枚举、获取枚举中的特性描述并且覆盖原值
        /// </summary>
        /// <param name="cellValue"></param>
        /// <returns></returns>
        private object GetFormatValue(object cellValue)
        {
            // 为null不能处理，只能为枚举
            if (cellValue == null) return null;
            // 判断是否为枚举
            var type = cellValue.GetType();
            if (!type.IsEnum)
                return cellValue;

            //根据枚举的值，获取枚举名称
            var enumName = Enum.GetName(type, cellValue);

            // 枚举值没有对应的名称时，直接输出原值
            if (enumName == null)
                return cellValue;

            //使用反射获取枚举中的Description属性
            var fieldInfo = type.GetField(enumName);

            // A named enum member without a Description attribute keeps its value.
            if (!(Attribute.GetCustomAttribute(fieldInfo, typeof(DescriptionAttribute)) is
                DescriptionAttribute descriptionAttribute)) return cellValue;
            // The cell then holds a string instead of the enum; sorting is not affected, because
            // GridRowComparer reads the bound item's property.
            return descriptionAttribute.Description;
        }

        /// <summary>
        ///     加载列
        /// </summary>
        private void InitColumn()
        {
            foreach (DataGridViewColumn col in Columns)
            {
                // Turns off the grid's own header-click sorting; ordering comes from Sort and
                // Group instead.
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
            }
        }

        /// <summary>
        ///     对DataSourceRows排序，分组时在各分组内排序
        /// </summary>
        private void SortSourceRows()
        {
            if (!IsSort)
                return;
            if (!IsGroup)
            {
                DataSourceRows.Sort(_sortComparer);
            }
            else
            {
                var startIndex = 0;//记录开始的位置
                // Walks to each header or to the end, sorting the members between the previous
                // header and the current position. Example [G0, a, b, c, G4, d, e]: at 0 the
                // length is 0 and nothing is sorted, at 4 rows 1..3 are sorted, and at 6 (the last
                // row) the length is 6-5+1 = 2, so rows 5..6 are sorted.
                for (var i = 0; i < DataSourceRows.Count; i++)
                {
                    var item = (DataSourceRow)DataSourceRows[i];
                    var isLast = i == DataSourceRows.Count - 1;
                    if (!item.IsGroup && !isLast)
                        continue;
                    //到这里 表示当前行是一个分组行或者最后一行
                    //计算需要排序的长度
                    // e.g. header at 0, members 1..3, header at 4: start 1, length 4 - 1 = 3,
                    // members only.
                    var length = i - startIndex;
                    if (isLast)
                        length += 1;//最后一行，需要+1
                    // A single member needs no sort; a header found at startIndex, with length 0,
                    // also lands here.
                    if (length <= 1)
                    {
                        //只有一行数据时，只记录分组行信息
                        startIndex = i + 1;
                        continue;
                    }
                    //对指定的范围进行排序
                    DataSourceRows.Sort(startIndex, length, _sortComparer);
                    startIndex = i + 1;//标记下一个开始位置
                }
            }
        }

        /// <summary>
        ///     将数据源样本放入方格中
        /// </summary>
        private void FillRows()
        {
            Rows.Clear();
            // Each row is a clone of this template, so the cast requires the grid's RowTemplate to
            // be a GridRow; its height and style start from the template, and group rows then
            // override the height.
            var rowTemp = GridView.RowTemplate;
            foreach (DataSourceRow dr in DataSourceRows)
            {
                var rt = (GridRow)rowTemp.Clone();
                rt.DataSourceRow = dr;
                rt.Group = dr.GridGroup;
                //如果是分组行
                if (dr.IsGroup)
                {
                    rt.IsGroupRow = true;
                    rt.Height = dr.GridGroup.Height;
                    // Group rows get only the group value cell, placed after a false checkbox cell
                    // when a selection column is shown.
                    var row = GridView.SelectColumnMode == SelectColumnMode.None
                        ? new object[] { dr.GridGroup.Value }
                        : new object[] { false, dr.GridGroup.Value };
                    rt.CreateCells(GridView, row);
                }
                else
                {
                    for (var j = 0; j < Columns.Count; j++)
                    {
                        // Cells are cloned from each column's template, so every cell's type
                        // matches its column.
                        var d = (DataGridViewCell)Columns[j].CellTemplate.Clone();
                        d.Value = dr[j];
                        rt.Cells.Add(d);
                    }
                }
                Rows.Add(rt);
            }
        }

        /// <summary>
        ///     刷新DataSource
        /// </summary>
        public void RefreshDataSource()
        {
            // Reads the same list again and keeps the current sort and grouping.
            InitDataSource();
        }

        /// <summary>
        ///     排序
        /// </summary>
        /// <param name="col"></param>
        /// <param name="sortDirection"></param>
        public void Sort(DataGridViewColumn col, ListSortDirection sortDirection = ListSortDirection.Ascending)
        {
            // Sorting uses the raw property of the bound item, not the displayed cell value.
            _sortComparer = new GridRowComparer(col.DataPropertyName, sortDirection);
            InitDataSource();
        }

        /// <summary>
        ///     分组
        /// </summary>
        /// <param name="grouper"></param>
        /// <param name="col"></param>
        /// <param name="sortDirection"></param>
        public void Group(IGridGroup grouper, DataGridViewColumn col,
            ListSortDirection sortDirection = ListSortDirection.Ascending)
        {
            _grouper = grouper;
            // Order comes from this column's DataPropertyName, while group boundaries are read
            // from dr[_grouper.Column.Index].
            _groupComparer = new GridRowComparer(col.DataPropertyName, sortDirection);
            InitDataSource();
        }

        /// <summary>
        ///     清空数据源
        /// </summary>
        public void Clear()
        {
            // Empties only DataSourceRows; Rows and the stored list are kept.
            DataSourceRows?.Clear();
        }

        public int GetRowIndex(object compareValue, string propertyName)
        {
            // Returns an index into Rows, which counts group header rows, or -1 when Rows is empty
            // or nothing matches.
            if (Rows.Count < 1) return -1;
            for (var i = 0; i < Rows.Count; i++)
            {
                if (Rows[i].IsGroupRow)
                    continue;
                //首先获取当前行绑定的数据条目
                var dt = Rows[i].DataBoundItem;
                var value =
                    dt.GetType().InvokeMember(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty, null, dt, null);
                // A null property value matches only a null compareValue.
                if (Equals(value, compareValue))
                    return i;
            }
            return -1;
        }
    }

    /// <summary>
    ///     用于保存一行数据
    /// </summary>
    internal class DataSourceRow : CollectionBase
    {
        #region 属性

        /// <summary>
        ///     指示数据源行是否为分组行
        /// </summary>
        public bool IsGroup { get; set; }

        /// <summary>
        ///     数据区所属分组
        /// </summary>
        public IGridGroup GridGroup { get; set; }

        #endregion

        #region 构造函数

        /// <summary>
        ///     新建行通过绑定的数据源对象（注意不是行里某一列的数据对象）
        /// </summary>
        /// <param name="boundItem"></param>
        public DataSourceRow(object boundItem)
        {
            BoundItem = boundItem;
        }

        #endregion

        /// <summary>
        ///     通过列对应的索引返回当前列的数据
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public object this[int index] => InnerList[index];


        /// <summary>
        ///     原始数据
        /// </summary>
        public object BoundItem { get; }

        #region 方法
        /// <summary>
        ///     添加一列数据
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public int Add(object val)
        {
            return List.Add(val);
        }

        /// <summary>
        /// CollectionBase's default OnValidate rejects null; this empty override lets columns with
        /// no value store null.
        /// </summary>
        protected override void OnValidate(object value)
        {
        }

        #endregion
    }

    /// <summary>
    ///     数据行的比较器
    /// </summary>
    internal class DataSourceRowComparer : IComparer
    {
        #region 字段

        private readonly IComparer _baseComparer;

        #endregion

        #region 构造函数

        public DataSourceRowComparer(IComparer baseComparer)
        {
            _baseComparer = baseComparer;
        }

        /// <summary>
        /// Passes both arguments straight to the wrapped comparer.
        /// </summary>
        public int Compare(object x, object y)
        {
            return _baseComparer.Compare(x, y);
        }
        #endregion
    }
}
