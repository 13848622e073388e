/*
 * Reads NY3BB-family project files into a QSpeechProject. Rename tables map older section and key
 * names onto the ones the readers look up, SetPin sets up the OKY1 and IO1 pins, and two sentence
 * methods rebuild the OKY1 and IO1 step tables row by row. Both sentence readers append one step
 * per row until the table's MaxStepCount is reached, attach the voice or mute section named in the
 * row, and copy the per-pin output signals. The OKY1 reader also reconciles each row's sentence
 * number with the step's number, and for NY3BB, NY3BC and NY3BD chips it first applies
 * NY3BBRule.SentencesRule.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Rules.NY3;

using System;
using System.Collections.Generic;
using System.Linq;

using System.Text.RegularExpressions;

namespace Quaneno.QSpeech.Core.Project
{
    internal class NY3BBProjectReader : AbstractProjectReader
    {
        protected override ChipSeries Series
        {
            get
            {
                return ChipSeries.NY3BB;
            }
        }

        protected override Dictionary<string, string> SectionReplace
        {
            get
            {
                // Options pairs with Option, and TGSentence pairs with OKY1Sentence, the section
                // SetOKY1Sentence reads.
                return new Dictionary<string, string>()
            {
                { "Options" , "Option" },
                { "TGSentence" , "OKY1Sentence" },
            };
            }
        }

        protected override Dictionary<string, string> EntryReplace
        {
            get
            {
                // TG-prefixed and 7B-suffixed option keys pair with their OKY and IO1 names, and
                // sgdTGStepTableRowCount pairs with the row-count key SetOKY1Sentence reads.
                return new Dictionary<string, string>()
            {
                { "cbxPlaybackSpeed" , "cbxPlayback" },
                
                { "rgpInputTG" , "rgpOKYInputOption" },
                { "rgpTGEL" , "rgpOKYEL" },
                { "rgpTGHU" , "rgpOKYHU" },
                { "rgpTGIR" , "rgpOKYIR" },
                { "rgpDebounceTG" , "rgpdebounceOKY" },

                { "rgpoutputOKYFor7B" , "rgpPOPOutput" },
                { "rgpoutputIO1For7B" , "rgpoutputIO1" },
                { "rgpDebounceIO1" , "rgpdebounceIO1" },

                { "sgdTGStepTableRowCount" , "sgdOKY1StepTableRowCount" },
            };
            }
        }

        protected override Dictionary<Regex, string> SectionEntryReplace
        {
            get
            {
                return new Dictionary<Regex, string>()
            {
                // nothing to do, but reserved
            };
            }
        }

        protected override Dictionary<Regex, string> SentenceEntryReplace
        {
            get
            {
                return new Dictionary<Regex, string>()
            {
                // nothing to do, but reserved
            };
            }
        }

        protected override Dictionary<Regex, string> SentenceOutputSignalEntryReplace
        {
            get
            {
                // Row{n}IO1 keeps its name, while Row{n}IO2 pairs with Row{n}OKY1, the key read
                // for the OKY1 output signal.
                return new Dictionary<Regex, string>()
            {
                { new Regex(@"^Row(\d+)IO1$") , "Row{0}IO1" },
                { new Regex(@"^Row(\d+)IO2$") , "Row{0}OKY1" },
            };
            }
        }

        protected override string SeriesString
        {
            get
            {
                return "B";
            }
        }

        /// <summary>
        /// The NY3A readers override this to set up only OKY1.
        /// </summary>
        protected override void SetPin()
        {
            this.SetOKY1Pin();
            this.SetIO1Pin();
        }

        protected override void SetOKY1Sentence()
        {
            // Tests the loaded project's chip ICSeries, not this reader's Series, so derived
            // readers apply the rule only when the chip is NY3BB, NY3BC or NY3BD.
            if (new ChipSeries[] { ChipSeries.NY3BB, ChipSeries.NY3BC, ChipSeries.NY3BD }
                .Any(series => series == this.QSpeechProject.Chip.ICSeries))
            {
                NY3BBRule.SentencesRule(this.QSpeechProject);
            }

            NY3StepTable OKY1StepTable = null;
            if (this.QSpeechProject.Sentences.Items.ContainsKey(StepTableType.OKY1StepTable))
            {
                OKY1StepTable = this.QSpeechProject.Sentences[StepTableType.OKY1StepTable];
            }

            // With no OKY1 step table there is nothing to fill, so no rows are read.
            if (OKY1StepTable == null)
            {
                return;
            }

            string value = this.GetValue("OKY1Sentence", "sgdOKY1StepTableRowCount");

            // A missing row count leaves the step table unchanged.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            // The bound is exclusive, so a row count of 3 processes rows 1 and 2, and row i fills
            // step i-1.
            for (int i = 1; i < Convert.ToUInt32(value); i++)
            {
                // Each pass appends one step seeded with the last step's sentence number, or with
                // 0 for an empty table. Starting from an empty table, the step added on pass i is
                // the one at i-1 that this pass fills. Once MaxStepCount is reached the method
                // returns and any later rows are dropped.
                if (this.QSpeechProject.Sentences[StepTableType.OKY1StepTable].MaxStepCount >
                    OKY1StepTable.Count)
                {
                    this.QSpeechProject.Sentences.AddStep(OKY1StepTable.TableType, OKY1StepTable.Count == 0 ? 0 :
                        OKY1StepTable[OKY1StepTable.Count - 1].SentenceNO);
                }
                else
                {
                    return;
                }

                string mod = this.GetValue("OKY1Sentence", String.Format(@"Row{0}Sentence", i));
                // The stored sentence number is 1-based and the step's number is 0-based, so "2"
                // gives temp_mod 1.
                int temp_mod = Convert.ToInt32(mod) - 1;
                int temp_old = OKY1StepTable[i - 1].SentenceNO;

                // Rows whose sentence number is above MaxSentenceCount get no section, signals or
                // invert value.
                if (this.QSpeechProject.Sentences[StepTableType.OKY1StepTable].MaxSentenceCount >= temp_mod)
                {
                    // A matching number goes straight on. A number exactly one past the step's is
                    // applied through ModifySentence_Insert_Front. Any other mismatch skips the
                    // rest of the row. Example: with the step at 0, Row1Sentence "2" inserts
                    // sentence 1, while "4" (temp_mod 3) skips the row.
                    if (temp_old != temp_mod)
                    {
                        if (temp_old + 1 == temp_mod)
                        {
                            this.QSpeechProject.Sentences.ModifySentence_Insert_Front(OKY1StepTable.TableType, OKY1StepTable[i - 1],
                                temp_mod);
                        }
                        else
                        {
                            continue;
                        }
                    }

                    string section = this.GetValue("OKY1Sentence", String.Format(@"Row{0}Section", i));

                    if (!string.IsNullOrEmpty(section))
                    {
                        // The label is rebuilt from the digits and any V or M letters, with the
                        // number padded to three places: "V12" becomes "V012" and "M7" becomes
                        // "M007".
                        string section_index = Regex.Replace(section, @"[^0-9]", string.Empty);
                        string section_type = Regex.Replace(section, @"[^VM]", string.Empty);
                        string newSectionstring = string.Format(@"{0}{1:000}", section_type, Convert.ToInt32(section_index));

                        // Each matching voice section is assigned in turn, so the last match wins;
                        // a matching mute section with nonzero Mute is assigned afterwards and
                        // takes precedence.
                        foreach (var temp_section in this.QSpeechProject.VoiceSection.Items.Where(p => p.Label == newSectionstring))
                        {
                            OKY1StepTable[i - 1].Section.Value = temp_section;
                        }

                        foreach (var temp_section in this.QSpeechProject.MuteSection.Items.Where(p => p.Label == newSectionstring && p.Mute.Value != 0))
                        {
                            OKY1StepTable[i - 1].Section.Value = temp_section;
                        }

                        // Only pins present in this step's OutputSignal map are read, each from
                        // its Row{n} key with the pin name appended.
                        if (OKY1StepTable[i - 1].OutputSignal.ContainsKey(PinType.OKY1))
                        {
                            this.SetValue(OKY1StepTable[i - 1].OutputSignal[PinType.OKY1], this.GetValue(@"OKY1Sentence", String.Format(@"Row{0}OKY1", i)));
                        }

                        if (OKY1StepTable[i - 1].OutputSignal.ContainsKey(PinType.OKY2))
                        {
                            this.SetValue(OKY1StepTable[i - 1].OutputSignal[PinType.OKY2], this.GetValue(@"OKY1Sentence", String.Format(@"Row{0}OKY2", i)));
                        }

                        if (OKY1StepTable[i - 1].OutputSignal.ContainsKey(PinType.IO1))
                        {
                            this.SetValue(OKY1StepTable[i - 1].OutputSignal[PinType.IO1], this.GetValue(@"OKY1Sentence", String.Format(@"Row{0}IO1", i)));
                        }

                        if (OKY1StepTable[i - 1].OutputSignal.ContainsKey(PinType.IO2))
                        {
                            this.SetValue(OKY1StepTable[i - 1].OutputSignal[PinType.IO2], this.GetValue(@"OKY1Sentence", String.Format(@"Row{0}IO2", i)));
                        }

                        if (OKY1StepTable[i - 1].OutputSignal.ContainsKey(PinType.IO3))
                        {
                            this.SetValue(OKY1StepTable[i - 1].OutputSignal[PinType.IO3], this.GetValue(@"OKY1Sentence", String.Format(@"Row{0}IO3", i)));
                        }

                        // Invert is read for every row that names a section, without any pin
                        // check.
                        this.SetValue(OKY1StepTable[i - 1].Invert, this.GetValue(@"OKY1Sentence", String.Format(@"Row{0}Invert", i)));
                    }
                }
            }
        }

        protected override void SetOKY2Sentence()
        {
            // nothing to do, but reserved
        }

        protected override void SetIO1Sentence()
        {
            // Follows the same row-by-row rebuild as SetOKY1Sentence, but for the IO1Sentence
            // section. It has no sentence-number reconciliation and no invert, and rows with no
            // section still add a step.
            NY3StepTable IO1StepTable = null;
            if (this.QSpeechProject.Sentences.Items.ContainsKey(StepTableType.IO1StepTable))
            {
                IO1StepTable = this.QSpeechProject.Sentences[StepTableType.IO1StepTable];
            }

            if (IO1StepTable == null)
            {
                return;
            }

            string value = this.GetValue("IO1Sentence", "sgdIO1StepTableRowCount");

            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            // The bound is exclusive here too: an sgdIO1StepTableRowCount of 4 handles rows 1 to
            // 3, stopping early at MaxStepCount.
            for (int i = 1; i < Convert.ToUInt32(value); i++)
            {
                if (this.QSpeechProject.Sentences[StepTableType.IO1StepTable].MaxStepCount >
                    IO1StepTable.Count)
                {
                    this.QSpeechProject.Sentences.AddStep(IO1StepTable.TableType, IO1StepTable.Count == 0 ? 0 :
                        IO1StepTable[IO1StepTable.Count - 1].SentenceNO);
                }
                else
                {
                    return;
                }

                string section = this.GetValue("IO1Sentence", String.Format(@"Row{0}Section", i));

                if (!string.IsNullOrEmpty(section))
                {
                    string section_index = Regex.Replace(section, @"[^0-9]", string.Empty);
                    string section_type = Regex.Replace(section, @"[^VM]", string.Empty);
                    string newSectionstring = string.Format(@"{0}{1:000}", section_type, Convert.ToInt32(section_index));

                    foreach (var temp_section in this.QSpeechProject.VoiceSection.Items.Where(p => p.Label == newSectionstring))
                    {
                        IO1StepTable[i - 1].Section.Value = temp_section;
                    }

                    foreach (var temp_section in this.QSpeechProject.MuteSection.Items.Where(p => p.Label == newSectionstring && p.Mute.Value != 0))
                    {
                        IO1StepTable[i - 1].Section.Value = temp_section;
                    }

                    // Only the OKY1, IO1 and IO2 signals are read for IO1 steps.
                    if (IO1StepTable[i - 1].OutputSignal.ContainsKey(PinType.OKY1))
                    {
                        this.SetValue(IO1StepTable[i - 1].OutputSignal[PinType.OKY1], this.GetValue(@"IO1Sentence", String.Format(@"Row{0}OKY1", i)));
                    }

                    if (IO1StepTable[i - 1].OutputSignal.ContainsKey(PinType.IO1))
                    {
                        this.SetValue(IO1StepTable[i - 1].OutputSignal[PinType.IO1], this.GetValue(@"IO1Sentence", String.Format(@"Row{0}IO1", i)));
                    }

                    if (IO1StepTable[i - 1].OutputSignal.ContainsKey(PinType.IO2))
                    {
                        this.SetValue(IO1StepTable[i - 1].OutputSignal[PinType.IO2], this.GetValue(@"IO1Sentence", String.Format(@"Row{0}IO2", i)));
                    }
                }
            }
        }

        protected override void SetOKY1Sentence_2nd()
        {
            // nothing to do, but reserved
        }

        protected override void SetOKY2Sentence_2nd()
        {
            // nothing to do, but reserved
        }

        /// <summary>
        /// Every NY3A and NY3B reader inherits this empty body, so none of them reads mute-section
        /// data in this step.
        /// </summary>
        protected override void SetMuteSection()
        {
            // nothing to do, but reserved
        }

    }
}
