/*
 * Writes the same A-series layout as the AB writer it extends, but with a leaner OKY1 table. Each
 * OKY1 row carries only the sentence number, the order and the section label, with no output
 * signal entries. GetVoiceSectionFactor is emptied, so the voice section factor is not written.
 * The IO1 table stays empty through the inherited GetIO1Sentence, and the replace maps repeat the
 * AB pairings.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Quaneno.QSpeech.Core.Project
{
    internal class NY3ACProjectWriter : NY3ABProjectWriter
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
                this.SetValue("OKY1Sentence", string.Format("OKY1Row{0}Sentence", index + 1), string.Format("{0}", sentence.SentenceNO + 1));
                this.SetValue("OKY1Sentence", string.Format("OKY1Row{0}Order", index + 1), string.Format("{0}", sentence.SentenceIndex + 1));
                if (sentence.Section.Value != null)
                {
                    // Label M12 keeps 12 and M and is written as M12; a single digit gets a
                    // leading zero, so V5 becomes V05.
                    string sectionNumber = Regex.Replace(sentence.Section.Value.Label, "[^0-9]", string.Empty);
                    string sectionMV = Regex.Replace(sentence.Section.Value.Label, "[^VM]", string.Empty);
                    string label = string.Format("{0}{1:00}", sectionMV, Convert.ToInt32(sectionNumber));
                    this.SetValue("OKY1Sentence", string.Format("OKY1Row{0}Section", index + 1), label);
                }
                else
                {
                    // A step without a section still gets an empty Section entry, so every row has
                    // the same set of entries.
                    this.SetValue("OKY1Sentence", string.Format("OKY1Row{0}Section", index + 1), string.Empty);
                }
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
        /// <summary>
        /// Only the row-count entry is renamed here, to sgdStartSubRowCount.
        /// </summary>
        protected override Dictionary<string, string> EntryReplace
        {
            get
            {
                return new Dictionary<string, string>() { 
                { "sgdOKY1StepTableRowCount","sgdStartSubRowCount"}};
            }
        }
        /// <summary>
        /// Empty, overriding the AB writer, so no VRow factor entries are written for this series.
        /// </summary>
        protected override void GetVoiceSectionFactor(NY3Section section, int index)
        {
        }
        #endregion
    }
}
