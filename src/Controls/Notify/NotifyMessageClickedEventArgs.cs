/*
 * EventArgs that carries one settable object payload, Data.
 */
using System;

namespace EMR.Winform.Controls.Notify
{
    public class NotifyMessageClickedEventArgs : EventArgs
    {
        public object Data { get; set; }
    }
}
