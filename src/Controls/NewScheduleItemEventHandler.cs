/*
 * Event handler signature that passes a sender and a NewScheduleItemEventArgs.
 */
namespace EMR.Winform.Controls
{
    public delegate void NewScheduleItemEventHandler(object sender, NewScheduleItemEventArgs args);
}
