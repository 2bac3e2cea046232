/*
 * Two theme choices; Light comes first, so it is the default value.
 */
namespace EMR.Winform.Theme
{
    public enum ThemeStyle
    {
        Light,
        Dark,
    }
}
