/*
 * Two button sizes; Small comes first, so it is the default value.
 */
namespace EMR.Winform.Controls
{
    public enum ButtonSize
    {
        Small, Large
    }
}
