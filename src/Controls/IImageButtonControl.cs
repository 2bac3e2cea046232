/*
 * Callbacks a control gets when an image button is added at an index or all are cleared.
 */
namespace EMR.Winform.Controls
{
    public interface IImageButtonControl
    {
        void OnImageButtonAdd(int index);
        void OnImageButtonsClear();
    }
}
