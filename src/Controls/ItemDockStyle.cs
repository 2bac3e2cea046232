/*
 * Four item placements; Fill is zero, so an unset value means Fill.
 */
namespace EMR.Winform.Controls
{
    public enum ItemDockStyle
    {
        Fill,
        Near,
        //水平或垂直居中
        Center,
        Far
    }
}
