/*
 * Byte codes for flashing shapes, with no Description attributes.
 */
namespace Quaneno.Quick_IO.Core
{
    enum FlashingType : byte
    {
        Square = 0x00,
        /// <summary>
        /// Implicitly 0x01, and Sine follows as 0x02.
        /// </summary>
        Triangle,
        Sine,

        Unknown = 0xFF,
    }
}
