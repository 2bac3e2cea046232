using System;
using System.Windows.Forms;

namespace EMR.Winform.Controls
{
    /// <summary>
    /// 日程条目。
    /// </summary>
    public class ScheduleItem : ICloneable
    {
        #region Fields

        /// <summary>
        /// Starts at zero and is copied by Clone.
        /// </summary>
        internal int ConflictCount;

        #endregion

        #region Properties

        /// <summary>
        /// 排程项的重要等级。
        /// </summary>
        public ScheduleImportGrade ScheduleImportGrade { get; set; } = ScheduleImportGrade.Normaly;

        /// <summary>
        /// 排程的状态/结果。
        /// </summary>
        public ScheduleState ScheduleState { get; set; } = ScheduleState.Pending;

        /// <summary>
        /// 构造函数。
        /// </summary>
        public ScheduleItem()
        {
            // Each new item gets a fresh GUID string, but Id stays settable, so uniqueness holds
            // only while callers leave it alone.
            Id = Guid.NewGuid().ToString();
            Locked = false;
        }

        /// <summary>
        /// 要排程项唯一标识符。
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 排程开始时间。
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 排程截止日期。
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 是否被锁定，并不会因为调度而改变日期。
        /// </summary>
        public bool Locked { get; set; }

        /// <summary>
        /// 日程条目主体内容。
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// 资源信息。
        /// </summary>
        public string Resource { get; set; }

        /// <summary>
        /// 日程目标。
        /// </summary>
        public string Target { get; set; }

        /// <summary>
        /// 绑定的数据对象。
        /// </summary>
        public object BoundItem { get; set; }

        /// <summary>
        /// 标注信息。
        /// </summary>
        public string Remark { get; set; }

        #endregion

        #region Functions

        /// <summary>
        /// 克隆实例生成。
        /// </summary>
        /// <returns>克隆实例。</returns>
        public object Clone()
        {
            // Shallow copy: the clone keeps the same Id and ConflictCount and points to the same
            // BoundItem object, so changes made inside that object show through both items.
            return MemberwiseClone();
        }

        #endregion
    }
}
