/*
 * Two button styles; Primary comes first, so it is the default value.
 */
namespace EMR.Winform.Controls
{
    public enum MaterialButtonStyle
    {
        Primary,
        Secondnary
    }
}
