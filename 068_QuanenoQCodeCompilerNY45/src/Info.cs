/*
 * Holds fixed settings for the NY45 compiler: the action channel range 1 to 8 with matching
 * display texts, the NY4 package test input and output pins, and the accepted QCode output state
 * kinds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.Tools;

namespace Quaneno.QCode.Compiler.NY45
{
    class Info
    {
        /// <summary>
        /// Enumerable.Range(1, 8) yields 1 through 8, matching the texts below.
        /// </summary>
        public static IEnumerable<int> SupportedActionChannels = Enumerable.Range(1, 8);

        public static String ActionChannelsText_NumberOnly = "1 ~ 8";
        public static String ActionChannelsText_ChannelOnly = "Ch1 ~ Ch8";
        /// <summary>
        /// Static initializers run in textual order, so ActionChannelsText_ChannelOnly is already
        /// set here and this becomes "Ch1 ~ Ch8 or 1 ~ 8".
        /// </summary>
        public static String ActionChannelsText_NumberOrChannel = ActionChannelsText_ChannelOnly + " or " + ActionChannelsText_NumberOnly;

        public static readonly PinName PackageTestInputPinNY4 = PinName.Get(MicronPort.NY4_2M, 0);

        public static readonly PinName PackageTestOutputPinNY4 = PinName.Get(MicronPort.NY4_2M, 1);

        public static IEnumerable<QCodeOutputStateValueType> SupportedOutputType = new QCodeOutputStateValueType[] {
            QCodeOutputStateValueType.LowHighZ,QCodeOutputStateValueType.HighZ,QCodeOutputStateValueType.High,
            QCodeOutputStateValueType.StayCurrent,QCodeOutputStateValueType.Low,QCodeOutputStateValueType.Pulse,
            QCodeOutputStateValueType.HighLow
        };
    }
}
