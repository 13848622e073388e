/*
 * Wraps a bin image read through a BinFileReader, choosing its Chip from either the OTP or the
 * mask ROM table. It builds OTP and EV buffers on request after a series of checks, then runs a
 * modifier over them. The Convert overloads fill the object from parsed RIFF blocks; the QSpeech
 * overload also trims every pin table down to the display pins. GetSections and GetSentences read
 * the lists set by that overload, so it has to run first. If it has not run, GetSections throws on
 * the null VoiceSections.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// Read-only view of an IxbeZo image that also carries the QSpeech sections, sentences, ranges
    /// and pin tables.
    /// </summary>
    internal class IxbeZoViewBinFile : NY5ViewBinFile, IQSpeechBinFile
    {
        public NY3BinFileBaseInfo QSpeechBinFileInfo { get; private set; }

        public List<NY3VoiceSection> VoiceSections { get; private set; }

        public List<MuteSection> MuteSections { get; private set; }

        public Dictionary<StepTableType, List<IStep>> Sentences { get; private set; }

        public Dictionary<StepTableType, List<IStep>> Sentences_2nd { get; private set; }

        public Dictionary<StepTableType, Int32> Range { get; private set; }

        public Dictionary<StepTableType, Int32> Range_2nd { get; private set; }

        public Dictionary<PinType, IRange> Pin_Sentence { get; private set; }

        public Dictionary<PinType, IRange> Pin_Sentence_2nd { get; private set; }

        public IRange POP_Sentence { get; private set; }

        public IRange POP_Sentence_2nd { get; private set; }

        internal IxbeZoViewBinFile(BinFileReader binFileReader) : base(binFileReader)
        {
            // When the OTP lookup gives the Id (OtpId)(-1), the chip is built from the mask ROM
            // body with a null third argument. Otherwise it is built from the OTP body together
            // with the chip series.
            Chip = OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id == (OtpId)(-1) ?
                new Chip(MaskRomManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.Chip, null) :
                new Chip(OtpManager.GetBody(binFileReader.BinFileInfo.Chip).Id, binFileReader.BinFileInfo.ChipSeries, binFileReader.BinFileInfo.Chip);
        }

        public override Boolean IsSupportOtp => true;

        public override BinBufferResult GetOtpBuffer(OtpId id, ChipRevision revision, IConfigData config)
        {
            // Only OTP ids listed for the Nuc122Pdn family are accepted. The description falls
            // back to an empty string so the error detail never holds null.
            if (OtpManager.GetBodies(ChipFamily.Nuc122Pdn).All(otp => otp.Id != id)) { return new BinBufferResult(BinBufferErrorCode.OTP_NOT_SUPPORT, new Dictionary<String, String>() { { "OTP_ID", EnumEx.GetDescription(id) ?? "" } }); }
            if (OtpBuffer == null) { return new BinBufferResult(BinBufferErrorCode.NO_OTP_DATA); }

            Otp otp = OtpManager.GetBody(id, revision);

            // A buffer exactly as long as the ROM passes; only a strictly longer one is rejected.
            if (otp.RomSizeInByte < OtpBuffer.Length) { return new BinBufferResult(BinBufferErrorCode.BUFFER_OVER_ROMSIZE); }

            // Rejects only when the OTP lacks external reset and the ExternalReset option is
            // present and set to Disable. If the option is absent, this check passes.
            if (!otp.Supports(OtpFunction.ExternalReset) && TryGetOption(OptionItem.ExternalReset, out Option<SwitchType> resetOption) && resetOption.Value == SwitchType.Disable) { return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_NEW_FUNCTION_OPTION, new Dictionary<String, String>() { { "OTP_ID", EnumEx.GetDescription(id) }, { "OPTION_NAME", "Reset" } }); }

            absOtpModify otpModify = GetOtpModify(id, revision, config);

            // Execute has to run before the modifier's OtpBuffer is read, or the unmodified data
            // would be returned.
            otpModify.Execute();

            return new BinBufferResult(otpModify.OtpBuffer);
        }

        public override BinBufferResult GetEvBuffer(EvId id, ChipRevision revision, IConfigData config)
        {
            // Only the single EV board id NU16VE117DN28_V00 is accepted for this image.
            if (id != EvId.NU16VE117DN28_V00) { return new BinBufferResult(BinBufferErrorCode.NOT_MATCH_CHIP_EV_BOARD_OR_FDB); }
            // The EV buffer is filled lazily from the raw Ev data through the SetEvBuffer override
            // below. Later calls reuse it rather than reloading it.
            if (EvBuffer == null) { SetEvBuffer((ByteBuffer)GetRawData(RawDataType.Ev).Buffer); }

            absEvModify evModify = GetEvModify(id, revision, config);

            evModify.Execute();

            return new BinBufferResult(evModify.EvBuffer);
        }

        protected override void SetEvBuffer(ByteBuffer buffer)
        {
            EvBuffer = new WordBuffer(buffer, 32, (Byte)0x00);
        }

        /// <summary>
        /// Delegates to the base conversion and turns any exception into false, so callers only
        /// ever see a success flag.
        /// </summary>
        internal Boolean Convert(QuanenoRiffIxbeZoConfigBlockInfo configBlockInfo)
        {
            try
            {
                return base.Convert(configBlockInfo);
            }
            catch
            {
                return false;
            }
        }

        internal Boolean Convert(QuanenoRiffIxbeZoQCodeInformation qCodeInfo)
        {
            try
            {
                // The Contains check keeps the tool id from being listed twice when this runs more
                // than once.
                if (!this.ApplicationIds.Contains(ToolId.QCodeEditor))
                {
                    this.ApplicationIds.Add(ToolId.QCodeEditor);
                }

                // Stores the VoiceOutput value together with its Int64 code from the nested
                // converter. A failure in either lands in the catch and returns false.
                this.Option.Add(OptionItem.QCode_VoiceOutput, qCodeInfo.VoiceOutput, (Int64)QuanenoRiffIxbeZoQCodeInformation.VoiceOutputTypeConverter.Convert(qCodeInfo.VoiceOutput), null);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The OTP id is ignored, so the option lookup is the same for every target OTP.
        /// </summary>
        public override Boolean TryGetOption<T>(OptionItem optionItem, OtpId id, out Option<T> result) => TryGetOption(optionItem, out result);

        internal Boolean Convert(QuanenoRiffNY4QSpeechInfo qSpeechInfo)
        {
            try
            {
                if (!ApplicationIds.Contains(ToolId.QSpeechStudio))
                {
                    ApplicationIds.Add(ToolId.QSpeechStudio);
                }

                this.QSpeechBinFileInfo = qSpeechInfo.BinFileBaseInfo;
                this.VoiceSections = qSpeechInfo.VoiceSections;
                this.MuteSections = qSpeechInfo.MuteSections;
                this.Sentences = qSpeechInfo.Sentences;
                this.Sentences_2nd = qSpeechInfo.Sentences_2nd;
                this.Range = qSpeechInfo.Range;
                this.Range_2nd = qSpeechInfo.Range_2nd;
                this.Pin_Sentence = qSpeechInfo.Pin_Sentence;
                this.Pin_Sentence_2nd = qSpeechInfo.Pin_Sentence_2nd;
                this.POP_Sentence = qSpeechInfo.POP_Sentence;
                this.POP_Sentence_2nd = qSpeechInfo.POP_Sentence_2nd;
                // Option is assigned before Pins because the pin decoding takes the new Option as
                // input.
                this.Option = new MicronsQSpeechOption(qSpeechInfo.ChipSeries).GetOption(qSpeechInfo.OptionData);
                this.Pins = new MicronsQSpeechPins(qSpeechInfo.ChipSeries).GetOption(qSpeechInfo.PinsData, this.Option);

                // This must come after Sentences and Sentences_2nd are assigned, since DeletePins
                // walks them.
                DeletePins(qSpeechInfo);

                // Keys are copied with ToList before removal, because removing entries from a
                // Dictionary while enumerating it throws. A null Pin_Sentence or Pin_Sentence_2nd
                // throws here, and the catch turns that into false.
                foreach (var pin in this.Pin_Sentence.Where(pin => !qSpeechInfo.DisplayPins.Contains(pin.Key)).Select(pin => pin.Key).ToList()) { this.Pin_Sentence.Remove(pin); }
                foreach (var pin in this.Pin_Sentence_2nd.Where(pin => !qSpeechInfo.DisplayPins.Contains(pin.Key)).Select(pin => pin.Key).ToList()) { this.Pin_Sentence_2nd.Remove(pin); }
                foreach (var pin in this.Pins.Where(pin => !qSpeechInfo.DisplayPins.Contains(pin.Key)).Select(pin => pin.Key).ToList()) { this.Pins.Remove(pin); }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// For each sentence group, the pins to drop are worked out once, from the first
        /// IxbeZoStep's OutputSignal, and then removed from every IxbeZoStep in that group. For
        /// example, with DisplayPins {PA0, PA1} and a first step holding PA0–PB3, the six pins
        /// PA2–PB3 are removed from all steps. Steps of other types are left untouched.
        /// </summary>
        protected virtual void DeletePins(QuanenoRiffNY4QSpeechInfo qSpeechInfo)
        {
            List<PinType> pinList = null;

            foreach (var steps in this.Sentences)
            {
                IEnumerable<IxbeZoStep> views = steps.Value.OfType<IxbeZoStep>();

                foreach (var view in views)
                {
                    if (pinList == null) { pinList = view.OutputSignal.Where(pin => !qSpeechInfo.DisplayPins.Contains(pin.Key)).Select(pin => pin.Key).ToList(); }
                    foreach (var pin in pinList) { view.OutputSignal.Remove(pin); }
                }
            }

            // Resetting the list makes the second group compute its own pin set instead of reusing
            // the first group's.
            pinList = null;

            // A null Sentences_2nd is treated as empty, so only the first group is trimmed.
            foreach (var steps in this.Sentences_2nd ?? new Dictionary<StepTableType, List<IStep>>())
            {
                IEnumerable<IxbeZoStep> views = steps.Value.OfType<IxbeZoStep>();

                foreach (var view in views)
                {
                    if (pinList == null) { pinList = view.OutputSignal.Where(pin => !qSpeechInfo.DisplayPins.Contains(pin.Key)).Select(pin => pin.Key).ToList(); }
                    foreach (var pin in pinList) { view.OutputSignal.Remove(pin); }
                }
            }
        }

        /// <summary>
        /// Voice sections come first, with mute sections of type T appended after them when
        /// MuteSections is set. Items not of type T are dropped.
        /// </summary>
        public override IEnumerable<T> GetSections<T>()
        {
            List<T> sections = this.VoiceSections.OfType<T>().ToList();

            if (this.MuteSections != null)
            {
                sections.AddRange(this.MuteSections.OfType<T>().ToList());
            }

            return sections;
        }

        /// <summary>
        /// The result always holds both the First and Second keys; Second stays empty when
        /// Sentences_2nd is null. A table whose steps are not of type T still keeps its key, mapped
        /// to an empty list.
        /// </summary>
        public override Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>> GetSentences<T>()
        {
            Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>> sentences = new Dictionary<SentencesModeType, Dictionary<StepTableType, List<T>>>()
            {
                { SentencesModeType.First, new Dictionary<StepTableType, List<T>>() },
                { SentencesModeType.Second, new Dictionary<StepTableType, List<T>>() }
            };

            foreach (var steps in this.Sentences)
            {
                sentences[SentencesModeType.First].Add(steps.Key, steps.Value.OfType<T>().ToList());
            }

            if (this.Sentences_2nd != null)
            {
                foreach (var steps in this.Sentences_2nd)
                {
                    sentences[SentencesModeType.Second].Add(steps.Key, steps.Value.OfType<T>().ToList());
                }
            }

            return sentences;
        }
    }
}
