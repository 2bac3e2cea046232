/*
 * Handler signature that receives the index of a clicked tab header.
 */
namespace EMR.Winform.Controls
{
    public delegate void TabHeaderClickedDelegate(int index);
}
