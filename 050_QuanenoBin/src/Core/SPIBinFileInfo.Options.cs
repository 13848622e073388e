/*
 * Holds SPI binary output settings with defaults that apply until they are set. The defaults are
 * format version 9, output sample rate 24000, frame rate 80, eight channels and time base 1000.
 * Flash access defaults to single mode, the system clock to M32, and the initialized switches to
 * Disabled.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// SPI形式バイナリに関する情報の保持
    /// </summary>
    public class SPIBinFileInfo
    {
        /// <summary>
        /// Settable only within the assembly. The default of 9 is above the 8 threshold the section
        /// classes compare against, so records serialized with it include the size field and the
        /// version-9 fields.
        /// </summary>
        public int SPIBinFileFormatVer { get; internal set; } = 9;

        public SwitchType N25QSeriesOnly { get; set; } = SwitchType.Disabled;

        public SwitchType FlashPairing { get; set; } = SwitchType.Disabled;

        public int OutputSampleRate { get; set; } = 24000;

        public byte FrameRate { get; set; } = 80;

        public byte ChannelCount { get; set; } = 8;

        public int TimeBase { get; set; } = 1000;

        public string MidiProgramDecodeDefine { get; set; } = string.Empty;

        public SPIFlashModeType SPIAccessMode { get; set; } = SPIFlashModeType.SingleMode;

        public OscillatorClockType SystemClock { get; set; } = OscillatorClockType.M32;

        /// <summary>
        /// The dictionary itself cannot be replaced, but its entries can be changed in place; all
        /// four listed algorithms start as false.
        /// </summary>
        public Dictionary<VoiceEncodingAlgorithm, bool> TimbreAlgorithm { get; } = new()
            {
                [VoiceEncodingAlgorithm.NP16linear] = false,
                [VoiceEncodingAlgorithm.NP32reserved] = false,
                [VoiceEncodingAlgorithm.NPServo] = false,
                [VoiceEncodingAlgorithm.NPVLQAT] = false,
            };

        public SwitchType AntiCopy { get; set; } = SwitchType.Disabled;

        /// <summary>
        /// Has no initializer, so it starts at the enum's default value.
        /// </summary>
        public SwitchType Alignment { get; set; }

        public byte PitchShiftRange { get; set; } = 0;

        public bool IsEmbeddedFlash { get; set; } = false;

        /// <summary>
        /// Defaults to 65535, the largest ushort value.
        /// </summary>
        public ushort MaxRomSize { get; set; } = ushort.MaxValue;
    }
}
