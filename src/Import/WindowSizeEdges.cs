using System;
using System.Windows.Forms;

namespace EMR.Winform.Import
{
    /// <summary>
    /// 窗口大小边界。
    /// </summary>
    [Flags]
    public enum WindowSizeEdges : uint
    {
        /// <summary>
        /// 左边的大小。
        /// </summary>
        WMSZ_LEFT = 0x0001,
        /// <summary>
        /// 右边的大小。
        /// </summary>
        WMSZ_RIGHT = 0x0002,
        /// <summary>
        /// 上边的大小。
        /// </summary>
        WMSZ_TOP = 0x0003,
        /// <summary>
        /// 左上角的大小。
        /// </summary>
        WMSZ_TOPLEFT = 0x0004,
        /// <summary>
        /// 右上角的大小。
        /// </summary>
        WMSZ_TOPRIGHT = 0x0005,
        /// <summary>
        /// 底部大小。
        /// </summary>
        WMSZ_BOTTOM = 0x0006,
        /// <summary>
        /// 左下角的大小。
        /// </summary>
        WMSZ_BOTTOMLEFT = 0x0007,
        /// <summary>
        /// 右下角的大小。
        /// </summary>
        WMSZ_BOTTOMRIGHT = 0x0008
    }
}
