/*
 * Two shake kinds; OneShot is 0, so an unset ShakeType reads OneShot.
 */
namespace MilkShake
{
    public enum ShakeType
    {
        OneShot,
        Sustained,
    }
}
