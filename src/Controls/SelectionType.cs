/*
 * Selection kinds with explicit int values; None is zero and so the default.
 */
namespace EMR.Winform.Controls
{
    public enum SelectionType : int
    {
        None = 0,
        DateRange = 1,
        ScheduleItem = 2,
    }
}
