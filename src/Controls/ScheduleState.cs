using System.ComponentModel;

namespace EMR.Winform.Controls
{
    /// <summary>
    /// None is -1, outside the real states that start at Pending = 0, so it can mark "no state".
    /// </summary>
    public enum ScheduleState
    {
        None = -1,
        /// <summary>
        /// 待完成
        /// </summary>
        [Description("待完成")]
        Pending =0,
        /// <summary>
        /// 已完成
        /// </summary>
        [Description("已完成")]
        Complete,
        /// <summary>
        /// 已逾期
        /// </summary>
        [Description("已逾期")]
        Overdue
    }
}
