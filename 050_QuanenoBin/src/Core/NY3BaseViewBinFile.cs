/*
 * Shared base for NY3-series view bins. It holds the section, sentence, range and pin tables as
 * properties, filled by one of the Convert overloads from either a RIFF info object or another
 * IQSpeechBinFile. It answers the base view's generic queries from these tables: GetSections
 * merges voice and mute sections, and GetSentences splits the step tables into first and second
 * modes. It also decides OTP support from the stored raw data and fixes how EV buffers are
 * wrapped.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 表示用Bin
    /// NY31以降、Quaneno.Bin.Core.ViewInterface.IOtpBinFileの実装
    /// </summary>
    internal abstract class NY3BaseViewBinFile : BaseViewBinFile, IQSpeechBinFile
    {
        protected NY3BaseViewBinFile(PastBaseBinFileReader binFileReader) : base(binFileReader)
        {
        }

        /// <summary>
        /// Registers Ev unconditionally and Otp only when the reader supplies it; IsSupportOtp
        /// later relies on that entry.
        /// </summary>
        protected NY3BaseViewBinFile(BinFileReader binFileReader) : base(binFileReader)
        {
            RawDatas.Add(RawDataType.Ev, new ByteBuffer(binFileReader.EvData));
            if (binFileReader.OtpData != null)
                RawDatas.Add(RawDataType.Otp, new ByteBuffer(binFileReader.OtpData));
        }

        /// <summary>
        /// These private setters are used only by the Convert overloads, so the tables are null
        /// until one of them has run.
        /// </summary>
        public NY3BinFileBaseInfo QSpeechBinFileInfo { get; private set; }

        public List<NY3VoiceSection> VoiceSections { get; private set; }

        public List<MuteSection> MuteSections { get; private set; }

        public Dictionary<StepTableType, List<IStep>> Sentences { get; private set; }

        public Dictionary<StepTableType, List<IStep>> Sentences_2nd { get; private set; }

        public Dictionary<StepTableType, int> Range { get; private set; }

        public Dictionary<StepTableType, int> Range_2nd { get; private set; }

        public Dictionary<PinType, IRange> Pin_Sentence { get; private set; }

        public Dictionary<PinType, IRange> Pin_Sentence_2nd { get; private set; }

        public IRange POP_Sentence { get; internal set; }

        public IRange POP_Sentence_2nd { get; internal set; }

        /// <summary>
        /// オリジナルのクラスから値を参照して登録する
        /// </summary>
        /// <returns></returns>
        public bool Convert(AbstractQuanenoRiffNY3BinFileInfo quanenoRiffNY3BinFileInfo)
        {
            // Any exception, such as a NullReferenceException from a null argument, yields false.
            // Properties assigned before the failure keep their new values.
            try
            {
                QSpeechBinFileInfo = quanenoRiffNY3BinFileInfo.BinFileBaseInfo;
                VoiceSections = quanenoRiffNY3BinFileInfo.VoiceSections;
                MuteSections = quanenoRiffNY3BinFileInfo.MuteSections;
                Sentences = quanenoRiffNY3BinFileInfo.Sentences;
                Sentences_2nd = quanenoRiffNY3BinFileInfo.Sentences_2nd;
                Range = quanenoRiffNY3BinFileInfo.Range;
                Range_2nd = quanenoRiffNY3BinFileInfo.Range_2nd;
                Pin_Sentence = quanenoRiffNY3BinFileInfo.Pin_Sentence;
                Pin_Sentence_2nd = quanenoRiffNY3BinFileInfo.Pin_Sentence_2nd;
                POP_Sentence = quanenoRiffNY3BinFileInfo.POP_Sentence;
                POP_Sentence_2nd = quanenoRiffNY3BinFileInfo.POP_Sentence_2nd;
                return true;
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Makes the same assignments as the overload above, taken from any IQSpeechBinFile, and
        /// also returns false on an exception.
        /// </summary>
        public bool Convert(IQSpeechBinFile qSpeechBinFile)
        {
            try
            {
                QSpeechBinFileInfo = qSpeechBinFile.QSpeechBinFileInfo;
                VoiceSections = qSpeechBinFile.VoiceSections;
                MuteSections = qSpeechBinFile.MuteSections;
                Sentences = qSpeechBinFile.Sentences;
                Sentences_2nd = qSpeechBinFile.Sentences_2nd;
                Range = qSpeechBinFile.Range;
                Range_2nd = qSpeechBinFile.Range_2nd;
                Pin_Sentence = qSpeechBinFile.Pin_Sentence;
                Pin_Sentence_2nd = qSpeechBinFile.Pin_Sentence_2nd;
                POP_Sentence = qSpeechBinFile.POP_Sentence;
                POP_Sentence_2nd = qSpeechBinFile.POP_Sentence_2nd;
                return true;
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
                return false;
            }
        }

        public override bool IsSupportRollingCode => false;

        public override IEnumerable<T> GetSections<T>()
        {
            // VoiceSections must be set, but MuteSections may be null. Voice sections come first,
            // then mute sections, each filtered to those of type T.
            var sections = VoiceSections.OfType<T>().ToList();
            if (MuteSections != null)
                sections.AddRange(MuteSections.OfType<T>().ToList());
            return sections;
        }

        public override Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>> GetSentences<T>()
        {
            // Both mode keys always exist, so a caller gets an empty Second table when
            // Sentences_2nd is null; Sentences itself must be set.
            Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>> sentences =
                new Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>>()
                {
                    { SentencesModeType.First, new Dictionary<StepTableType, List<T>>() },
                    { SentencesModeType.Second, new Dictionary<StepTableType, List<T>>() }
                };
            foreach (KeyValuePair<StepTableType, List<IStep>> table in Sentences)
                sentences[SentencesModeType.First].Add(table.Key, table.Value.OfType<T>().ToList());
            if (Sentences_2nd != null)
                foreach (KeyValuePair<StepTableType, List<IStep>> table in Sentences_2nd)
                    sentences[SentencesModeType.Second].Add(table.Key, table.Value.OfType<T>().ToList());
            return sentences;
        }

        /// <summary>
        /// True only when an Otp entry exists, is non-null and has a length above zero.
        /// </summary>
        public override bool IsSupportOtp =>
            RawDatas.ContainsKey(RawDataType.Otp) && RawDatas[RawDataType.Otp] != null &&
            RawDatas[RawDataType.Otp].Length > 0;

        protected override ToolId MainToolTool => ToolId.QSpeech;

        protected override void SetEvBuffer(ByteBuffer buffer)
        {
            // EV buffers are wrapped with a second argument of 1, matching the wrapping in the
            // derived classes' EV results.
            EvBuffer = new ByteBuffer(buffer, 1);
        }

        protected bool VerifyDataArray(ByteBuffer buffer, int startAddress, params byte[] testBuffer)
        {
            // Compares buffer bytes from startAddress onward with testBuffer in order and stops at
            // the first difference. With startAddress 0x10 and bytes 1, 2 it checks buffer[0x10]
            // == 1 and buffer[0x11] == 2; an empty testBuffer returns true.
            for (int i = startAddress; i < startAddress + testBuffer.Length; i++)
                if (buffer[i] != testBuffer[i - startAddress])
                    return false;
            return true;
        }
    }
}
