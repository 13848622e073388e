/*
 * Holds the fixed NY6 limits the compiler checks against. These are the voice channels 0 to 5, the
 * melody channels 1 to 6 and 10, and the action channels 1 to 8, each with matching display text.
 * It also holds the package test pins (Port0 pins 0 and 1), voice encoding factors, output types,
 * LVD path mappings and optimizer levels. Each text field is written by hand, so changing a
 * numeric list means editing its text too; for example, Enumerable.Range(0, 6) gives 0..5,
 * matching "0 ~ 5". The "NumberOrChannel" strings join earlier fields, so they must stay below
 * them, because static initializers run in textual order. Moved above, they would see null and
 * produce just " or ".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen;

namespace Quaneno.QCode.Compiler.NY6
{
    /// <summary>
    /// 컴파일러 지원 정보이다.
    /// </summary>
    internal class Info
    {
        /// <summary>
        /// 지원되는음성채널.
        /// </summary>
        public static IEnumerable<int> SupportedVoiceChannels = Enumerable.Range(0, 6);

        /// <summary>
        /// 지원되는음성채널로숫자만.
        /// </summary>
        public static string VoiceChannelsText_NumberOnly = "0 ~ 5";

        /// <summary>
        /// 지원되는음성채널로채널만.
        /// </summary>
        public static string VoiceChannelsText_ChannelOnly = "Ch0 ~ Ch5";

        /// <summary>
        /// 지원되는음성채널로채널또는숫자.
        /// </summary>
        public static string VoiceChannelsText_NumberOrChannel = VoiceChannelsText_ChannelOnly + " or " + VoiceChannelsText_NumberOnly;

        /// <summary>
        /// 지원되는멜로디채널.
        /// </summary>
        public static IEnumerable<int> SupportedMelodyChannels = new int[] { 1, 2, 3, 4, 5, 6, 10  };

        /// <summary>
        /// 지원되는멜로디채널로숫자만.
        /// </summary>
        public static string MelodyChannelsText_NumberOnly = "1 ~ 6, 10";

        /// <summary>
        /// 지원되는멜로디채널로채널만.
        /// </summary>
        public static string MelodyChannelsText_ChOnly = "Ch1 ~ Ch6, Ch10";

        /// <summary>
        /// 지원되는멜로디채널로채널또는숫자.
        /// </summary>
        public static string MelodyChannelsText_NumberOrCh = MelodyChannelsText_ChOnly + " or " + MelodyChannelsText_NumberOnly;

        /// <summary>
        /// 지원되는action채널.
        /// </summary>
        public static IEnumerable<int> SupportedActionChannels = Enumerable.Range(1, 8);

        /// <summary>
        /// Action채널로숫자만.
        /// </summary>
        public static string ActionChannelsText_NumberOnly = "1 ~ 8";

        /// <summary>
        /// Action채널로채널만.
        /// </summary>
        public static string ActionChannelsText_ChannelOnly = "Ch1 ~ Ch8";

        /// <summary>
        /// Action채널로채널또는숫자.
        /// </summary>
        public static string ActionChannelsText_NumberOrChannel = ActionChannelsText_ChannelOnly + " or " + ActionChannelsText_NumberOnly;

        /// <summary>
        /// 패키지테스트입력핀.
        /// </summary>
        public readonly static PinName PackageTestInputPin = PinName.Get(MicronPort.Port0, 0);

        /// <summary>
        /// 패키지테스트출력핀.
        /// </summary>
        public readonly static PinName PackageTestOutputPin = PinName.Get(MicronPort.Port0, 1);

        /// <summary>
        /// 지원하는인코딩팩터.
        /// </summary>
        public static IEnumerable<VoiceEncodingFactor> SupportedVoiceEncodingFactors = new VoiceEncodingFactor[]
        {
            VoiceEncodingFactor.EncodeFactor4Bit1MIC,
            VoiceEncodingFactor.EncodeFactor4Bit2MIC,
            VoiceEncodingFactor.EncodeFactor8Bit1MIC,
        };

        /// <summary>
        /// NY6 support output types.
        /// </summary>
        public static IEnumerable<QCodeOutputStateValueType> SupportedOutputTypes = new QCodeOutputStateValueType[]
        {
            QCodeOutputStateValueType.SET,
            QCodeOutputStateValueType.SETHIGH,
            QCodeOutputStateValueType.SETLOW,
            QCodeOutputStateValueType.PLAY,
            QCodeOutputStateValueType.PULSE,
            QCodeOutputStateValueType.HOLD
        };

        /// <summary>
        /// LVD mapping pathtype. NY6BC
        /// </summary>
        public static IDictionary<PathType, PathType> LvdPathMappingNY6BC = new Dictionary<PathType, PathType>()
        {
            { PathType.Voltage0, PathType.LVD_4_6 },
            { PathType.Voltage1, PathType.LVD_3_1 },
            { PathType.Voltage2, PathType.LVD_2_3 },
            { PathType.Voltage3, PathType.LVD_2_2 },
            { PathType.Voltage4, PathType.Q_OSC_CONN }
        };

        /// <summary>
        /// Maps the same five voltage path types as LvdPathMappingNY6BC. It differs only at
        /// Voltage1, which goes to LVD_3_2 instead of LVD_3_1. In all three mappings, Voltage4 maps
        /// to Q_OSC_CONN rather than an LVD level. LvdPathMappingNY6P025A_LVD2 below uses a
        /// different set of LVD levels for Voltage0 to Voltage3.
        /// </summary>
        public static IDictionary<PathType, PathType> LvdPathMappingNY6P025A_LVD1 = new Dictionary<PathType, PathType>()
        {
            { PathType.Voltage0, PathType.LVD_4_6 },
            { PathType.Voltage1, PathType.LVD_3_2 },
            { PathType.Voltage2, PathType.LVD_2_3 },
            { PathType.Voltage3, PathType.LVD_2_2 },
            { PathType.Voltage4, PathType.Q_OSC_CONN }
        };

        /// <summary>
        /// LVD mapping pathtype. NY6
        /// </summary>
        public static IDictionary<PathType, PathType> LvdPathMappingNY6P025A_LVD2 = new Dictionary<PathType, PathType>()
        {
            { PathType.Voltage0, PathType.LVD_5_8 },
            { PathType.Voltage1, PathType.LVD_5_7 },
            { PathType.Voltage2, PathType.LVD_4_10 },
            { PathType.Voltage3, PathType.LVD_4_9 },
            { PathType.Voltage4, PathType.Q_OSC_CONN }
        };

        /// <summary>
        /// Supported optimizers.
        /// </summary>
        public static IEnumerable<int> SupportedOptimizers = new int[] { -1, 0, 1 };
    }
}
