/*
 * Handler that returns the ScheduleItem list for the given ResolveScheduleItemsEventArgs.
 */
using System.Collections.Generic;

namespace EMR.Winform.Controls
{
    public delegate List<ScheduleItem> ResolveScheduleItemsEventHandler(object sender,ResolveScheduleItemsEventArgs args);
}
