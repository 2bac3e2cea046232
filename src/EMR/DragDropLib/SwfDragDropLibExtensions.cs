/*
 * Adapts WinForms drag-and-drop values to the COM drop-target helper. Points become Win32Point
 * values, effects are cast to int, and the WinForms IDataObject is cast to the COM IDataObject.
 * The helper takes DragEnter first, with the target window handle, then DragOver and Drop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EMR.DragDropLib
{
    public static class SwfDragDropLibExtensions
    {
        public static Win32Point ToWin32Point(this Point pt)
        {
            return new Win32Point { x = pt.X, y = pt.Y };
        }
    }

    /// <summary>
    /// 拖拽助手扩展类
    /// </summary>
    public static class SwfDropTargetHelperExtensions
    {
        public static void DragEnter(this IDropTargetHelper dropHelper, Control control, IDataObject data, Point cursorOffset, DragDropEffects effect)
        {
            var handle = IntPtr.Zero;
            // A null control passes a zero handle. Reading Handle creates the control's window if
            // it has none yet.
            if (control != null) handle = control.Handle;
            var point = cursorOffset.ToWin32Point();
            // The cast works for a WinForms DataObject, which also implements the COM interface;
            // other implementations throw InvalidCastException.
            dropHelper.DragEnter(handle, (System.Runtime.InteropServices.ComTypes.IDataObject) data, ref point, (int) effect);
        }

        public static void DragOver(this IDropTargetHelper dropHelper, Point cursorOffset, DragDropEffects effect)
        {
            var point = cursorOffset.ToWin32Point();
            dropHelper.DragOver(ref point, (int) effect);
        }

        public static void Drop(this IDropTargetHelper dropHelper, IDataObject data, Point cursorOffset, DragDropEffects effect)
        {
            var point = cursorOffset.ToWin32Point();
            dropHelper.Drop((System.Runtime.InteropServices.ComTypes.IDataObject) data, ref point, (int) effect);
        }
    }
}
