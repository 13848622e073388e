/*
 * Magnet options; BigFe is zero, so it is the default.
 */
namespace Quaneno.Mp3Like.Core.Enums
{
    public enum MagnetTypes
    {
        BigFe,
        LgCo,
        SmCo,
        SmFe
    }
}
