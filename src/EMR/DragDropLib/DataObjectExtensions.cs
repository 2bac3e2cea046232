/*
 * Extension methods on IDataObject: two forward to GetDataPresent and GetData, and one writes the
 * shell's drop description.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EMR.DragDropLib
{
    /// <summary>
    /// 拖拽数据对象扩展类
    /// </summary>
    public static class DataObjectExtensions
    {
        public static bool GetDataPresentEx(this IDataObject dataObject, string format)
        {
            return dataObject.GetDataPresent(format);
        }

        public static object GetDataEx(this IDataObject dataObject, string format)
        {
            return dataObject.GetData(format);
        }

        /// <summary>
        /// Stores the text and icon the shell shows under the drag image, as its "DropDescription"
        /// format: a DROPDESCRIPTION structure in a stream.
        /// </summary>
        public static void SetDropDescription(this IDataObject dataObject, DropImageType type, string message, string insert)
        {
            var description = new DropDescription { type = (int)type, szMessage = message, szInsert = insert };
            // Sized by the marshaler's layout: a 4-byte int plus two 260-character Unicode
            // buffers, 4 + 520 + 520 = 1044 bytes.
            var bytes = new byte[Marshal.SizeOf(typeof(DropDescription))];
            // Pinned so the array's address stays fixed while StructureToPtr writes into it.
            var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                // False because the buffer is new and holds no old structure to free.
                Marshal.StructureToPtr(description, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                // Freed in finally so the pin is released even if marshaling throws.
                handle.Free();
            }
            dataObject.SetData("DropDescription", new MemoryStream(bytes));
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct DropDescription
        {
            public int type;
            /// <summary>
            /// Each string is marshaled into a fixed 260-character buffer inside the structure.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szMessage;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szInsert;
        }
    }
}
