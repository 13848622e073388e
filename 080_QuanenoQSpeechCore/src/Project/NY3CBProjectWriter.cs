/*
 * Writes the C-series project output as a single OKY1 step table with richer rows than the A and B
 * writers. Each row gets the sentence number, the order and the section label as-is. It also gets
 * the OKY1, IO1 and IO2 output signals and a sample-rate entry taken from the step's play speed.
 * The pin ranges and the POP sentence follow the rows in the same section. The other sentence
 * hooks are emptied, the output signal collection gains one extra pair, and the replace maps pair
 * the generic names with C-series ones.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QSpeech.Core.Project
{
    class NY3CBProjectWriter : AbstractProjectWriter
    {
        protected override string SeriesString { get { return "C"; } }
        #region Output Sentence

        protected override void GetOKY1Sentence()
        {
            //if no OKY1 sentence return else make OKY1 sentence
            if (this.QSpeechProject.Sentences[StepTableType.OKY1] == null)
            {
                // Returning here on a null list also skips the range and POP entries written after
                // the loop. Otherwise the count written next is the number of steps plus one.
                return;
            }
            //make sgdOKY1StepTableRowCount
            this.SetValue("OKY1Sentence", "sgdOKY1StepTableRowCount", string.Format("{0}", this.QSpeechProject.Sentences[StepTableType.OKY1].Count + 1));
            for (int index = 0; index < this.QSpeechProject.Sentences[StepTableType.OKY1].Count; index++)
            {
                NY3Step sentence = this.QSpeechProject.Sentences[StepTableType.OKY1][index];
                this.SetValue("OKY1Sentence", string.Format("OKY1Row{0}Sentence", index + 1), string.Format("{0}", sentence.SentenceNO + 1));
                this.SetValue("OKY1Sentence", string.Format("OKY1Row{0}Order", index + 1), string.Format("{0}", sentence.SentenceIndex + 1));
                // Unlike in the A and B writers, the label is not reformatted, so V3 stays V3
                // rather than becoming V03. A missing section writes an empty string.
                this.SetValue("OKY1Sentence", string.Format("OKY1Row{0}Section", index + 1), sentence.Section.Value != null ? sentence.Section.Value.Label : string.Empty);
                this.GetOKY1OutputSignal(sentence, "OKY1Sentence", string.Format("OKY1Row{0}OKY1", index + 1));
                this.GetIO1OutputSignal(sentence, "OKY1Sentence", string.Format("OKY1Row{0}IO1", index + 1));
                this.GetIO2OutputSignal(sentence, "OKY1Sentence", string.Format("OKY1Row{0}IO2", index + 1));
                // The step's PlaySpeed is written through the generic overload as an Integer value
                // for each row.
                this.SetValue<PlaySpeed>("OKY1Sentence", string.Format("OKY1Row{0}SampleRate", index + 1), sentence.PlaySpeed, ValueType.Integer, true, null);
            }
            // Maps each of the IO1, IO2 and OKY1 pins to the combo entry that receives its Range
            // value. These entries are written once, after all rows.
            Dictionary<PinType, string> dicRange = new Dictionary<PinType, string>();
            dicRange.Add(PinType.IO1, "cbxIO1Sentence");
            dicRange.Add(PinType.IO2, "cbxIO2Sentence");
            dicRange.Add(PinType.OKY1, "cbxRangeOKY1");
            foreach (var range in dicRange)
            {
                this.SetValue("OKY1Sentence", range.Value, this.QSpeechProject.Pins[range.Key].Range.Value);
            }
            // The POP sentence choice is written into the same OKY1Sentence section.
            this.SetValue("OKY1Sentence", "cbxPOPSentence", this.QSpeechProject.Sentences.POPSentence.Value);
        }

        /// <summary>
        /// Empty, so only the OKY1 table is written for this series.
        /// </summary>
        protected override void GetOKY2Sentence()
        {
        }
        protected override void GetIO1Sentence()
        {
        }
        protected override void GetOKY1Sentence_2nd()
        {

        }
        protected override void GetOKY2Sentence_2nd()
        {

        }
        #endregion
        #region OutputSignal
        protected override Dictionary<string, string> OutputSignalRegulateCollection
        {
            get
            {
                // ToDictionary copies the base pairs into a new dictionary, so adding stoplo
                // leaves the base collection unchanged. Add throws if the base already holds a
                // stoplo key.
                Dictionary<string, string> dic = base.OutputSignalRegulateCollection.ToDictionary(outputSignal => outputSignal.Key, outputSignal => outputSignal.Value);
                dic.Add("stoplo", "stopl");
                return dic;
            }
        }
        #endregion

        #region Entry Section Sentence Replace
        protected override Dictionary<string, string> SectionEntryReplace
        {
            get
            {
                return new Dictionary<string, string>();
            }
        }
        protected override Dictionary<string, string> SentenceEntryReplace
        {
            get
            {
                // Row entries map to OKY1SRow names, and the OKY1 signal goes to O3.
                return new Dictionary<string, string>() {
                { "OKY1Row{0}Sentence","OKY1SRow{0}SentenceNo"},
                { "OKY1Row{0}Order","OKY1SRow{0}Order"},
                { "OKY1Row{0}Section","OKY1SRow{0}Section"},
                { "OKY1Row{0}OKY1","OKY1SRow{0}O3"},
                { "OKY1Row{0}IO1","OKY1SRow{0}IO1"},
                { "OKY1Row{0}IO2","OKY1SRow{0}IO2"}};
            }
        }
        protected override Dictionary<string, string> SectionReplace
        {
            get
            {
                // Besides Option, the section name Quaneno QSpeech is paired with its hyphenated
                // form.
                return new Dictionary<string, string>() { 
               { "Quaneno QSpeech", "Quaneno Q-Speech" },
               { "Option", "Options" }, { "OKY1Sentence", "OKY1StepTable" }
                };
            }
        }
        protected override Dictionary<string, string> EntryReplace
        {
            get
            {
                // The OKY1 and IO1 option groups each map to entries ending in their pin name, and
                // the POP output type maps to rgpOutputTypeO3.
                return new Dictionary<string, string>() { 
                { "QSpeech Ver", "Q-Speech Ver"},
                { "rgpVDD","cbxVDDVoltage"},
                { "rgpToggle","rgpToggleOnOff"},
                { "rgpOKYInOutput", "rgpOKY" },

                { "rgpOKYInputOption","rgpInputTypeOKY1"},
                { "rgpOKYEL", "rgpEdgeOKY1" },
                { "rgpOKYHU", "rgpUnholdOKY1" },
                { "rgpOKYIR", "rgpRetriggerOKY1" },
                { "rgpdebounceOKY", "rgpDebounceOKY1" },
                { "rgpOKYSeqRdm", "rgpTGFunctionOKY1" },
                { "rgpPOPOutput", "rgpOutputTypeO3" },

                { "rgpinputIO1", "rgpInputTypeIO1" },
                { "rgpIO1EL", "rgpEdgeIO1" },
                { "rgpIO1HU", "rgpUnholdIO1" },
                { "rgpIO1IR", "rgpRetriggerIO1" },
                { "rgpdebounceIO1", "rgpDebounceIO1" },
                { "rgpoutputIO1", "rgpOutputTypeIO1" }
                };
            }
        }
        #endregion
    }
}
