using System.ComponentModel;

namespace EMR.Winform.Controls
{
    /// <summary>
    /// Defualt is -1 so it sits outside the graded range starting at 0; member spellings are public
    /// API.
    /// </summary>
    public enum ScheduleImportGrade
    {
        Defualt = -1,
        /// <summary>
        /// 一般
        /// </summary>
        [Description("一般")]
        Normaly=0,
        /// <summary>
        /// 重要
        /// </summary>
        [Description("重要")]
Fairly,
        /// <summary>
        /// 非常重要
        /// </summary>
        [Description("非常重要")]
        Very
    }
}
