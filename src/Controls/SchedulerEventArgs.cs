using System.ComponentModel;

namespace EMR.Winform.Controls
{
    /// <summary>
    /// The schedule item an event is about; a handler sets Cancel to refuse the change.
    /// </summary>
    public class SchedulerEventArgs : CancelEventArgs
    {
        public SchedulerEventArgs(ScheduleItem scheduleItem)
        {
            ScheduleItem = scheduleItem;
        }

        public ScheduleItem ScheduleItem { get; }
    }
}
