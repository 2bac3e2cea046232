using System;
using System.Drawing;
using System.Runtime.InteropServices;
using ComIDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace EMR.DragDropLib
{
    /// <summary>
    /// The shell's IDragSourceHelper: puts a drag image into a data object.
    /// </summary>
    [ComImport]
    [Guid("DE5BF786-477A-11D2-839D-00C04FD918D0")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDragSourceHelper
    {
        void InitializeFromBitmap(ref ShDragImage dragImage, ComIDataObject dataObject);
    }

    /// <summary>
    /// The Win32 SHDRAGIMAGE structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ShDragImage
    {
        public Size sizeDragImage;
        public Win32Point ptOffset;
        public IntPtr hbmpDragImage;
        public int crColorKey;
    }
}
