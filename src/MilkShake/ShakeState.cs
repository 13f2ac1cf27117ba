/*
 * Four int-backed shake phases, with FadingIn as 0 and the default.
 */
namespace MilkShake
{
    public enum ShakeState
    {
        FadingIn,
        Sustained,
        FadingOut,
        Stopped
    }
}
