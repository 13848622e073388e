/*
 * Writes the A-series project output by reusing the B-series writer with a smaller OKY1 table and
 * different names. GetOKY1Sentence fills the OKY1Sentence section with one row per OKY1 step.
 * GetIO1Sentence is emptied, so no IO1 table appears. GetVoiceSectionFactor adds a factor entry
 * for each voice section. The replace maps pair the generic names used in those SetValue calls
 * with A-series names.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Quaneno.QSpeech.Core.Project
{
    internal class NY3ABProjectWriter : NY3BBProjectWriter
    {
        protected override string SeriesString { get { return "A"; } }
        //Make only OKY1 sentence
        #region Output Sentence
        protected override void GetOKY1Sentence()
        {
            //if no OKY1 sentence return else make OKY1 sentence
            if (this.QSpeechProject.Sentences[StepTableType.OKY1] == null)
            {
                return;
            }
            //make sgdOKY1StepTableRowCount
            this.SetValue("OKY1Sentence", "sgdOKY1StepTableRowCount", string.Format("{0}", this.QSpeechProject.Sentences[StepTableType.OKY1].Count + 1));
            for (int index = 0; index < this.QSpeechProject.Sentences[StepTableType.OKY1].Count; index++)
            {
                NY3Step sentence = this.QSpeechProject.Sentences[StepTableType.OKY1][index];
                // The zero-based SentenceNO, SentenceIndex and row index are all written
                // one-based.
                this.SetValue("OKY1Sentence", string.Format("OKY1Row{0}Sentence", index + 1), string.Format("{0}", sentence.SentenceNO + 1));
                this.SetValue("OKY1Sentence", string.Format("OKY1Row{0}Order", index + 1), string.Format("{0}", sentence.SentenceIndex + 1));
                if (sentence.Section.Value != null)
                {
                    // Keeps only the digits and only the V and M letters of the label, then pads
                    // the number to two digits, so label V3 becomes V03. A label with no digits
                    // leaves an empty string, and Convert.ToInt32 throws FormatException on it.
                    string sectionNumber = Regex.Replace(sentence.Section.Value.Label, "[^0-9]", string.Empty);
                    string sectionMV = Regex.Replace(sentence.Section.Value.Label, "[^VM]", string.Empty);
                    string label = string.Format("{0}{1:00}", sectionMV, Convert.ToInt32(sectionNumber));
                    this.SetValue("OKY1Sentence", string.Format("OKY1Row{0}Section", index + 1), label);
                }
                else
                {
                    this.SetValue("OKY1Sentence", string.Format("OKY1Row{0}Section", index + 1), string.Empty);
                }
                // Only the OKY1 output signal is written for each row; the IO1 signal entry that
                // the B-series table adds is left out.
                this.GetOKY1OutputSignal(sentence, "OKY1Sentence", string.Format("OKY1Row{0}OKY1", index + 1));
            }

        }
        protected override void GetIO1Sentence()
        {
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
                // The OKY1 signal entry is paired with SRow{n}IO1, not with a target named after
                // OKY1.
                return new Dictionary<string, string>() { 
                    {"OKY1Row{0}Sentence","SRow{0}StartTableNO"},
                    {"OKY1Row{0}Order","SRow{0}Order"},
                    {"OKY1Row{0}Section","SRow{0}Section"},
                    {"OKY1Row{0}OKY1","SRow{0}IO1"}
                };
            }
        }
        protected override Dictionary<string, string> SectionReplace
        {
            get
            {
                return new Dictionary<string, string>() { { "OKY1Sentence", "StepTable" } };
            }
        }
        protected override Dictionary<string, string> EntryReplace
        {
            get
            {
                // Overrides the B-series map outright, so renames such as QSpeech Ver are not
                // carried over.
                return new Dictionary<string, string>() { 
                { "sgdOKY1StepTableRowCount","sgdStartSubRowCount"}};
            }
        }
        protected override void GetVoiceSectionFactor(NY3Section section, int index)
        {
            // Writes the section's Factor as an Integer entry, with row numbers starting from 1.
            this.SetValue<VoiceEncodingFactor>("Voice Section", string.Format("VRow{0}Factor", index + 1), section.Factor, ValueType.Integer, false, null);
        }
        #endregion
    }
}
