/*
 * Gives a read-only view of an NY1 bin file, built from either an older or a current reader. The
 * chip is resolved from the OTP table, falling back to the mask-ROM table. The sentence and
 * section data are taken by reference from a model through Convert. GetOtpBuffer checks that the
 * requested OTP id belongs to the current chip family, that OTP data exists, and that the data
 * fits the ROM both before and after modification. GetEvBuffer only serves the FDB board, running
 * the EV modifier over the buffer rebuilt from raw data.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class          NY1ViewBinFile
                            : BaseViewBinFile
                            , IQLightBinFile
                            , IOtpBinFile
    {
        /// <summary>
        /// Written only through SetOtpBuffer, which wraps the bytes in an NY1OtpBuffer; stays null
        /// when no OTP data was supplied.
        /// </summary>
        public ByteBuffer   OtpBuffer
        {
            get;
            private set;
        }
        /// <summary>
        /// Older-reader path. It copies bin info and limits, resolves the chip, then takes the
        /// model from the reader itself. The explicit cast to IQLightBinFile throws
        /// InvalidCastException if the reader does not implement it.
        /// </summary>
        internal NY1ViewBinFile(absNY1PastBinFileReader binFileReader)
            : base(binFileReader)
        {
            BinFileInfo                             = binFileReader.BinFileInfo;
            LimitInfo                               = binFileReader.LimitInfo;
            // When the OTP lookup returns the all-bits-set id (OtpId)~0, the chip is built from
            // the mask-ROM table with a different constructor shape; otherwise it is built from
            // the OTP entry and chip series.
            Chip                                    = OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id != (OtpId)~0
                                                        ? new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.ChipSeries, binFileReader.BinFileInfo.Chip)
                                                        : new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip, binFileReader.BinFileInfo);
            // Convert catches its own exceptions and reports failure as false instead of throwing.
            Convert((IQLightBinFile)binFileReader);
            ApplicationVersion                      = binFileReader.ProductVersion;
            RawDatas.Add(RawDataType.Ev,            new ByteBuffer(binFileReader.EvData));
            // In this path the OTP bytes are passed to SetOtpBuffer without a null check, unlike
            // the current-reader constructor.
            SetOtpBuffer(new ByteBuffer(binFileReader.OtpData));
        }

        /// <summary>
        /// Current-reader path. It sets the chip and raw data only. Convert is not called in this
        /// constructor, so the model properties stay null here until a Convert call assigns them.
        /// </summary>
        internal NY1ViewBinFile(BinFileReader binFileReader)
            : base(binFileReader)
        {
            Chip                                    = OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id != (OtpId)~0
                                                        ? new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.ChipSeries, binFileReader.BinFileInfo.Chip)
                                                        : new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip, binFileReader.BinFileInfo);
            RawDatas.Add(RawDataType.Ev,            new ByteBuffer(binFileReader.EvData));
            // OTP data is optional here. Without it no Otp raw data is added and OtpBuffer stays
            // null, which GetOtpBuffer reports as NO_OTP_DATA.
            if (binFileReader.OtpData != null)
            {
                var otpBuffer = new ByteBuffer(binFileReader.OtpData);
                // The raw-data table keeps the plain buffer, while OtpBuffer holds the
                // NY1OtpBuffer wrapper made from the same buffer.
                RawDatas.Add(RawDataType.Otp,       otpBuffer);
                SetOtpBuffer(otpBuffer);
            }
        }

        /// <summary>
        /// NY1 always reports OTP support, whether or not OTP data was actually loaded.
        /// </summary>
        public  override    bool                                    IsSupportOtp                        { get { return true; } }
        public  override    bool                                    IsSupportRollingCode                { get { return false; } }
        public  override    IEnumerable<T>                          GetSections<T>()
        {
            // Returns a new list holding only the signal sections of type T; OfType throws if
            // SignalSections is still null.
            return SignalSections.OfType<T>().ToList();
        }
        /// <summary>
        /// Builds a fresh two-mode map in which each step list is filtered to type T. For example,
        /// if Sentences holds table A with three steps of which one is a T, then result[First][A]
        /// holds that one step. Tables with no T steps still appear, with empty lists.
        /// </summary>
        public  override    Dictionary<SentencesModeType,
                                        Dictionary<StepTableType,
                                                        List<T>>>   GetSentences<T>()
        {
            var                                                                         result
                                                                                        = new Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>>
                                                                                            {
                                                                                                { SentencesModeType.First,          new Dictionary<StepTableType, List<T>>() },
                                                                                                { SentencesModeType.Second,         new Dictionary<StepTableType, List<T>>() }
                                                                                            };
            foreach (var         input          in Sentences)
            {
                result[SentencesModeType.First].Add(input.Key,                          input.Value.OfType<T>().ToList());
            }
            foreach (var         input          in Sentences_2nd)
            {
                result[SentencesModeType.Second].Add(input.Key,                         input.Value.OfType<T>().ToList());
            }
            return result;
        }

        public  NY1BinFileBaseInfo                                  NorriTecBinFileInfo
        {
            get;
            private set;
        }
        public  List<NY1SignalSection>                              SignalSections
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
        public  Dictionary<PinType, IRange>                         Pin_Sentence
        {
            get;
            private set;
        }
        public  Dictionary<PinType, IRange>                         Pin_Sentence_2nd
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
        /// <summary>
        /// Assigns references, so the view shares the model's collections rather than copying them.
        /// If the source is null, the first read throws, is caught, and false comes back with
        /// nothing assigned.
        /// </summary>
        public  bool                                                Convert(AbstractQuanenoRiffNY1BinFileInfo quanenoRiffNY1BinFileInfo)
        {
            try
            {
                NorriTecBinFileInfo                       = quanenoRiffNY1BinFileInfo.BinFileBaseInfo;
                SignalSections                          = quanenoRiffNY1BinFileInfo.SignalSections;
                Sentences                               = quanenoRiffNY1BinFileInfo.Sentences;
                Sentences_2nd                           = quanenoRiffNY1BinFileInfo.Sentences_2nd;
                Range                                   = quanenoRiffNY1BinFileInfo.Range;
                Range_2nd                               = quanenoRiffNY1BinFileInfo.Range_2nd;
                Pin_Sentence                            = quanenoRiffNY1BinFileInfo.Pin_Sentence;
                Pin_Sentence_2nd                        = quanenoRiffNY1BinFileInfo.Pin_Sentence_2nd;
                POP_Sentence                            = quanenoRiffNY1BinFileInfo.POP_Sentence;
                POP_Sentence_2nd                        = quanenoRiffNY1BinFileInfo.POP_Sentence_2nd;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Same reference sharing as the other overload, but reading from any IQLightBinFile, such
        /// as an NY1BinFile or a reader that implements the interface.
        /// </summary>
        public  bool                                                Convert(IQLightBinFile norriTecBinFile)
        {
            try
            {
                NorriTecBinFileInfo                       = norriTecBinFile.NorriTecBinFileInfo;
                SignalSections                          = norriTecBinFile.SignalSections;
                Sentences                               = norriTecBinFile.Sentences;
                Sentences_2nd                           = norriTecBinFile.Sentences_2nd;
                Range                                   = norriTecBinFile.Range;
                Range_2nd                               = norriTecBinFile.Range_2nd;
                Pin_Sentence                            = norriTecBinFile.Pin_Sentence;
                Pin_Sentence_2nd                        = norriTecBinFile.Pin_Sentence_2nd;
                POP_Sentence                            = norriTecBinFile.POP_Sentence;
                POP_Sentence_2nd                        = norriTecBinFile.POP_Sentence_2nd;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// The id is checked against the current chip family, then against data presence, then
        /// against ROM size before and after running the OTP modifier.
        /// </summary>
        public  override    BinBufferResult                         GetOtpBuffer(OtpId id, ChipRevision revision, Quaneno.Core.IConfigData config)
        {
            if (OtpManager.GetBodies(Quaneno.Core.ChipFamily.Current)
                        .All(otp => otp.Id != id))
            {
                // The error carries the OTP id's description under "OTP_ID", or an empty string
                // when there is no description.
                return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT,
                                            new Dictionary<string, string> { { "OTP_ID", id.GetDescription() ?? "" } });
            }
            // The body is looked up for the given revision only after the id is known to be in the
            // family.
            var otp                                                                     = OtpManager.GetBody(id, revision);
            if (OtpBuffer == null)
            {
                return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA, null);
            }
            // The ROM must hold at least the buffer's length. For example, a 4096-byte ROM with a
            // 4100-byte buffer returns BUFFER_OVER_ROMSIZE.
            if (otp.RomSizeInByte < OtpBuffer.Length)
            {
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE, null);
            }
            // The modified buffer is measured again before it is returned, so a buffer that fits
            // before modification but not after is still refused.
            var otpModify                                                               = GetOtpModify(id, revision, config);
            otpModify.Execute();
            if (otp.RomSizeInByte < otpModify.OtpBuffer.Length)
            {
                return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE, null);
            }
            return new BinBufferResult(otpModify.OtpBuffer);
        }
        protected   override    ToolId                                  MainToolTool
        {
            get
            {
                // Fixed tool id reported for every NY1 view.
                return ToolId.QComposerForNorriTec;
            }
        }
        public  override    BinBufferResult                         GetEvBuffer(EvId id, ChipRevision revision, Quaneno.Core.IConfigData config)
        {
            // Only FDB is served; NotSet and every other EV id fall through to the same not-match
            // error.
            if (id == EvId.NotSet)
            {
                return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB, null);
            }
            else if (id == EvId.FDB)
            {
                // The EV buffer is rebuilt from raw data on each call before the null check, so
                // missing EV raw data shows up here.
                SetEvBufferFromRawData();
                // A missing EV buffer is reported with the NO_OTP_DATA code.
                if (EvBuffer == null)             return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA, null);
                var modify                          = GetEvModify(id, revision, config);
                modify.Execute();
                return new BinBufferResult(modify.EvBuffer);
            }
            return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB, null);
        }
        /// <summary>
        /// Sealed, so subclasses of this view cannot change how the EV buffer is copied.
        /// </summary>
        protected   sealed override void                                SetEvBuffer(ByteBuffer buffer)
        {
            EvBuffer                                                                    = new ByteBuffer(buffer, 1, 0x00);
        }
        /// <summary>
        /// Public, so callers can replace the OTP data; every buffer stored goes through the
        /// NY1OtpBuffer wrapper.
        /// </summary>
        public  void                                                    SetOtpBuffer(ByteBuffer buffer)
        {
            OtpBuffer                                                                   = new NY1OtpBuffer(buffer);
        }
        public  long                                                    GetOtpBufferSize
        {
            get
            {
                // Reports 0 when no OTP buffer is set, instead of throwing.
                return OtpBuffer?.Length ?? 0;
            }
        }
    }
}
