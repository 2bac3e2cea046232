namespace EMR.Winform.FormShadow
{
    /// <summary>
    /// 常数类型
    /// </summary>
    internal static class Consts
    {
        /// <summary>
        /// 阴影窗体类名
        /// </summary>
        internal const string ClassName = "NetDimensionFormShadowWindow";
    }
}
