/*
 * Reads the NX1 variant of a chunked SPI image: when an "xspi" chunk exists, its data is converted
 * into an SPIViewBinFile held in BinFile, and the two later overrides fill that file's option
 * table and a per-category ROM size summary. SpecialOptionSetting runs the base settings first,
 * then adds options copied from SPIBinFIleInfo, some only when voice, MIDI, action or voice
 * recognition sections exist, and can throw for old images. AnalysisResourcesInformation sums
 * RomSize per section kind and reads a MIDI pack range out of EvData. Both do nothing when BinFile
 * is not an SPIViewBinFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Factory;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// The three overridden hooks below hold all of this class's NX1-specific behaviour; chunk
    /// access, BinaryReader, EvData and BinFile come from the base class.
    /// </summary>
    internal class NX1SPIBinFileReader : AbstractSPIBinFileReader
    {
        #region Constructor

        public NX1SPIBinFileReader(string fileName)
            : base(fileName)
        {

        }

        public NX1SPIBinFileReader(Stream stream, bool releaseStream)
            : base(stream, releaseStream)
        {

        }

        #endregion

        #region Override methods
        
        protected override double Frequency => 0;

        protected override void InitializationInformation()
        {
            // Without an "xspi" chunk BinFile is left unset, so the option and resource hooks
            // below find no SPIViewBinFile and add nothing.
            if (Chunks.TryGetChunk("xspi", out var spiChunk))
            {
                // The chunk body is read only when the chunk is not flagged as the end chunk;
                // conversion below runs in either case.
                if (!spiChunk.EndChunk) ReadChunk(spiChunk);

                BinFile = new SPIViewBinFile(this);

                // Convert fills the view from an NX1 info object built on the shared BinaryReader,
                // the chunk and the chip series; the null-conditional call skips conversion if
                // GetObject yields no SPIViewBinFile.
                this.GetObject<SPIViewBinFile>(BinFile)?.Convert(
                    new QuanenoRiffSPINX1BinFileInfo(
                        BinaryReader,
                        spiChunk,
                        this.BinFileInfo.ChipSeries));
            }
        }

        protected override void SpecialOptionSetting()
        {
            // Base options are added before the NX1 ones, so whatever the base puts into Option is
            // already present here.
            base.SpecialOptionSetting();

            // The on/off options read from SPIBinFIleInfo below get 1 as their second argument
            // when the switch is anything but Off and 0 when it is Off, so AntiCopy On gives 1.
            if (BinFile is SPIViewBinFile spiViewBinFile)
            {
                // Voice
                if ((spiViewBinFile.VoiceSections.Count > 0) && (Info.Version.CompareTo(1, 60) == 0))
                {
                    // Only images whose version is exactly 1.60 reach this loop; each NX1 voice
                    // section encoded with APCM or AMPC is marked HasLoop, while other algorithms
                    // and non-NX1 sections are left unchanged.
                    foreach (var section in spiViewBinFile.VoiceSections
                                 .OfType<NX1SpiVoiceSection>())
                        if (new[]
                            {
                                VoiceEncodingAlgorithm.APCM,
                                VoiceEncodingAlgorithm.AMPC
                            }
                            .Any(algorithm =>
                                algorithm == section.Algorithm))
                            section.HasLoop = true;
                }

                // Timbre & Channel
                if (spiViewBinFile.MidiSections.Count > 0)
                {
                    // The second argument is 1 when any entry of the TimbreAlgorithm map is true
                    // and 0 otherwise; {APCM: false, AMPC: true} gives 1 and an empty map gives 0.
                    spiViewBinFile.Option.Add(OptionItem.TimbreAlgorithm,
                        new Option<Dictionary<VoiceEncodingAlgorithm,
                                bool>>(
                            spiViewBinFile.SPIBinFIleInfo.TimbreAlgorithm,
                            spiViewBinFile.SPIBinFIleInfo.TimbreAlgorithm
                                .Values.Any(algorithm => algorithm)
                                ? 1
                                : 0));
                    // For channel count and output sample rate the same number fills both
                    // arguments, so a channel count of 8 gives (8, 8).
                    spiViewBinFile.Option.Add(OptionItem.MaxChannel,
                        new Option<int>(
                            spiViewBinFile.SPIBinFIleInfo.ChannelCount,
                            spiViewBinFile.SPIBinFIleInfo.ChannelCount));
                    spiViewBinFile.Option.Add(OptionItem.SampleRate,
                        new Option<int>(
                            spiViewBinFile.SPIBinFIleInfo.OutputSampleRate,
                            spiViewBinFile.SPIBinFIleInfo.OutputSampleRate));
                    // SystemClock always gets a fixed 1 as its second argument, whatever clock
                    // type was read.
                    spiViewBinFile.Option.Add(OptionItem.SystemClock,
                        new Option<OscillatorClockType>(
                            spiViewBinFile.SPIBinFIleInfo.SystemClock, 1));
                    spiViewBinFile.Option.Add(
                        OptionItem.PitchShiftRange,
                        new Option<byte>(
                            spiViewBinFile.SPIBinFIleInfo.PitchShiftRange,
                            spiViewBinFile.SPIBinFIleInfo.PitchShiftRange,
                            null, format: "± {0} semitone(s)"));
                }

                // Option for Action
                if (spiViewBinFile.ActionSections?.Count > 0)
                {
                    // Frame rate and time base are only offered when the image has action
                    // sections; the null-conditional count treats a null list as having none.
                    spiViewBinFile.Option.Add(OptionItem.FrameRate,
                        new Option<byte>(
                            spiViewBinFile.SPIBinFIleInfo.FrameRate,
                            spiViewBinFile.SPIBinFIleInfo.FrameRate));
                    spiViewBinFile.Option.Add(OptionItem.FrameTimeBase,
                        new Option<int>(
                            spiViewBinFile.SPIBinFIleInfo.TimeBase,
                            spiViewBinFile.SPIBinFIleInfo.TimeBase));
                }

                // Option for Alignment
                spiViewBinFile.Option.Add(OptionItem.Alignment,
                    new Option<SwitchType>(
                        spiViewBinFile.SPIBinFIleInfo.Alignment,
                        spiViewBinFile.SPIBinFIleInfo.Alignment ==
                        SwitchType.Off
                            ? 0
                            : 1));

                // Option for Anti copy
                spiViewBinFile.Option.Add(OptionItem.AntiCopy,
                    new Option<SwitchType>(
                        spiViewBinFile.SPIBinFIleInfo.AntiCopy,
                        spiViewBinFile.SPIBinFIleInfo.AntiCopy ==
                        SwitchType.Off
                            ? 0
                            : 1));

                // Option for N25Q series only
                spiViewBinFile.Option.Add(OptionItem.N25QSeriesOnly,
                    new Option<SwitchType>(
                        spiViewBinFile.SPIBinFIleInfo.N25QSeriesOnly,
                        spiViewBinFile.SPIBinFIleInfo
                            .N25QSeriesOnly ==
                        SwitchType.Off
                            ? 0
                            : 1));
                
                // Option for Flash Pairing
                spiViewBinFile.Option.Add(OptionItem.FlashPairing,
                    new Option<SwitchType>(
                        spiViewBinFile.SPIBinFIleInfo.FlashPairing,
                        spiViewBinFile.SPIBinFIleInfo.FlashPairing ==
                        SwitchType.Off
                            ? 0
                            : 1));

                // Option for the max midi program ROM size (MByte)
                spiViewBinFile.Option.Add(
                    OptionItem.HighestBitOfMidiProgramRomAccessAddr,
                    new Option<ushort>(
                        spiViewBinFile.SPIBinFIleInfo.MaxRomSize,
                        spiViewBinFile.SPIBinFIleInfo.MaxRomSize, null,
                        format: "{0} Mb"));

                // Option for midi program decode define
                spiViewBinFile.Option.Add(
                    OptionItem.MidiProgramStrategy,
                    new Option<string>(
                        spiViewBinFile.SPIBinFIleInfo
                            .MidiProgramDecodeDefine, spiViewBinFile
                            .SPIBinFIleInfo
                            .MidiProgramDecodeDefine.Length));

                // Option for Is embedded flash
                spiViewBinFile.Option.Add(
                    OptionItem.EmFlashStorage,
                    new Option<bool>(
                        spiViewBinFile.SPIBinFIleInfo
                            .IsEmbeddedFlash,
                        spiViewBinFile.SPIBinFIleInfo
                            .IsEmbeddedFlash
                            ? 1
                            : 0));
                
                // Cyberon Voice Recognition
                if (spiViewBinFile.CyberonVoiceRecognitionSections
                        .Count > 0)
                {
                    // These options come from the first voice recognition section only, and the
                    // count check above guarantees index 0 exists. Checksum and user get 1 when
                    // their string is non-empty and 0 when it is null or empty.
                    spiViewBinFile.Option.Add(OptionItem.CvrcFileChecksum,
                        new Option<string>(
                            spiViewBinFile
                                .CyberonVoiceRecognitionSections[0]
                                .FileChecksum,
                            string.IsNullOrEmpty(spiViewBinFile
                                .CyberonVoiceRecognitionSections[0]
                                .FileChecksum)
                                ? 0
                                : 1));
                    spiViewBinFile.Option.Add(OptionItem.CvrcFileUser,
                        new Option<string>(
                            spiViewBinFile
                                .CyberonVoiceRecognitionSections[0]
                                .FileUser, string.IsNullOrEmpty(
                                spiViewBinFile
                                    .CyberonVoiceRecognitionSections[0]
                                    .FileUser)
                                ? 0
                                : 1));
                    spiViewBinFile.Option.Add(
                        OptionItem.CvrcSpecializeEnableSwitch,
                        new Option<SwitchType>(
                            spiViewBinFile
                                .CyberonVoiceRecognitionSections[0].Adapt,
                            spiViewBinFile
                                .CyberonVoiceRecognitionSections[0]
                                .Adapt ==
                            SwitchType.Off
                                ? 0
                                : 1));
                    // Added with a fixed On and 0, independent of anything read from the image.
                    spiViewBinFile.Option.Add(
                        OptionItem.CvRInteralDoWakewordPrvt,
                        new Option<SwitchType>(
                            SwitchType.On, 0));
                }

                // Images from application version 1.97 on use their stored SPI access mode; older
                // ones are treated as quad mode, so version 1.96 gives QuadMode whatever was
                // stored.
                var flashModeType = spiViewBinFile.ApplicationVersion.CompareTo(1, 97) >= 0
                    ? spiViewBinFile.SPIBinFIleInfo.SPIAccessMode
                    : SPIFlashModeType.QuadMode;


                // A stored non-quad mode survives only when Tools is null, or when Tools lists
                // TTSBuilder at exactly 7.30 or 7.40, or TTSBuilder or SyntheticSpeechGenerator at
                // 7.40 or later; otherwise it is forced back to QuadMode. A non-quad mode with
                // only TTSBuilder 7.20 becomes QuadMode, while TTSBuilder 7.30 keeps it.
                if (spiViewBinFile.Tools != null &&
                    flashModeType != SPIFlashModeType.QuadMode &&
                    (
                        !(spiViewBinFile.Tools.Any(tool => ParseFactory.ParseToolNameToolId(tool) == ToolId.TTSBuilder && (ParseFactory.ParseVersionString(tool).CompareTo(7, 30) == 0 || ParseFactory.ParseVersionString(tool).CompareTo(7, 40) == 0))) &&
                        !(spiViewBinFile.Tools.Any(tool => new[] {ToolId.TTSBuilder, ToolId.SyntheticSpeechGenerator}.Any(id => ParseFactory.ParseToolNameToolId(tool) == id && ParseFactory.ParseVersionString(tool).CompareTo(7, 40) >= 0)))
                        )
                    )
                    flashModeType = SPIFlashModeType.QuadMode;

                // Flash mode
                spiViewBinFile.Option.Add(OptionItem.FlashAccessMode,
                    new Option<SPIFlashModeType>(
                        flashModeType,
                        (uint) QuanenoRiffSPINX1BinFileBaseInfo
                            .SPIFlashModeTypeConverter.Convert(
                                flashModeType)));

                // Anti copy 1.51 以後才支援，舊的bin file 走成 off的話error
                if (spiViewBinFile.SPIBinFIleInfo.AntiCopy == SwitchType.Off && spiViewBinFile.ApplicationVersion.CompareTo(1, 51) <= 0)
                    throw new FaultException<BinFileErrorCode>(BinFileErrorCode.BIN_FILE_OLD);
            }
        }

        /// <summary>
        /// Builds a name-to-size map of ROM use per resource kind and publishes it as the
        /// ResourcesInformation option; kinds whose sections sum to zero, including kinds with no
        /// sections, are left out.
        /// </summary>
        protected override void AnalysisResourcesInformation()
        {
            var spiViewBinFile = BinFile as SPIViewBinFile;

            // Without an SPIViewBinFile there are no sections to total, so no option is added.
            if (spiViewBinFile == null)
                return;

            var resourcesInformation = new Dictionary<string, long>();

            #region Voice

            // romSize is reused for every kind; Sum returns 0 for an empty list, which is how
            // absent kinds are skipped.
            var romSize = spiViewBinFile.VoiceSections.Sum(section => section.RomSize);

            if (romSize != 0)
                resourcesInformation.Add("Voice", romSize);

            #endregion

            #region MIDI

            romSize = spiViewBinFile.MidiSections.Sum(section => section.RomSize);

            if (romSize != 0)
            {
                // The pack range is read through a separate reader over a new MemoryStream on
                // EvData, so the shared BinaryReader's position is untouched; the using block
                // disposes only this reader.
                using (var binaryReader = new BinaryReader((new MemoryStream(EvData))))
                {
                    // The Int32 stored just before offset 1024 gives a base offset, and reading
                    // resumes 6 bytes past it, where the start and end values sit back to back.
                    binaryReader.BaseStream.Position = 1024 - 4;
                    binaryReader.BaseStream.Position = binaryReader.ReadInt32() + 6;
                    // If the value at 1020 is 2000, start is read at 2006 and end at 2010.
                    var rangeStartAddr = binaryReader.ReadInt32();
                    var rangeEndAddr = binaryReader.ReadInt32();
                    // An end of 0 falls back to EvData.Length - 16 - 1024; 5000 bytes of EvData
                    // give 3960, so the pack size becomes 3960 minus start.
                    if (rangeEndAddr == 0)
                        rangeEndAddr = EvData.Length - 16 - 1024;
                    // MIDI Pack is recorded whenever MIDI sections have ROM, and it is added
                    // before the MIDI total itself.
                    resourcesInformation.Add("MIDI Pack",
                        rangeEndAddr - rangeStartAddr);
                }

                resourcesInformation.Add("MIDI", romSize);
            }

            #endregion

            #region ACTION

            romSize = spiViewBinFile.ActionSections.Sum(section => section.RomSize);

            if (romSize != 0)
                resourcesInformation.Add("Action", romSize);

            #endregion

            #region CVR

            romSize = spiViewBinFile.CyberonVoiceRecognitionSections.Sum(section => section.RomSize);

            if (romSize != 0)
                resourcesInformation.Add("CVR", romSize);

            #endregion

            #region UserDefined

            romSize = spiViewBinFile.UserDefinedSections.Sum(section => section.RomSize);

            if (romSize != 0)
                resourcesInformation.Add("User Defined", romSize);

            #endregion

            #region LEDStrip

            romSize = spiViewBinFile.LEDStripSections.Sum(section => section.RomSize);

            if (romSize != 0)
                resourcesInformation.Add("LED String", romSize);

            #endregion

            #region VoiceTag

            romSize = spiViewBinFile.VoiceTagSections.Sum(section => section.RomSize);

            if (romSize != 0)
                resourcesInformation.Add("Voice Tag", romSize);

            #endregion

            #region Record

            romSize = spiViewBinFile.RecordSections.Sum(section => section.RomSize);

            if (romSize != 0)
                resourcesInformation.Add("Record", romSize);

            #endregion

            // The option is added only when at least one kind had ROM, with the entry count as
            // second argument; it goes to BaseViewBinFile rather than BinFile, and nothing is
            // stored when that is null.
            if (resourcesInformation.Count != 0)
                BaseViewBinFile?.Option.Add(OptionItem.ResourcesInformation,
                    new Option<Dictionary<string, long>>(
                        resourcesInformation, resourcesInformation.Count));
        }

        #endregion
    }
}
