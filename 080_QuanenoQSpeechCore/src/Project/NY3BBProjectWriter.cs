/*
 * Writes the B-series project output by filling two step tables from the project's sentence lists.
 * GetOKY1Sentence and GetIO1Sentence each write a row count into their own section. For every step
 * they also write the sentence number, the order, a reformatted section label and the OKY1 and IO1
 * output signals. The other sentence, play-speed and mute hooks are emptied, so nothing is written
 * for them. The replace maps pair the generic section and entry names used in these SetValue calls
 * with B-series names, and the row entries of both tables go to the same Row{n} names.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Quaneno.QSpeech.Core.Project
{
    internal class NY3BBProjectWriter : AbstractProjectWriter
    {
        /// <summary>
        /// Series tag B; the AB, AE and BC writers derive from this class and override the tag.
        /// </summary>
        protected override string SeriesString { get { return "B"; } }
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
                this.SetValue("OKY1Sentence", string.Format("OKY1Row{0}Sentence", index + 1), string.Format("{0}", sentence.SentenceNO + 1));
                this.SetValue("OKY1Sentence", string.Format("OKY1Row{0}Order", index + 1), string.Format("{0}", sentence.SentenceIndex + 1));
                if (sentence.Section.Value != null)
                {
                    // Strips the label down to its digits and to its V and M letters, then
                    // rebuilds it with a two-digit number, so V7 becomes V07 and M10 stays M10. A
                    // label without digits makes Convert.ToInt32 throw FormatException.
                    string sectionNumber = Regex.Replace(sentence.Section.Value.Label, "[^0-9]", string.Empty);
                    string sectionMV = Regex.Replace(sentence.Section.Value.Label, "[^VM]", string.Empty);
                    string label = string.Format("{0}{1:00}", sectionMV, Convert.ToInt32(sectionNumber));
                    this.SetValue("OKY1Sentence", string.Format("OKY1Row{0}Section", index + 1), label);
                }
                else
                {
                    // Rows whose step has no section still get an empty Section entry.
                    this.SetValue("OKY1Sentence", string.Format("OKY1Row{0}Section", index + 1), string.Empty);
                }
                // Each OKY1 row also carries the IO1 output signal, which the A-series writers
                // leave out.
                this.GetOKY1OutputSignal(sentence, "OKY1Sentence", string.Format("OKY1Row{0}OKY1", index + 1));
                this.GetIO1OutputSignal(sentence, "OKY1Sentence", string.Format("OKY1Row{0}IO1", index + 1));
            }

        }
        /// <summary>
        /// Empty, so no OKY2 table is written for this series; the _2nd hooks below do the same.
        /// </summary>
        protected override void GetOKY2Sentence()
        {
        }
        protected override void GetIO1Sentence()
        {
            //if no IO1 sentence return else make IO1 sentence
            if (this.QSpeechProject.Sentences[StepTableType.IO1] == null)
            {
                return;
            }
            //make sgdIO1StepTableRowCount
            this.SetValue("IO1Sentence", "sgdIO1StepTableRowCount", string.Format("{0}", this.QSpeechProject.Sentences[StepTableType.IO1].Count + 1));
            for (int index = 0; index < this.QSpeechProject.Sentences[StepTableType.IO1].Count; index++)
            {
                NY3Step sentence = this.QSpeechProject.Sentences[StepTableType.IO1][index];
                this.SetValue("IO1Sentence", string.Format("IO1Row{0}Sentence", index + 1), string.Format("{0}", sentence.SentenceNO + 1));
                this.SetValue("IO1Sentence", string.Format("IO1Row{0}Order", index + 1), string.Format("{0}", sentence.SentenceIndex + 1));
                if (sentence.Section.Value != null)
                {
                    string sectionNumber = Regex.Replace(sentence.Section.Value.Label, "[^0-9]", string.Empty);
                    string sectionMV = Regex.Replace(sentence.Section.Value.Label, "[^VM]", string.Empty);
                    string label = string.Format("{0}{1:00}", sectionMV, Convert.ToInt32(sectionNumber));
                    this.SetValue("IO1Sentence", string.Format("IO1Row{0}Section", index + 1), label);
                }
                else
                {
                    this.SetValue("IO1Sentence", string.Format("IO1Row{0}Section", index + 1), string.Empty);
                }
                // IO1 rows carry both signals, in the same order as the OKY1 rows.
                this.GetOKY1OutputSignal(sentence, "IO1Sentence", string.Format("IO1Row{0}OKY1", index + 1));
                this.GetIO1OutputSignal(sentence, "IO1Sentence", string.Format("IO1Row{0}IO1", index + 1));
            }

        }
        protected override void GetOKY1Sentence_2nd()
        {
        }
        protected override void GetOKY2Sentence_2nd()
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
                // OKY1 and IO1 rows are paired with the same Row{n} targets. The OKY1 signal goes
                // to Row{n}IO2, while the IO1 signal goes to Row{n}IO1.
                return new Dictionary<string, string>() { 
                //OKY1
                { "OKY1Row{0}Order","Row{0}Order"},
                { "OKY1Row{0}Section","Row{0}Section"},
                { "OKY1Row{0}Sentence","Row{0}Sentence"},
                { "OKY1Row{0}OKY1","Row{0}IO2"},
                { "OKY1Row{0}IO1","Row{0}IO1"},
                //IO1
                { "IO1Row{0}Order","Row{0}Order"},
                { "IO1Row{0}Section","Row{0}Section"},
                { "IO1Row{0}OKY1","Row{0}IO2"},
                { "IO1Row{0}IO1","Row{0}IO1"}};
            }
        }
        protected override Dictionary<string, string> SectionReplace
        {
            get
            {
                // Pairs Option with Options and the OKY1Sentence section with TGSentence; the
                // IO1Sentence section has no pairing here.
                return new Dictionary<string, string>() { { "Option", "Options" }, { "OKY1Sentence", "TGSentence" } };
            }
        }
        protected override Dictionary<string, string> EntryReplace
        {
            get
            {
                // Pairs the option and row-count entry names with B-series names; rgpOKYSeqRdm is
                // mapped to itself.
                return new Dictionary<string, string>() {
                { "QSpeech Ver","Q-Speech Ver" },
                { "cbxPlayback","cbxPlaybackSpeed"},
                { "rgpOKYInputOption","rgpInputTG"},
                { "rgpOKYEL", "rgpTGEL" },
                { "rgpOKYHU", "rgpTGHU" },
                { "rgpOKYIR", "rgpTGIR" },
                { "rgpdebounceOKY", "rgpDebounceTG" },
                { "rgpOKYSeqRdm", "rgpOKYSeqRdm" },
                { "rgpPOPOutput", "rgpoutputOKYFor7B" },
                { "rgpoutputIO1", "rgpoutputIO1For7B" },
                { "rgpOKYInOutput","rgpOKY"},
                { "sgdOKY1StepTableRowCount","sgdTGStepTableRowCount"}};
            }
        }
        /// <summary>
        /// Empty, so no per-section play speed is written; GetMuteSection below likewise writes
        /// nothing.
        /// </summary>
        protected override void GetVoiceSectionPlaySpeed(NY3Section section, int index)
        {
        }
        protected override void GetMuteSection()
        {
        }
        #endregion
    }
}
