/*
 * Axis subsets to synchronise, from all three (XYZ) down to NONE.
 */
namespace Smooth
{
    public enum SyncMode
    {
        XYZ, XY, XZ, YZ, X, Y, Z, NONE
    }
}
