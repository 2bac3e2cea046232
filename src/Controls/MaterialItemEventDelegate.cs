/*
 * Event handler signature that passes a sender and a MaterialItemEventArgs.
 */
namespace EMR.Winform.Controls
{
    public delegate void MaterialItemEventDelegate(object sender, MaterialItemEventArgs item);
}
