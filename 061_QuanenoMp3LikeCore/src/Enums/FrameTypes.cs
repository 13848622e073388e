/*
 * Frame material options; Metal is zero, so it is the default.
 */
namespace Quaneno.Mp3Like.Core.Enums
{
    public enum FrameTypes
    {
        Metal,
        Plastic
    }
}
