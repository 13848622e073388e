/*
 * Presents an SPI bin, loaded by either reader type, as a view. Each constructor stores the
 * reader's EV bytes, when present, as raw data under both the Ev and SPI keys. The OTP and EV
 * buffers are built lazily from that Ev entry on first use. The section lists and sentences start
 * empty and are filled by Convert, which takes them over from another ISPIBinFIle. GetOtpBuffer
 * checks the requested OTP id against chip families before returning a buffer, while GetEvBuffer
 * runs an EV modification step only for NYT chips.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// SPI Bin檔之邏輯檢視模組。
    /// </summary>
    internal class SPIViewBinFile : BaseViewBinFile, ISPIBinFIle, IOtpBinFile
    {

        /// <summary>
        /// Cache behind OtpBuffer; it stays null until the Ev raw data can be read.
        /// </summary>
        private ByteBuffer _otpBuffer;

        public ByteBuffer OtpBuffer
        {
            get
            {
                // Lazy fill: if the Ev raw data is not Ok, null is returned and the field stays
                // null, so the next read tries again.
                if (this._otpBuffer == null)
                {
                    var localBuffer = this.GetRawData(RawDataType.Ev);

                    if (!localBuffer.Ok)
                    {
                        return null;
                    }

                    this.SetOtpBuffer((ByteBuffer)localBuffer.Buffer);
                }

                return this._otpBuffer;
            }

            private set
            {
                this._otpBuffer = value;
            }
        }

        /// <summary>
        /// 是否支援OTP功能
        /// </summary>
        public override bool IsSupportOtp => false;

        /// <summary>
        /// 是否支援滾碼功能
        /// </summary>
        public override bool IsSupportRollingCode => false;

        /// <summary>
        /// Gathers the sections of type T from all lists in a fixed order: voice, MIDI, action,
        /// Cyberon, record, LED strip, voice tag, user-defined, reserved. A list can be null after
        /// Convert, so each one is checked. When VoiceSections is null, the result starts from the
        /// initial empty list.
        /// </summary>
        public override IEnumerable<T> GetSections<T>()
        {
            List<T> sections = new List<T>();
            if (this.VoiceSections != null)
                sections = this.VoiceSections.OfType<T>().ToList();
            if (this.MidiSections != null)
            {
                sections.AddRange(this.MidiSections.OfType<T>().ToList());
            }

            if (this.ActionSections != null)
            {
                sections.AddRange(this.ActionSections.OfType<T>().ToList());
            }

            if (this.CyberonVoiceRecognitionSections != null)
            {
                sections.AddRange(this.CyberonVoiceRecognitionSections.OfType<T>().ToList());
            }

            if (this.RecordSections != null)
            {
                sections.AddRange(this.RecordSections.OfType<T>());
            }

            if (this.LEDStripSections != null)
            {
                sections.AddRange(this.LEDStripSections.OfType<T>());
            }

            if (this.VoiceTagSections != null)
            {
                sections.AddRange(this.VoiceTagSections.OfType<T>());
            }

            if (this.UserDefinedSections != null)
            {
                sections.AddRange(this.UserDefinedSections.OfType<T>().ToList());
            }

            if (this.ReservedSections != null)
            {
                sections.AddRange(this.ReservedSections.OfType<T>().ToList());
            }
            return sections;
        }
        /// <summary>
        /// These start empty and are replaced wholesale by Convert.
        /// </summary>
        public SPIBinFileInfo SPIBinFIleInfo { get; private set; } = new SPIBinFileInfo();
        public Dictionary<StepTableType, List<IStep>> Sentences { get; private set; } = new Dictionary<StepTableType, List<IStep>>();
        public List<SpiVoiceSection> VoiceSections { get; private set; } = new List<SpiVoiceSection>();
        public List<SpiMidiSection> MidiSections { get; private set; } = new List<SpiMidiSection>();
        public List<SpiActionSection> ActionSections { get; private set; } = new List<SpiActionSection>();
        public List<SpiUserDefinedSection> UserDefinedSections { get; private set; } = new List<SpiUserDefinedSection>();
        public List<SpiCyberonVoiceRecognitionSection> CyberonVoiceRecognitionSections { get; private set; } = new List<SpiCyberonVoiceRecognitionSection>();
        public List<SpiRecordSection> RecordSections { get; private set; } = new List<SpiRecordSection>();
        public List<SpiLEDStripSection> LEDStripSections { get; private set; } = new List<SpiLEDStripSection>();
        public List<SpiVoiceTagSection> VoiceTagSections { get; private set; } = new List<SpiVoiceTagSection>();
        public List<SpiReservedSection> ReservedSections { get; private set; } = new List<SpiReservedSection>();


        internal SPIViewBinFile(SPIPastBinFileReader binFileReader) : base(binFileReader)
        {
            this.BinFileInfo = new BinFileInfo("SPI", binFileReader.CheckSum, binFileReader.ChipSeries, string.Empty);
            this.Checksum = binFileReader.CheckSum;
            this.ApplicationVersion = binFileReader.ApplicationVersion;
            this.Chip = new Chip(ChipFamily.SPI, binFileReader.ChipSeries);

            // Past-format readers mark the view with IsPastBinFileFormat true; when EvData is
            // null, no raw data entries are added.
            this.Option.Add(OptionItem.IsPastBinFileFormat, new Option<bool>(true, 1));
            if (binFileReader.EvData != null)
            {
                this.RawDatas.Add(RawDataType.Ev, new ByteBuffer(binFileReader.EvData));
                // The SPI key holds the same ByteBuffer instance as Ev, so a change made through
                // one key is seen through the other.
                this.RawDatas.Add(RawDataType.SPI, this.RawDatas[RawDataType.Ev]);
            }

        }

        internal SPIViewBinFile(BinFileReader binFileReader) : base(binFileReader)
        {
            this.Chip = new Chip(ChipFamily.SPI, binFileReader.BinFileInfo.ChipSeries);

            // The checksum text gets a 0x prefix before parsing. On success its four bytes, in
            // BitConverter order, overwrite EvData at Length-16 through Length-13 before the data
            // is wrapped. For example, if the text parses to 0x1A2B and the array holds 256 bytes,
            // a little-endian machine writes 2B 1A 00 00 at indexes 240 to 243. The reader's own
            // array is changed in place.
            if (StringUtils.TryParseInteger($"0x{binFileReader.BinFileInfo.Checksum}", out int value, 1024))
            {
                var temp = BitConverter.GetBytes(value);
                for (int i = 0; i < 4; i++)
                {
                    binFileReader.EvData[binFileReader.EvData.Length - 16 + i] = temp[i];
                }
            }
            this.RawDatas.Add(RawDataType.Ev, new ByteBuffer(binFileReader.EvData));
            this.RawDatas.Add(RawDataType.SPI, this.RawDatas[RawDataType.Ev]);
            // Readers of this type mark the view as not past format.
            this.Option.Add(OptionItem.IsPastBinFileFormat, new Option<bool>(false, 0));
        }

        /// <summary>
        /// 回傳Sentence資料。
        /// </summary>
        public override Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>> GetSentences<T>()
        {
            // Only the First mode is filled; each step table keeps its key and holds just the
            // steps that are T, which can be an empty list.
            var retValue = new Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>>()
            {
                { SentencesModeType.First, new Dictionary<StepTableType, List<T>>()}
            };
            foreach (var kvp in this.Sentences)
            {
                retValue[SentencesModeType.First].Add(kvp.Key, kvp.Value.OfType<T>().ToList());
            }
            return retValue;
        }

        /// <summary>
        /// 取得OTP輸出所需之Bytes
        /// </summary>
        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // OTP families whose ids require a given chip series; an id found in one of them is
            // refused unless this view's chip series matches.
            var familyToChipSeries = new Dictionary<ChipFamily, ChipSeries>()
            {
                { ChipFamily.NT0, ChipSeries.NYT },
                { ChipFamily.NT1, ChipSeries.NYT },
                { ChipFamily.ND0, ChipSeries.NY6 },
            };

            try
            {
                var programError = false;
                // For example, an id listed among the ND0 bodies returns NO_OTP_DATA at once on an
                // NYT chip; on an NY6 chip, programError becomes true and the SPI check below is
                // skipped.
                foreach (var item in familyToChipSeries)
                {
                    if (OtpManager.GetBodies(item.Key).Any(localOtp => localOtp.Id == id))
                    {
                        if (this.Chip.ChipSeries != item.Value)
                        {
                            return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
                        }
                        programError = true;
                    }
                }

                // An id not claimed by any mapped family must appear among the SPI family's OTP
                // bodies.
                if (
                    !programError
                    &&
                    OtpManager.GetBodies(ChipFamily.SPI).All(localOtp => localOtp.Id != id)
                    )
                {
                    return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA);
                }

                // Each call wraps the cached OtpBuffer in a new ByteBuffer.
                return new BinBufferResult(new ByteBuffer(this.OtpBuffer, 1, 0));

            }
            catch (OutOfMemoryException)
            {
                // Running out of memory while building the buffer is reported as
                // BUFFER_OVER_ROMSIZE.
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);
            }
        }

        protected override Quaneno.Tools.ToolId MainToolTool => Quaneno.Tools.ToolId.NYPastBin;
        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            try
            {
                // The EV buffer is filled once from the Ev raw data and reused on later calls.
                if (this.EvBuffer == null)
                {
                    this.SetEvBuffer((ByteBuffer)this.GetRawData(RawDataType.Ev).Buffer);
                }

                if (this.Chip.ChipSeries == ChipSeries.NYT)
                {
                    // A config that is not already an NX_AbstractConfig is wrapped in an
                    // NX_Config; a null config, or one that is not a ConfigData, falls back to a
                    // new NX_ProgramConfig.
                    if (!(config is NX_AbstractConfig cfg))
                    {
                        cfg = new NX_Config(config as ConfigData ?? new NX_ProgramConfig(), this.EvBuffer, 3);
                    }

                    // NYT callers receive the model's own EvBuffer after Execute; other series get
                    // the cached EvBuffer unchanged.
                    var model = this.GetEvModify(id, revision, cfg);
                    model.Execute();
                    return new BinBufferResult(model.EvBuffer);
                }
                else
                {
                    return new BinBufferResult(this.EvBuffer);
                }
            }
            catch (OutOfMemoryException)
            {
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE);
            }
        }

        /// <summary>
        /// Both this setter and SetOtpBuffer store a new ByteBuffer built around the given one, not
        /// the argument itself.
        /// </summary>
        protected override void SetEvBuffer(ByteBuffer buffer)
        {
            this.EvBuffer = new ByteBuffer(buffer, 1, 0);
        }
        public void SetOtpBuffer(ByteBuffer buffer)
        {
            this.OtpBuffer = new ByteBuffer(buffer, 1, 0);
        }
        /// <summary>
        /// Measured from the Ev raw data, not from the cached OtpBuffer; returns 0 when the raw
        /// data is not Ok.
        /// </summary>
        public long GetOtpBufferSize
        {
            get
            {
                var localBuffer = this.GetRawData(RawDataType.Ev);

                if (localBuffer.Ok)
                {
                    return localBuffer.Buffer.Length;
                }
                return 0;
            }
        }
        /// <summary>
        /// Takes over the other file's info, sentences and section lists by reference, so later
        /// changes to those lists are shared by both objects. Any exception, such as one from a
        /// null argument, yields false, and assignments made before a failing getter stay in place.
        /// </summary>
        public bool Convert(ISPIBinFIle binFileInfo)
        {
            try
            {
                this.SPIBinFIleInfo = binFileInfo.SPIBinFIleInfo;
                this.VoiceSections = binFileInfo.VoiceSections;
                this.MidiSections = binFileInfo.MidiSections;
                this.ActionSections = binFileInfo.ActionSections;
                this.UserDefinedSections = binFileInfo.UserDefinedSections;
                this.CyberonVoiceRecognitionSections = binFileInfo.CyberonVoiceRecognitionSections;
                this.Sentences = binFileInfo.Sentences;
                this.RecordSections = binFileInfo.RecordSections;
                this.LEDStripSections = binFileInfo.LEDStripSections;
                this.VoiceTagSections = binFileInfo.VoiceTagSections;
                this.ReservedSections = binFileInfo.ReservedSections;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
