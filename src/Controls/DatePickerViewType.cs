namespace EMR.Winform.Controls
{
    /// <summary>
    /// Internal to the library; values move from finest to coarsest selection granularity, day
    /// through year.
    /// </summary>
    internal enum DatePickerViewType
    {
        /// <summary>
        /// 年月日选择
        /// </summary>
        Day, 
        /// <summary>
        /// 年月选择
        /// </summary>
        Month,
        /// <summary>
        /// 年选择
        /// </summary>
        Year,
    }
}
