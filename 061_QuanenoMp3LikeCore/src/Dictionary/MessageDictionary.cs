/*
 * Maps fixed integer codes to user-facing message text. The table is built once in the static
 * constructor and is only read afterwards, through GetMessage. Many entries carry composite-format
 * placeholders such as {0} and {1}, so the returned text still has to be formatted with enough
 * arguments before it is shown.
 */
using System.Collections.Generic;

namespace Quaneno.Mp3Like.Core.Dictionary
{
    public static class MessageDictionary
    {
        private static readonly Dictionary<int, string> Messages;

        static MessageDictionary()
        {
            // Codes run from 1 to 41 with no gaps. Some pairs differ only in wording for singular
            // and plural, such as 5 and 6. Entry 23 uses {0} twice, 29 and 33 use {0} and {1}, and
            // 34 uses up to {2}. Formatting 34 with only two arguments would throw
            // FormatException.
            Messages =
                new Dictionary<int, string>
                {
                    { 1, "IC body will be changed. Continue?" },
                    { 2, "Maximum number of audio files is 255." },
                    { 3, "{0} already exists!" },
                    { 4, "{0} already exist!" },
                    { 5, "{0} is less than 256 samples. WAV samples must be greater than 256." },
                    { 6, "{0} are less than 256 samples. WAV samples must be greater than 256." },
                    { 7, "There is no audio file! Please add audio files." },
                    { 8, "{0} does not support!" },
                    { 9, "Please input the client name!" },
                    { 10, "Please input the password!" },
                    { 11, "The client name is incorrect!" },
                    { 12, "The password is incorrect!" },
                    { 13, "The client name or password is incorrect!" },
                    { 14, "This is not for {0}!" },
                    { 15, "{0} file does not exist! Please open Q-Code for checking errors." },
                    { 16, "Midi file does not exist! Please open Q-Tone for checking errors." },
                    { 17, "The sample number of {0} is less than 256 after decoded. Please add Samples or lower sample rate."},
                    { 18, "Please open Q-Speech for checking errors!" },
                    { 19, "Please open Q-Tone for checking errors!" },
                    { 20, "Please open Q-Code for checking errors!" },
                    { 21, "Export project file fail!" },
                    { 22, "BIN File is not exist!" },
                    { 23, "{0} is One Time Programmable only. Download to {0}?" },
                    { 24, "{0} disconnected" },
                    { 25, "Download to {0} success." },
                    { 26, "Error writing to {0}: convert fail" },
                    { 27, "Midi file encoded fail!" },
                    { 28, "Can't find {0}. {0} must be installed to compile the code!" },
                    { 29, "Currently installed is an old version of {1}. It requires {0} or newer version of {1}." },                    
                    { 30, "Overrun the chip ROM size!" },
                    { 31, "Please change to {0}_FDB." },
                    { 32, "Please change to {0}_EV_Board." },
                    { 33, "Try Me function only works on new {0} EV board. Please replace your EV board ( Revision: {1} ) with a newer one." },
                    { 34, "The {0} is not for {1}! Please change to {2}."},
                    { 35, "The {0} chip is not for {1}! Please change the {0} chip."},
                    { 36, "{0} file exist. Overwrite?" },
                    { 37, "{0} contains .bin file with unused Cyberon VR license. Please use Remove OTP_Writing-Times function of Q-Writer to proceed."},
                    { 38, "Overrun the SPI flash size!"},
                    { 39, "Currently installed is an old version of {0}. It requires newer version of {0}." },
                    { 40, "Please input the tool name!" },
                    { 41, "{0} does not fit the installed tool versions!" },
                };
        }

        /// <summary>
        /// Returns the text for a known code and an empty string for any other code, such as 0 or
        /// 42, so callers never get null and never see an exception from a missing key.
        /// </summary>
        public static string GetMessage(int indexKey)
        {
            var ret = string.Empty;
            if (Messages != null && Messages.ContainsKey(indexKey))
            {
                ret = Messages[indexKey];
            }
            return ret;
        }
    }
}
