/*
 * Static wrappers that route drop-target events to a single shell drag-image helper.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EMR.DragDropLib
{
    /// <summary>
    /// Lets a drop target show the drag image through the shell's drag-image helper.
    /// </summary>
    public static class DropTargetHelper
    {
        /// <summary>
        /// Created once when the type initializes and shared by every call.
        /// </summary>
        private static readonly IDropTargetHelper Helper = (IDropTargetHelper)new DragDropHelper();

        public static void DragEnter(Control control, IDataObject data, Point cursorOffset, DragDropEffects effect)
        {
            Helper.DragEnter(control, data, cursorOffset, effect);
        }

        public static void DragOver(Point cursorOffset, DragDropEffects effect)
        {
            Helper.DragOver(cursorOffset, effect);
        }

        /// <summary>
        /// Only the helper's DragLeave is called; the control argument is not used.
        /// </summary>
        public static void DragLeave(Control control)
        {
            Helper.DragLeave();
        }

        public static void Drop(IDataObject data, Point cursorOffset, DragDropEffects effect)
        {
            Helper.Drop(data, cursorOffset, effect);
        }
    }
}
