using System.Windows.Forms;

namespace EMR.Winform.Import
{
    /// <summary>
    /// Z顺序枚举。
    /// </summary>
    public enum SetWindowsPosInsertAfter
    {
        /// <summary>
        /// 置顶
        /// </summary>
        HWND_TOPMOST = (-1),
        /// <summary>
        /// 非置顶
        /// </summary>
        HWND_NOTOPMOST = (-2),
        /// <summary>
        /// 最上面
        /// </summary>
        HWND_TOP = 0x0000,
        /// <summary>
        /// 最下面
        /// </summary>
        HWND_BOTTOM = 0x0001,
    }
}
