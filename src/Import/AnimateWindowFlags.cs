/*
 * Bit values of the Win32 AnimateWindow flags; because the enum is marked Flags, callers can OR
 * several of them together.
 */
using System;
using System.Windows.Forms;

namespace EMR.Winform.Import
{
    /// <summary>
    /// 动画枚举
    /// </summary>
    [Flags]
    public enum AnimateWindowFlags
    {
        AW_ACTIVATE = 0x00020000,
        AW_BLEND = 0x00080000,
        AW_CENTER = 0x0000010,
        /// <summary>
        /// When combined with an effect, this hides the window instead of showing it.
        /// </summary>
        AW_HIDE = 0x00010000,
        AW_HOR_POSITIVE = 0x00000001,
        AW_HOR_NEGATIVE = 0x00000002,
        AW_SLIDE = 0x00040000,
        AW_VER_POSITIVE = 0x00000004,
        AW_VER_NEGATIVE = 0x00000008
    } 
}
