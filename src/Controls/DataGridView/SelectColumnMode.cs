namespace EMR.Winform.Controls.DataGridView
{
    /// <summary>
    /// None = 0 disables the selection column; explicit values keep stored integers stable.
    /// </summary>
    public enum SelectColumnMode : int
    {
        None = 0,
        /// <summary>
        /// 单选
        /// </summary>
        SingleSelect = 1,
        /// <summary>
        /// 多选
        /// </summary>
        MultiSelect = 2,
    }
}
