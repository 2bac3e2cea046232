namespace EMR.Winform.Controls
{
    /// <summary>
    /// Internal drag state: resizing from top or bottom edge, moving, or no action.
    /// </summary>
    internal enum MouseMoveMode
    {
        /// <summary>
        /// 改变大小，上
        /// </summary>
        ResizeTop,
        /// <summary>
        /// 改变大小，下
        /// </summary>
        ResizeBottom,
        /// <summary>
        /// 移动
        /// </summary>
        Move,
        /// <summary>
        /// 什么都不做
        /// </summary>
        None
    }
}
