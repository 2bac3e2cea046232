namespace EMR.Winform.PopupControl
{
    /// <summary>
    /// Lets a popup control ask its host to open or close the drop-down.
    /// </summary>
    public interface IPopupControlHost
    {
        /// <summary>
        /// 展开PopupControl
        /// </summary>
        void ShowDropDown();
        /// <summary>
        /// 收起PopupControl
        /// </summary>
        void HideDropDown();
    }
}
