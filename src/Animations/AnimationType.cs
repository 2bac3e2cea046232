/*
 * Four easing curve choices for an animation; Linear is the default value.
 */
namespace EMR.Winform.Animations
{
    public enum AnimationType
    {
        Linear,
        EaseInOut,
        EaseOut,
        CustomQuadratic
    }
}
