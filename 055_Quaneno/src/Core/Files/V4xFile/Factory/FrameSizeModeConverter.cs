/*
 * Converts the frame-size enum to its stored value of 32 or 64, and converts a stored value back
 * to the enum.
 */
namespace Quaneno.Core.Files.V4xFile.Factory
{
    class FrameSizeModeConverter
    {
        public static int ToValue(NY4VoiceFrameSize mode)
        {
            switch (mode)
            {
                case NY4VoiceFrameSize.SHORT:
                    return 32;//31.25
                case NY4VoiceFrameSize.LONG:
                    return 64;//62.5
                // Any enum value other than SHORT or LONG is written as 32, which reads back as
                // SHORT.
                default:
                    return 32;
            }
        }

        /// <summary>
        /// Only exactly 64 gives LONG; every other value, including 0 and 32, gives SHORT.
        /// </summary>
        public static NY4VoiceFrameSize ToEnum(long value)
        {
            if (value == 64)
            {
                return NY4VoiceFrameSize.LONG;
            }
            return NY4VoiceFrameSize.SHORT;
        }
    }
}
