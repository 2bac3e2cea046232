namespace EMR.Winform.FormShadow
{
    /// <summary>
    /// 阴影大小改变委托
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    internal delegate void FormShadowResizeEventHandler(object sender, FormShadowResizeArgs args);
}
