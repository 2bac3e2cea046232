using System;
using System.Windows.Forms;

namespace EMR.Winform
{
    /// <summary>
    /// Winfrom控件的扩展方法类。
    /// </summary>
    public static class ControlExtensions
    {
        /// <summary>
        /// Invoke the Action on UI thread safety.
        /// </summary>
        /// <param name="control">the parent control</param>
        /// <param name="action">the delegate you want to invoke on UI thread</param>
        public static void InvokeOnUiThreadIfRequired(this Control control, Action action)
        {
            // Off the UI thread the action is queued with BeginInvoke and the caller does not wait
            // for it. On the UI thread it runs synchronously.
            if (control.InvokeRequired)
            {
                control.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
