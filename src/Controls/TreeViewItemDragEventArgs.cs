using System;

namespace EMR.Winform.Controls
{
    /// <summary>
    /// Arguments of a tree view item drag event.
    /// </summary>
    public class TreeViewItemDragEventArgs : EventArgs
    {
    }
}
