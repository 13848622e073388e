/*
 * Diaphragm material options; Mylar is zero, so it is the default.
 */
namespace Quaneno.Mp3Like.Core.Enums
{
    public enum DiaphragmTypes
    {
        Mylar,
        Paper
    }
}
