/*
 * Takes a tab index and TabControlCancelEventArgs, whose Cancel flag lets the handler stop
 * closing.
 */
using System.Windows.Forms;

namespace EMR.Winform.Controls
{
    public delegate void TabHeaderClosingDelegate(int index, TabControlCancelEventArgs args);
}
