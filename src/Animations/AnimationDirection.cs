/*
 * Six animation directions; In comes first, so it is the default value.
 */
namespace EMR.Winform.Animations
{
    public enum AnimationDirection
    {
        In,
        Out,
        InOutIn,
        InOutOut,
        InOutRepeatingIn,
        InOutRepeatingOut
    }
}
