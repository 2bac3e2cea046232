using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EMR.Winform.Controls
{
    /// <summary>
    /// The system caret of a control's window.
    /// </summary>
    public class Win32Caret
    {
        private readonly Control _owner;

        public Win32Caret(Control owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Creates the caret; a bitmap of 0 gives a solid caret of the given size.
        /// </summary>
        public bool Create(int bitmap, int width, int height)
        {
            return CreateCaret(_owner.Handle, (IntPtr)bitmap, width, height);
        }

        public void SetPos(Point point)
        {
            SetCaretPos(point.X, point.Y);
        }

        public void Show()
        {
            ShowCaret(_owner.Handle);
        }

        public void Hide()
        {
            HideCaret(_owner.Handle);
        }

        [DllImport("user32.dll")]
        private static extern bool CreateCaret(IntPtr hWnd, IntPtr hBitmap, int nWidth, int nHeight);

        [DllImport("user32.dll")]
        private static extern bool SetCaretPos(int x, int y);

        [DllImport("user32.dll")]
        private static extern bool ShowCaret(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool HideCaret(IntPtr hWnd);
    }
}
