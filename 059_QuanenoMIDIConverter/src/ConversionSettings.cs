/*
 * Holds the converter's settings as process-wide static state. Md3FileConverterSetting copies an
 * options object into it, and the export code then reads values such as OutputPath and IsEncrypt
 * from here rather than from the options. Because the state is static, one conversion's settings
 * stay in place until the next call to Md3FileConverterSetting overwrites them. Values that later
 * steps assign, such as PitchBendSemitone, are seen by everything that reads them.
 */
using System.Collections.Generic;

namespace Quaneno.MIDIConverter
{
    static class ConversionSettings
    {
        /// <summary>
        /// Chip系列
        /// </summary>
        public static ChipSeriesEnum ChipSeries { get; set; }

        public static int Md3Version { get; set; }

        public static bool IsCheck { get; set; }

        /// <summary>
        /// A public field rather than a property; Md3FileConverterSetting fills it from
        /// options.SystemClock.
        /// </summary>
        public static int SystemClock;

        public static string OutputPath { get; set; }

        public static IEnumerable<string> MidiFilesPath { get; set; }

        public static readonly int TicksPerQuaterNote = 120;

        /// <summary>
        /// Reset to 0 on each settings call, then overwritten by the exporter with the converted
        /// pitch bend range before the listing files are printed.
        /// </summary>
        public static int PitchBendSemitone = 0;

        public static int VibratoSemitone = 0;

        public static readonly int SemitoneScale = 8;

        public static readonly int PitchWheelZeroValue = 8192;

        public static readonly int NY7ChannelCount = 8;

        public static readonly int NY6ChannelCount = 6;

        public static double TimeBase = 0.256;

        /// <summary>
        /// 起始響度
        /// </summary>
        public static int InitialVolume { get; set; }

        /// <summary>
        /// 增益節點
        /// </summary>
        public static int GainIndex { get; set; }

        /// <summary>
        /// 輸出模式 1PCM 2PWM
        /// </summary>
        public static VoiceOutputModeEnum VoiceOutputMode{ get; set; }

        /// <summary>
        /// 有無內插
        /// </summary>
        public static bool Interpolation { get; set; }

        /// <summary>
        /// 是否編碼
        /// </summary>
        public static bool IsEncrypt { get; set; }

        public static bool IsDebug { get; set; }

        public static double EnvelopeServiceTime = 5.12;

        /// <summary>
        /// 是否CrossFade
        /// </summary>
        public static bool IsCrossFade { get; set; }

        /// <summary>
        /// 是否線性力度
        /// </summary>
        public static bool IsLinearVelocity { get; set; }

        /// <summary>
        /// MD3設定轉換器
        /// </summary>
        /// <param name="options"></param>
        public static void Md3FileConverterSetting(Md3FileConverterOptions options)
        {
            // MidiFilesPath is not assigned here and keeps whatever it held before.
            Md3Version = options.Md3Version;
            IsCheck = options.IsCheck;
            SystemClock = options.SystemClock;
            TimeBase = options.TimeBase;
            Interpolation = options.Interpolation;
            OutputPath = options.OutputPath;
            IsDebug = options.IsDebug;
            IsEncrypt = options.IsEncrypt;
            InitialVolume = options.InitialVolume;
            GainIndex = options.GainIndex;
            VoiceOutputMode = options.VoiceOutputMode;
            ChipSeries = options.ChipSeries;
            IsCrossFade = options.IsCrossFade;
            IsLinearVelocity = options.IsLinearVelocity;
            // An EnvelopeServiceTime of 0 counts as unset and is replaced with the 5.12 default,
            // so 0 can never be stored through this method.
            EnvelopeServiceTime = options.EnvelopeServiceTime == 0 ? 5.12 : options.EnvelopeServiceTime;
            PitchBendSemitone = 0;
            VibratoSemitone = 0;
        }
    }
}
