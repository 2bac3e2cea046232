namespace EMR.Winform.FormShadow
{
    /// <summary>
    /// 阴影窗口方位
    /// </summary>
    internal enum FormShadowDockPositon
    {
        /// <summary>
        /// 左侧
        /// </summary>
        Left,

        /// <summary>
        /// 上面
        /// </summary>
        Top,

        /// <summary>
        /// 右侧
        /// </summary>
        Right,

        /// <summary>
        /// 下方
        /// </summary>
        Bottom
    }
}
