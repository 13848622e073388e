/*
 * Distinguishes two SPI voice sentence modes, stored as the integers zero and one.
 */
namespace Quaneno.Mp3Like.Core.Enums
{
    public enum SpiVoiceSentenceType
    {
        Flexible = 0,
        Customized = 1
    }
}
