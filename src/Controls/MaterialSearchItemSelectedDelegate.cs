/*
 * Handler signature that takes only a MaterialItemEventArgs, with no sender.
 */
namespace EMR.Winform.Controls
{
    public delegate void MaterialSearchItemSelectedDelegate(MaterialItemEventArgs args);
}
