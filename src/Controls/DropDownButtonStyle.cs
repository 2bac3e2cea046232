/*
 * Two drop-down button styles; Dropdown comes first, so it is the default.
 */
namespace EMR.Winform.Controls
{
    public enum DropDownButtonStyle
    {
        Dropdown,
        Text
    }
}
