/*
 * Shared read-only base for NY2 bin file views. It exposes voice, MIDI and mute sections, plus
 * two-mode step tables, ranges, and pin, jump, POP and matrix ranges, all taken by reference from
 * a model through Convert. The OTP buffer loads lazily from Otp raw data on first read and is
 * cached once loading succeeds. GetOtpBuffer checks family membership, data presence and ROM size
 * before running the OTP modifier. GetEvBuffer accepts only the NY2 board and, on revisions before
 * _1E, refuses EV data that enables both voice select and motor recover 1.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    internal abstract class          NY2BaseViewBinFile
                                    : BaseViewBinFile
                                    , IQToneBinFile
                                    , IOtpBinFile
    {
        /// <summary>
        /// Cache behind OtpBuffer; filled on first successful read or by SetOtpBuffer.
        /// </summary>
        private ByteBuffer                                          _otpBuffer;
        public ByteBuffer                                           OtpBuffer
        {
            // Lazy load. When the cache is empty, the Otp raw data is fetched and wrapped through
            // SetOtpBuffer. If the fetch fails, null is returned and nothing is cached, so the
            // next read tries again.
            get
            {
                if (_otpBuffer == null)
                {
                    var otpResult                                           = GetRawData(RawDataType.Otp);
                    if (!otpResult.Ok) return null;
                    SetOtpBuffer((ByteBuffer)otpResult.Buffer);
                }
                return _otpBuffer;
            }
            private set
            {
                _otpBuffer                                              = value;
            }
        }
        /// <summary>
        /// Both constructors only hand the reader to the base. The section and sentence properties
        /// stay null until a Convert call assigns them, and GetSections and GetSentences read them.
        /// </summary>
        protected NY2BaseViewBinFile(PastBaseBinFileReader binFileReader)
            : base(binFileReader)
        {
        }

        protected NY2BaseViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
        }

        public  NY2BinFileBaseInfo                                  QToneBinFileInfo
        {
            get;
            private set;
        }
        public  List<NY2VoiceSection>                               VoiceSections
        {
            get;
            private set;
        }
        public  List<MidiSection>                                   MidiSections
        {
            get;
            private set;
        }
        public  List<NY2MuteSection>                                MuteSections
        {
            get;
            private set;
        }

        public  Dictionary<StepTableType, List<IStep>>              Sentences
        {
            get;
            private set;
        }
        public  Dictionary<StepTableType, List<IStep>>              Sentences_2nd
        {
            get;
            private set;
        }

        public  Dictionary<StepTableType, int>                      Range
        {
            get;
            private set;
        }
        public  Dictionary<StepTableType, int>                      Range_2nd
        {
            get;
            private set;
        }

        public  Dictionary<PinType,IRange>                          Pin_Sentence
        {
            get;
            private set;
        }
        public  Dictionary<PinType,IRange>                          Pin_Sentence_2nd
        {
            get;
            private set;
        }

        public  IRange                                              Jump_Sentence
        {
            get;
            private set;
        }
        public  IRange                                              Jump_Sentence_2nd
        {
            get;
            private set;
        }
        public  IRange                                              POP_Sentence
        {
            get;
            private set;
        }
        public  IRange                                              POP_Sentence_2nd
        {
            get;
            private set;
        }
        public  Dictionary<MatrixSentenceType,IRange>               Matrix_Sentence
        {
            get;
            private set;
        }
        public  Dictionary<MatrixSentenceType,IRange>               Matrix_Sentence_2nd
        {
            get;
            private set;
        }
        /// <summary>
        /// Assigns references, so the view shares the model's collections. A null source throws on
        /// the first read, is caught, and yields false with nothing assigned.
        /// </summary>
        public  bool                                                Convert(AbstractQuanenoRiffNY2BinFileInfo quanenoRiffNY2BinFileInfo)
        {
            try
            {
                QToneBinFileInfo                        = quanenoRiffNY2BinFileInfo.BinFileBaseInfo;
                VoiceSections                           = quanenoRiffNY2BinFileInfo.VoiceSections;
                MidiSections                            = quanenoRiffNY2BinFileInfo.MidiSections;
                MuteSections                            = quanenoRiffNY2BinFileInfo.MuteSections;
                Sentences                               = quanenoRiffNY2BinFileInfo.Sentences;
                Sentences_2nd                           = quanenoRiffNY2BinFileInfo.Sentences_2nd;
                Range                                   = quanenoRiffNY2BinFileInfo.Range;
                Range_2nd                               = quanenoRiffNY2BinFileInfo.Range_2nd;
                Pin_Sentence                            = quanenoRiffNY2BinFileInfo.Pin_Sentence;
                Pin_Sentence_2nd                        = quanenoRiffNY2BinFileInfo.Pin_Sentence_2nd;
                Jump_Sentence                           = quanenoRiffNY2BinFileInfo.Jump_Sentence;
                Jump_Sentence_2nd                       = quanenoRiffNY2BinFileInfo.Jump_Sentence_2nd;
                POP_Sentence                            = quanenoRiffNY2BinFileInfo.POP_Sentence;
                POP_Sentence_2nd                        = quanenoRiffNY2BinFileInfo.POP_Sentence_2nd;
                Matrix_Sentence                         = quanenoRiffNY2BinFileInfo.Matrix_Sentence;
                Matrix_Sentence_2nd                     = quanenoRiffNY2BinFileInfo.Matrix_Sentence_2nd;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Same reference sharing as the other overload, reading from any IQToneBinFile.
        /// </summary>
        public  bool Convert(IQToneBinFile qToneBinFile)
        {
            try
            {
                QToneBinFileInfo                        = qToneBinFile.QToneBinFileInfo;
                VoiceSections                           = qToneBinFile.VoiceSections;
                MidiSections                            = qToneBinFile.MidiSections;
                MuteSections                            = qToneBinFile.MuteSections;
                Sentences                               = qToneBinFile.Sentences;
                Sentences_2nd                           = qToneBinFile.Sentences_2nd;
                Range                                   = qToneBinFile.Range;
                Range_2nd                               = qToneBinFile.Range_2nd;
                Pin_Sentence                            = qToneBinFile.Pin_Sentence;
                Pin_Sentence_2nd                        = qToneBinFile.Pin_Sentence_2nd;
                Jump_Sentence                           = qToneBinFile.Jump_Sentence;
                Jump_Sentence_2nd                       = qToneBinFile.Jump_Sentence_2nd;
                POP_Sentence                            = qToneBinFile.POP_Sentence;
                POP_Sentence_2nd                        = qToneBinFile.POP_Sentence_2nd;
                Matrix_Sentence                         = qToneBinFile.Matrix_Sentence;
                Matrix_Sentence_2nd                     = qToneBinFile.Matrix_Sentence_2nd;
                return true;
            }
            catch
            {
                return false;
            }
        }
        public  override    bool                                    IsSupportRollingCode                { get { return false; } }
        public override IEnumerable<T>                              GetSections<T>()
        {
            // Result order is voice sections, then MIDI, then mute, each filtered to type T.
            var result                              = VoiceSections.OfType<T>().ToList();
            result.AddRange(MidiSections.OfType<T>().ToList());
            result.AddRange(MuteSections.OfType<T>().ToList());
            return result;
        }
        /// <summary>
        /// Builds a fresh two-mode map with each step list filtered to type T; tables with no T
        /// steps keep an empty list.
        /// </summary>
        public override Dictionary<SentencesModeType,
                                   Dictionary<StepTableType,
                                              List<T>>>             GetSentences<T>()
        {
            var                                                                     result
                                                                                    = new Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>>
                                                                                            {
                                                                                                { SentencesModeType.First,          new Dictionary<StepTableType, List<T>>() },
                                                                                                { SentencesModeType.Second,         new Dictionary<StepTableType, List<T>>() }
                                                                                            };

            foreach (var     input              in Sentences)
            {
                result[SentencesModeType.First].Add(input.Key,                          input.Value.OfType<T>().ToList());
            }

            foreach (var  input                 in Sentences_2nd)
            {
                result[SentencesModeType.Second].Add(input.Key,                         input.Value.OfType<T>().ToList());
            }

            return result;
        }

        /// <summary>
        /// True only when the lazily loaded OTP buffer exists and is non-empty; reading this
        /// property can trigger that load.
        /// </summary>
        public      override    bool                                IsSupportOtp                        { get { return OtpBuffer != null && OtpBuffer.Length != 0; } }
        protected   override    ToolId                              MainToolTool                        { get { return ToolId.QTone; } }
        public  void                                                SetOtpBuffer(ByteBuffer buffer)
        {
            OtpBuffer                                               = new NY2OtpBuffer(buffer);
        }
        /// <summary>
        /// Reads the Otp raw data directly instead of the cached wrapper, returning its length or 0
        /// when the fetch fails.
        /// </summary>
        public  long                                                GetOtpBufferSize                    { get { var otpResult = GetRawData(RawDataType.Otp); return otpResult.Ok ? otpResult.Buffer.Length : 0; } }
        /// <summary>
        /// Checks run in order: family membership, OTP data present, ROM size, then the OTP
        /// modifier runs.
        /// </summary>
        public  override    BinBufferResult                         GetOtpBuffer(OtpId id, ChipRevision revision, Quaneno.Core.IConfigData config)
        {
            // Only bodies of the chip's own family are accepted.
            if (OtpManager.GetBodies(Chip.ChipFamily).All(otp => otp.Id != id))
            {
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT,
                                            new Dictionary<string, string> { { "OTP_ID", id.GetDescription() ?? "" } });
            }
            // Reading OtpBuffer here may trigger the lazy load from raw data.
            if (OtpBuffer == null)          return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA, null);
            var otp                                                                     = OtpManager.GetBody(id, revision);
            // The ROM must hold at least the buffer's length; for example, a 2048-byte ROM with a
            // 3000-byte buffer returns BUFFER_OVER_ROMSIZE.
            if (otp.RomSizeInByte < OtpBuffer.Length)
            {
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE, null);
            }
            var otpModify                                                               = GetOtpModify(id, revision, config);
            otpModify.Execute();
            return new BinBufferResult(otpModify.OtpBuffer);
        }
        public  override    BinBufferResult                         GetEvBuffer(EvId id, ChipRevision revision, Quaneno.Core.IConfigData config)
        {
            // Only the NY2 EV board is served; every other id gets the not-match error.
            if (id != EvId.NY2)
            {
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB, null);
            }
            // The EV buffer is rebuilt from raw data before the null check on every call.
            SetEvBufferFromRawData();
            if (EvBuffer == null)           return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA, null);
            // The combined-setting check below applies only to revisions ordered before _1E; later
            // revisions skip it.
            if (revision < ChipRevision._1E)
            {
                // Shift binds tighter than &, so this reads bits 4–5 of byte 0x2110. For example,
                // 0x30 gives 3, meaning not enabled, while 0x10 gives 1, meaning enabled.
                var voiceSelectEnabled = (EvBuffer[0x2110] >> 4 & 0x03) != 0x03;
                // Reads bit 0 of byte 0x2104.
                var motorRecover1Enabled = (EvBuffer[0x2104] & 1) == 1;
                // For example, byte 0x2110 = 0x10 together with byte 0x2104 = 0x01 is refused with
                // this error.
                if (voiceSelectEnabled && motorRecover1Enabled)     return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NY2_EV_MOTOR_RECOVER_1_AND_VOICE_SELECT_ENABLED, null);
            }
            var modify          = GetEvModify(id, revision, config);
            modify.Execute();
            return new BinBufferResult(modify.EvBuffer);
        }
        /// <summary>
        /// Not sealed here, so concrete NY2 views may still override how the EV buffer is copied.
        /// </summary>
        protected   override    void                                SetEvBuffer(ByteBuffer buffer)
        {
            EvBuffer                                                                    = new ByteBuffer(buffer, 1, 0x00);
        }
    }
}
