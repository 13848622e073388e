/*
 * Static tables of the channel numbers, encoding factors and test pins that this compiler target
 * accepts, each paired with display text for messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo
{
    class Info
    {
        /// <summary>
        /// Voice channels run 0 through 3, because Range(0, 4) yields four values starting at 0,
        /// matching the "0 ~ 3" text below.
        /// </summary>
        public static IEnumerable<int> SupportedVoiceChannels = Enumerable.Range(0, 4);
        public static string VoiceChannelsText_NumberOnly = "0 ~ 3";
        public static string VoiceChannelsText_ChannelOnly = "Ch0 ~ Ch3";
        /// <summary>
        /// Static fields initialize in textual order, so these combined strings must stay below the
        /// parts they join; moved above them, the parts would still be null and the result would
        /// read just " or ".
        /// </summary>
        public static string VoiceChannelsText_NumberOrChannel = VoiceChannelsText_ChannelOnly + " or " + VoiceChannelsText_NumberOnly;

        /// <summary>
        /// Factors run 1 through 13 in order, and the default below lies within this list.
        /// </summary>
        public static readonly IEnumerable<VoiceEncodingFactor> SupportedVoiceFactors = new VoiceEncodingFactor[]{ 
            (VoiceEncodingFactor)1,  
            (VoiceEncodingFactor)2,  
            (VoiceEncodingFactor)3,  
            (VoiceEncodingFactor)4,  
            (VoiceEncodingFactor)5,  
            (VoiceEncodingFactor)6,  
            (VoiceEncodingFactor)7,  
            (VoiceEncodingFactor)8,  
            (VoiceEncodingFactor)9,  
            (VoiceEncodingFactor)10, 
            (VoiceEncodingFactor)11, 
            (VoiceEncodingFactor)12, 
            (VoiceEncodingFactor)13,
        };
        public static readonly VoiceEncodingFactor DefaultVoiceEncodingFactor = (VoiceEncodingFactor)8;

        /// <summary>
        /// Melody channels skip 5 to 9, so a min/max bound check would admit values this list
        /// leaves out; membership in the list is the rule.
        /// </summary>
        public static IEnumerable<int> SupportedMelodyChannels = new int[] { 1, 2, 3, 4, 10 };
        public static string MelodyChannelsText_NumberOnly = "1 ~ 4, 10";
        public static string MelodyChannelsText_ChOnly = "Ch1 ~ Ch4, Ch10";
        public static string MelodyChannelsText_NumberOrCh = MelodyChannelsText_ChOnly + " or " + MelodyChannelsText_NumberOnly;

        public static IEnumerable<int> SupportedActionChannels = Enumerable.Range(1, 8);
        public static string ActionChannelsText_NumberOnly = "1 ~ 8";
        public static string ActionChannelsText_ChannelOnly = "Ch1 ~ Ch8";
        public static string ActionChannelsText_NumberOrChannel = ActionChannelsText_ChannelOnly + " or " + ActionChannelsText_NumberOnly;

        public static IEnumerable<int> SupportedPlayPwmChannels = Enumerable.Range(1, 4);
        public static string PlayPwmChannelsText = "Ch1 ~ Ch4";

        public static readonly PinName PackageTestInputPin = PinName.Get(MicronPort.PortA, 0);
        public static readonly PinName PackageTestOutputPin = PinName.Get(MicronPort.PortA, 1);
    }
}
