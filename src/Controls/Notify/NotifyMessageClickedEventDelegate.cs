/*
 * Handler signature that gets an untyped data object when a message is clicked.
 */
namespace EMR.Winform.Controls.Notify
{
    public delegate void NotifyMessageClickedEventDelegate(object data);
}
