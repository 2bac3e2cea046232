using System;
using System.Runtime.InteropServices;
using ComIDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace EMR.DragDropLib
{
    /// <summary>
    /// The shell's IDropTargetHelper: shows the drag image over a drop target. The methods keep
    /// the interface's order.
    /// </summary>
    [ComImport]
    [Guid("4657278B-411B-11D2-839A-00C04FD918D0")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDropTargetHelper
    {
        void DragEnter(IntPtr hwndTarget, ComIDataObject dataObject, ref Win32Point pt, int effect);

        void DragLeave();

        void DragOver(ref Win32Point pt, int effect);

        void Drop(ComIDataObject dataObject, ref Win32Point pt, int effect);
    }
}
