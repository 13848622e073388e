/*
 * Eight speaker choices; Type1 is zero, so it is the default.
 */
namespace Quaneno.Mp3Like.Core.Enums
{
    public enum SpeakerType
    {
        Type1,
        Type2,
        Type3,
        Type4,
        Type5,
        Type6,
        Type7,
        Type8,
    }
}
