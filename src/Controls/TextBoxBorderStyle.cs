namespace EMR.Winform.Controls
{
    /// <summary>
    /// Outline border around the box versus a single bottom line.
    /// </summary>
    public enum TextBoxBorderStyle
    {
        /// <summary>
        /// 外围多边形样式
        /// </summary>
        OutterLine,
        /// <summary>
        /// 底部线样式
        /// </summary>
        SingleLine
    }
}
