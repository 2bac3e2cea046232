// Stand-in for the shell's drag-image helper (CLSID_DragDropHelper), a Windows COM server that
// ole32 creates and Mono cannot. It takes the calls and draws no drag image.
using System;
using System.Runtime.InteropServices.ComTypes;

namespace EMR.DragDropLib
{
    internal class DragDropHelper : IDropTargetHelper, IDragSourceHelper
    {
        public void DragEnter(IntPtr hwndTarget, IDataObject dataObject, ref Win32Point pt, int effect)
        {
        }

        public void DragLeave()
        {
        }

        public void DragOver(ref Win32Point pt, int effect)
        {
        }

        public void Drop(IDataObject dataObject, ref Win32Point pt, int effect)
        {
        }

        public void InitializeFromBitmap(ref ShDragImage dragImage, IDataObject dataObject)
        {
        }
    }
}
