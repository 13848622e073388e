/*
 * Writes a project's OKY1 and OKY2 step tables for page one and page two as section, entry and
 * value triples through the inherited SetValue, then supplies the rename tables for this series.
 * Each table method returns early when its table is null; otherwise it writes a row count and
 * then, per step, the sentence number, order, section label, five output signals, sample rate and
 * invert flag. The OKY2 methods also write the IO1 to IO3 range combo boxes, the POP sentence,
 * their radio groups and the OKY2 range, all into the OKY2 section. The four replace dictionaries
 * override base-class tables that pair the generic section and entry names used here with
 * series-specific ones.
 */
using Quaneno.Bin.Core.Options;
using System;
using System.Collections.Generic;

namespace Quaneno.QSpeech.Core.Project
{
    /// <summary>
    /// Series writer that fills the base class's table hooks and supplies its name tables for
    /// series "D".
    /// </summary>
    internal class NY3DBProjectWriter : AbstractProjectWriter
    {
        protected override string SeriesString => "D";

        protected override void GetOKY1Sentence()
        {
            // A null OKY1 table writes nothing for this section, not even the row count or the
            // OKY1 range.
            if (this.QSpeechProject.Sentences[StepTableType.OKY1] == null) return;

            // The count written is one more than the step count, so three steps give "4" and an
            // empty table gives "1".
            SetValue("OKY1Sentence", "sgdOKY1StepTableRowCount", $"{this.QSpeechProject.Sentences[StepTableType.OKY1].Count + 1}");

            for (int index = 0; index < this.QSpeechProject.Sentences[StepTableType.OKY1].Count; index++)
            {
                var step = this.QSpeechProject.Sentences[StepTableType.OKY1][index];

                // Row keys and the sentence and order values are written one-based, so the step at
                // index 0 with SentenceNO 0 is written as OKY1Row1Sentence = "1".
                SetValue("OKY1Sentence", $"OKY1Row{index + 1}Sentence", $"{step.SentenceNO + 1}");
                SetValue("OKY1Sentence", $"OKY1Row{index + 1}Order", $"{step.SentenceIndex + 1}");
                // Step.Section itself is dereferenced, so it must be non-null; only an empty Value
                // falls back to an empty label.
                SetValue("OKY1Sentence", $"OKY1Row{index + 1}Section", step.Section.Value != null ? step.Section.Value.Label : string.Empty);

                // All five signal writers share the section and get a row-specific key ending in
                // the output name, which SentenceEntryReplace later pairs with O5, O4, IO1, IO2 or
                // IO3.
                this.GetOKY1OutputSignal(step, "OKY1Sentence", $"OKY1Row{index + 1}OKY1");
                this.GetOKY2OutputSignal(step, "OKY1Sentence", $"OKY1Row{index + 1}OKY2");
                this.GetIO1OutputSignal(step, "OKY1Sentence", $"OKY1Row{index + 1}IO1");
                this.GetIO2OutputSignal(step, "OKY1Sentence", $"OKY1Row{index + 1}IO2");
                this.GetIO3OutputSignal(step, "OKY1Sentence", $"OKY1Row{index + 1}IO3");

                // Play speed is written as an integer, while invert goes through the default value
                // type of SetValue.
                this.SetValue<PlaySpeed>("OKY1Sentence", $"OKY1Row{index + 1}SampleRate", step.PlaySpeed, ValueType.Integer);
                this.SetValue<StepInvertType>("OKY1Sentence", $"OKY1Row{index + 1}Invert", step.Invert);
            }

            // Written after the loop, so the range appears even when the table has no rows.
            SetValue("OKY1Sentence", "cbxRangeOKY1", this.QSpeechProject.Pins[PinType.OKY1].Range.Value);
        }

        protected override void GetOKY2Sentence()
        {
            // Same early return as the OKY1 table: a null OKY2 table also skips the IO ranges and
            // POP settings below.
            if (this.QSpeechProject.Sentences[StepTableType.OKY2] == null) return;

            // Same Count + 1 rule as the OKY1 table.
            SetValue("OKY2Sentence", "sgdOKY2StepTableRowCount", $"{this.QSpeechProject.Sentences[StepTableType.OKY2].Count + 1}");

            for (int index = 0; index < this.QSpeechProject.Sentences[StepTableType.OKY2].Count; index++)
            {
                var step = this.QSpeechProject.Sentences[StepTableType.OKY2][index];

                SetValue("OKY2Sentence", $"OKY2Row{index + 1}Sentence", $"{step.SentenceNO + 1}");
                SetValue("OKY2Sentence", $"OKY2Row{index + 1}Order", $"{step.SentenceIndex + 1}");
                SetValue("OKY2Sentence", $"OKY2Row{index + 1}Section", step.Section.Value != null ? step.Section.Value.Label : string.Empty);

                this.GetOKY1OutputSignal(step, "OKY2Sentence", $"OKY2Row{index + 1}OKY1");
                this.GetOKY2OutputSignal(step, "OKY2Sentence", $"OKY2Row{index + 1}OKY2");
                this.GetIO1OutputSignal(step, "OKY2Sentence", $"OKY2Row{index + 1}IO1");
                this.GetIO2OutputSignal(step, "OKY2Sentence", $"OKY2Row{index + 1}IO2");
                this.GetIO3OutputSignal(step, "OKY2Sentence", $"OKY2Row{index + 1}IO3");

                this.SetValue<PlaySpeed>("OKY2Sentence", $"OKY2Row{index + 1}SampleRate", step.PlaySpeed, ValueType.Integer);
                this.SetValue<StepInvertType>("OKY2Sentence", $"OKY2Row{index + 1}Invert", step.Invert);
            }

            // Pairs each IO pin with the combo box entry that receives its range; the entries are
            // written into the OKY2 section.
            var ioComboBox = new Dictionary<PinType, string>()
            {
                { PinType.IO1 ,"cbxIO1Sentence"},
                { PinType.IO2 ,"cbxIO2Sentence"},
                { PinType.IO3 ,"cbxIO3Sentence"},
            };

            foreach (var item in ioComboBox)
            {
                // The stored range value is written one-based, so a range of 0 is written as 1.
                SetValue("OKY2Sentence", item.Value, this.QSpeechProject.Pins[item.Key].Range.Value + 1);
            }

            // The POP sentence is likewise written one-based.
            SetValue("OKY2Sentence", "cbxPOPSentence", this.QSpeechProject.Sentences.POPSentence.Value + 1);

            // Pairs each IO pin with the radio group entry that receives the sentence type of its
            // range.
            var ioRadioGroup = new Dictionary<PinType, string>()
            {
                { PinType.IO1 ,"rgpIO1Sentence"},
                { PinType.IO2 ,"rgpIO2Sentence"},
                { PinType.IO3 ,"rgpIO3Sentence"},
            };


            foreach (var item in ioRadioGroup)
            {
                // StepTableType is written as an integer, matching how the POP radio group below
                // is written.
                this.SetValue<StepTableType>("OKY2Sentence", item.Value, this.QSpeechProject.Pins[item.Key].Range.SentenceType, ValueType.Integer);
            }

            this.SetValue<StepTableType>("OKY2Sentence", "rgpPOPSentence", this.QSpeechProject.Sentences.POPSentence.SentenceType, ValueType.Integer);

            // Written one-based like the IO ranges above.
            SetValue("OKY2Sentence", "cbxRangeOKY2", this.QSpeechProject.Pins[PinType.OKY2].Range.Value + 1);
        }

        /// <summary>
        /// Left empty, so no separate IO1 section is written; IO1's range and sentence type are
        /// written in the OKY2 section.
        /// </summary>
        protected override void GetIO1Sentence()
        {
        }

        /// <summary>
        /// Mirrors GetOKY1Sentence but reads Sentences_Page2 and Range_2nd and writes to the _2nd
        /// section, while the row entry keys stay unsuffixed.
        /// </summary>
        protected override void GetOKY1Sentence_2nd()
        {
            // A null page-two OKY1 table skips the whole page-two OKY1 section.
            if (this.QSpeechProject.Sentences_Page2[StepTableType.OKY1] == null) return;

            SetValue("OKY1Sentence_2nd", "sgdOKY1StepTableRowCount", $"{this.QSpeechProject.Sentences_Page2[StepTableType.OKY1].Count + 1}");

            for (int index = 0; index < this.QSpeechProject.Sentences_Page2[StepTableType.OKY1].Count; index++)
            {
                var step = this.QSpeechProject.Sentences_Page2[StepTableType.OKY1][index];

                SetValue("OKY1Sentence_2nd", $"OKY1Row{index + 1}Sentence", $"{step.SentenceNO + 1}");
                SetValue("OKY1Sentence_2nd", $"OKY1Row{index + 1}Order", $"{step.SentenceIndex + 1}");
                SetValue("OKY1Sentence_2nd", $"OKY1Row{index + 1}Section", step.Section.Value != null ? step.Section.Value.Label : string.Empty);

                this.GetOKY1OutputSignal(step, "OKY1Sentence_2nd", $"OKY1Row{index + 1}OKY1");
                this.GetOKY2OutputSignal(step, "OKY1Sentence_2nd", $"OKY1Row{index + 1}OKY2");
                this.GetIO1OutputSignal(step, "OKY1Sentence_2nd", $"OKY1Row{index + 1}IO1");
                this.GetIO2OutputSignal(step, "OKY1Sentence_2nd", $"OKY1Row{index + 1}IO2");
                this.GetIO3OutputSignal(step, "OKY1Sentence_2nd", $"OKY1Row{index + 1}IO3");

                this.SetValue<PlaySpeed>("OKY1Sentence_2nd", $"OKY1Row{index + 1}SampleRate", step.PlaySpeed, ValueType.Integer);  
                this.SetValue<StepInvertType>("OKY1Sentence_2nd", $"OKY1Row{index + 1}Invert", step.Invert);
            }

            // Only the range entry carries the _2nd suffix; row entries keep the page-one names
            // inside the _2nd section.
            SetValue("OKY1Sentence_2nd", "cbxRangeOKY1_2nd", this.QSpeechProject.Pins[PinType.OKY1].Range_2nd.Value);
        }

        /// <summary>
        /// Mirrors GetOKY2Sentence for page two, reading Sentences_Page2 and Range_2nd and writing
        /// suffixed combo and radio entries.
        /// </summary>
        protected override void GetOKY2Sentence_2nd()
        {
            if (this.QSpeechProject.Sentences_Page2[StepTableType.OKY2] == null) return;

            SetValue("OKY2Sentence_2nd", "sgdOKY2StepTableRowCount", $"{this.QSpeechProject.Sentences_Page2[StepTableType.OKY2].Count + 1}");

            for (int index = 0; index < this.QSpeechProject.Sentences_Page2[StepTableType.OKY2].Count; index++)
            {
                var step = this.QSpeechProject.Sentences_Page2[StepTableType.OKY2][index];

                SetValue("OKY2Sentence_2nd", $"OKY2Row{index + 1}Sentence", $"{step.SentenceNO + 1}");
                SetValue("OKY2Sentence_2nd", $"OKY2Row{index + 1}Order", $"{step.SentenceIndex + 1}");
                SetValue("OKY2Sentence_2nd", $"OKY2Row{index + 1}Section", step.Section.Value != null ? step.Section.Value.Label : string.Empty);

                this.GetOKY1OutputSignal(step, "OKY2Sentence_2nd", $"OKY2Row{index + 1}OKY1");
                this.GetOKY2OutputSignal(step, "OKY2Sentence_2nd", $"OKY2Row{index + 1}OKY2");
                this.GetIO1OutputSignal(step, "OKY2Sentence_2nd", $"OKY2Row{index + 1}IO1");
                this.GetIO2OutputSignal(step, "OKY2Sentence_2nd", $"OKY2Row{index + 1}IO2");
                this.GetIO3OutputSignal(step, "OKY2Sentence_2nd", $"OKY2Row{index + 1}IO3");

                this.SetValue<PlaySpeed>("OKY2Sentence_2nd", $"OKY2Row{index + 1}SampleRate", step.PlaySpeed, ValueType.Integer);
                this.SetValue<StepInvertType>("OKY2Sentence_2nd", $"OKY2Row{index + 1}Invert", step.Invert);
            }

            // Same pin-to-entry pairing as page one, with the _2nd suffix on every entry name.
            var ioComboBox = new Dictionary<PinType, string>()
            {
                { PinType.IO1 ,"cbxIO1Sentence_2nd"},
                { PinType.IO2 ,"cbxIO2Sentence_2nd"},
                { PinType.IO3 ,"cbxIO3Sentence_2nd"},
            };

            foreach (var item in ioComboBox)
            {
                // Page-two IO ranges are written one-based, so a stored 2 becomes 3.
                SetValue("OKY2Sentence_2nd", item.Value, this.QSpeechProject.Pins[item.Key].Range_2nd.Value + 1);
            }

            // The page-two POP sentence is written one-based as on page one.
            SetValue("OKY2Sentence_2nd", "cbxPOPSentence_2nd", this.QSpeechProject.Sentences_Page2.POPSentence.Value + 1);

            var ioRadioGroup = new Dictionary<PinType, string>()
            {
                { PinType.IO1 ,"rgpIO1Sentence_2nd"},
                { PinType.IO2 ,"rgpIO2Sentence_2nd"},
                { PinType.IO3 ,"rgpIO3Sentence_2nd"},
            };


            foreach (var item in ioRadioGroup)
            {
                // Reads the sentence type from Range_2nd rather than Range, so page one and page
                // two keep separate settings.
                this.SetValue<StepTableType>("OKY2Sentence_2nd", item.Value, this.QSpeechProject.Pins[item.Key].Range_2nd.SentenceType, ValueType.Integer);
            }

            this.SetValue<StepTableType>("OKY2Sentence_2nd", "rgpPOPSentence_2nd", this.QSpeechProject.Sentences_Page2.POPSentence.SentenceType, ValueType.Integer);

            SetValue("OKY2Sentence_2nd", "cbxRangeOKY2_2nd", this.QSpeechProject.Pins[PinType.OKY2].Range_2nd.Value);
        }

        /// <summary>
        /// Empty table: no section entry names are renamed for this series.
        /// </summary>
        protected override Dictionary<string, string> SectionEntryReplace => new Dictionary<string, string>() { };

        /// <summary>
        /// Keys keep a {0} placeholder for the row number, so OKY1Row2Sentence pairs with
        /// OKY1SRow2SentenceNo; OKY2 rows gain the OKY2IOsSRow prefix.
        /// </summary>
        protected override Dictionary<string, string> SentenceEntryReplace =>
            new Dictionary<string, string>()
            {
                {"OKY1Row{0}Sentence","OKY1SRow{0}SentenceNo" },
                {"OKY1Row{0}Order","OKY1SRow{0}Order" },
                {"OKY1Row{0}Section","OKY1SRow{0}Section" },
                {"OKY2Row{0}Sentence","OKY2IOsSRow{0}SentenceNo" },
                {"OKY2Row{0}Order","OKY2IOsSRow{0}Order" },
                {"OKY2Row{0}Section","OKY2IOsSRow{0}Section" },

                {"OKY1Row{0}OKY1","OKY1SRow{0}O5" },
                {"OKY1Row{0}OKY2","OKY1SRow{0}O4" },
                {"OKY1Row{0}IO1","OKY1SRow{0}IO1" },
                {"OKY1Row{0}IO2","OKY1SRow{0}IO2" },
                {"OKY1Row{0}IO3","OKY1SRow{0}IO3" },
                {"OKY2Row{0}OKY1","OKY2IOsSRow{0}O5" },
                {"OKY2Row{0}OKY2","OKY2IOsSRow{0}O4" },
                {"OKY2Row{0}IO1","OKY2IOsSRow{0}IO1" },
                {"OKY2Row{0}IO2","OKY2IOsSRow{0}IO2" },
                {"OKY2Row{0}IO3","OKY2IOsSRow{0}IO3" },

                {"OKY1Row{0}Invert","OKY1SRow{0}Invert" },
                {"OKY2Row{0}Invert","OKY2IOsSRow{0}Invert" },

                {"OKY1Row{0}SampleRate","OKY1SRow{0}SampleRate" },
                {"OKY2Row{0}SampleRate","OKY2IOsSRow{0}SampleRate" },

            };

        /// <summary>
        /// Each page-two section has its own pair, so OKY1Sentence_2nd becomes OKY1StepTable_2nd
        /// rather than being renamed only through its page-one prefix.
        /// </summary>
        protected override Dictionary<string, string> SectionReplace => new Dictionary<string, string>()
        {
            { "Quaneno QSpeech","Quaneno Q-Speech" },
            { "Option","Options" },
            { "OKY1Sentence","OKY1StepTable" },
            { "OKY2Sentence","OKY2IOsStepTable" },
            { "OKY1Sentence_2nd","OKY1StepTable_2nd" },
            { "OKY2Sentence_2nd","OKY2IOsStepTable_2nd" },
        };

        /// <summary>
        /// Only the OKY2 row count key is renamed; sgdOKY1StepTableRowCount has no entry and keeps
        /// its name.
        /// </summary>
        protected override Dictionary<string, string> EntryReplace => new Dictionary<string, string>()
        {
            { "QSpeech Ver","Q-Speech Ver" },

            { "rgpVDD","cbxVDDVoltage" },
            { "rgpToggle","rgpToggleOnOff" },
            { "rgpPOPIR","rgpRetriggerPOP" },

            { "rgpOKYInOutput","rgpOKY1" },
            { "rgpOKYInputOption","rgpInputTypeOKY1" },
            { "rgpOKYEL","rgpEdgeOKY1" },
            { "rgpOKYHU","rgpUnholdOKY1" },
            { "rgpOKYIR","rgpRetriggerOKY1" },
            { "rgpdebounceOKY","rgpDebounceOKY1" },
            { "rgpOKYSeqRdm","rgpTGFunctionOKY1" },

            { "rgpPOPOutput","rgpOutputTypeO5" },

            { "rgpinputIO1","rgpInputTypeIO1" },
            { "rgpIO1EL","rgpEdgeIO1" },
            { "rgpIO1HU","rgpUnholdIO1" },
            { "rgpIO1IR","rgpRetriggerIO1" },
            { "rgpdebounceIO1","rgpDebounceIO1" },
            { "rgpoutputIO1","rgpOutputTypeIO1" },

            { "sgdOKY2StepTableRowCount","sgdOKY2_and_IOs_StepTableRowCount" },
        };
    }
}
