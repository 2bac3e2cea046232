/*
 * Event handler signature that passes a sender and a TreeViewItemDragEventArgs.
 */
namespace EMR.Winform.Controls
{
    public delegate void TreeViewItemDragEventDelegate(object sender, TreeViewItemDragEventArgs e);
}
