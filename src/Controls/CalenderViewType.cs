/*
 * Three calendar view modes, each carrying a Chinese Description attribute text.
 */
using System.ComponentModel;

namespace EMR.Winform.Controls
{
    public enum CalenderViewType
    {
        [Description("日视图")]
        DayView,
        [Description("周视图")]
        WeekView,
        [Description("范围选择")]
        RangeSelection,
    }
}
