using System.Runtime.InteropServices;

namespace EMR.DragDropLib
{
    /// <summary>
    /// The Win32 POINT structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Win32Point
    {
        public int x;
        public int y;
    }
}
