/*
 * Holds the fixed limits this compiler accepts: channel ranges with matching display text, the
 * package test pins, and the allowed encoding factors, output types and optimizer values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    internal class Info
    {
        /// <summary>
        /// Range(0, 8) yields the eight values 0 through 7, which the texts below describe, so the
        /// range and the texts must change together.
        /// </summary>
        public static IEnumerable<int> SupportedVoiceChannels = Enumerable.Range(0, 8);
        public static string VoiceChannelsText_NumberOnly = "0 ~ 7";
        public static string VoiceChannelsText_ChannelOnly = "Ch0 ~ Ch7";
        /// <summary>
        /// Built from the two texts above, giving "Ch0 ~ Ch7 or 0 ~ 7".
        /// </summary>
        public static string VoiceChannelsText_NumberOrChannel = VoiceChannelsText_ChannelOnly + " or " + VoiceChannelsText_NumberOnly;

        /// <summary>
        /// Range(1, 16) yields 1 through 16; melody and action channels start at 1, unlike voice
        /// channels.
        /// </summary>
        public static IEnumerable<int> SupportedMelodyChannels = Enumerable.Range(1, 16);
        public static string MelodyChannelsText_NumberOnly = "1 ~ 16";
        public static string MelodyChannelsText_ChannelOnly = "Ch1 ~ Ch16";

        public static IEnumerable<int> SupportedActionChannels = Enumerable.Range(1, 8);
        public static string ActionChannelsText_NumberOnly = "1 ~ 8";
        public static string ActionChannelsText_ChannelOnly = "Ch1 ~ Ch8";
        public static string ActionChannelsText_NumberOrChannel = ActionChannelsText_ChannelOnly + " or " + ActionChannelsText_NumberOnly;

        /// <summary>
        /// The test input and output pins are both on port P14, told apart by the second argument,
        /// 0 or 1.
        /// </summary>
        public static readonly PinName PackageTestInputPin = PinName.Get(MicronPort.P14, 0);
        public static readonly PinName PackageTestOutputPin = PinName.Get(MicronPort.P14, 1);


        public static IEnumerable<VoiceEncodingFactor> SupportedEncodignFactors = new[]
        {
            VoiceEncodingFactor.DVADPCM_32K,
            VoiceEncodingFactor.ADPCM_64K
        };

        public static IEnumerable<QCodeOutputStateValueType> SupportedOutputTypes = new[]
        {
            QCodeOutputStateValueType.DutyCycle,
            QCodeOutputStateValueType.FrequencyModulation,
            QCodeOutputStateValueType.OpenDrain,
            QCodeOutputStateValueType.General,
            QCodeOutputStateValueType.QCodeDefault,
            QCodeOutputStateValueType.BLINK
        };

        public static IEnumerable<int> SupportedOptimizers = new int[] { -1, 0, 1 };


    }
}
