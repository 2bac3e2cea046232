/*
 * Mouse interaction states; Out is zero, so an unset value reads as Out.
 */
namespace EMR.Winform
{
    public enum MouseState
    {
        Out = 0,
        Hover = 1,
        Down = 2
    }
}
