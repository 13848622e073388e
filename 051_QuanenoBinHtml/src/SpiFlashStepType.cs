/*
 * Integer codes for SPI flash step kinds; 2 has no name in this class.
 */
namespace Quaneno.Bin.Html
{
    static class SpiFlashStepType
    {
        public const int Voice  = 0;
        public const int Mute   = 1;
        public const int Midi   = 3;
        public const int Action = 4;
        public const int Mark   = 5;
    }
}
