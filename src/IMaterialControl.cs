using EMR.Winform.Theme;

namespace EMR.Winform
{
    /// <summary>
    /// A control that draws with the shared theme and follows the mouse state.
    /// </summary>
    public interface IMaterialControl
    {
        MaterialTheme Theme { get; }

        MouseState MouseState { get; set; }

        /// <summary>
        /// Called by ThemeManager.RefreshTheme to re-apply the theme's colours and texts.
        /// </summary>
        void ThemeChanged();
    }
}
