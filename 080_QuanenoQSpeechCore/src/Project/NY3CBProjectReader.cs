/*
 * Reads NY3CB project files into a QSpeechProject, mapping the older Q-Speech section names and
 * the OKY1- and IO1-prefixed keys onto the names the readers look up. SetPin sets up the OKY1, IO1
 * and IO2 pins. SetOKY1Sentence rebuilds the OKY1 step table row by row as the NY3BB reader does,
 * adding a per-row play speed, and then reads the pin ranges and the POP sentence. The other
 * sentence steps and the voice-section mute length are left empty.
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
    internal class NY3CBProjectReader : AbstractProjectReader
    {
        protected override ChipSeries Series
        {
            get
            {
                return ChipSeries.NY3CB;
            }
        }

        protected override Dictionary<string, string> SectionReplace
        {
            get
            {
                // Three section renames, covering the product heading with and without the hyphen,
                // plus OKY1StepTable to OKY1Sentence.
                return new Dictionary<string, string>()
            {
                { "Quaneno Q-Speech" , "Quaneno QSpeech" },
                { "Options" , "Option" },
                { "OKY1StepTable" , "OKY1Sentence" },
            };
            }
        }

        protected override Dictionary<string, string> EntryReplace
        {
            get
            {
                // Pairs the NY3CB option keys with the names shared with the NY3B readers, such as
                // rgpTGFunctionOKY1 with rgpOKYSeqRdm.
                return new Dictionary<string, string>()
            {
                { "cbxVDDVoltage" , "rgpVDD" },
                { "rgpToggleOnOff" , "rgpToggle" },

                { "rgpInputTypeOKY1" , "rgpOKYInputOption" },
                { "rgpEdgeOKY1" , "rgpOKYEL" },
                { "rgpUnholdOKY1" , "rgpOKYHU" },
                { "rgpRetriggerOKY1" , "rgpOKYIR" },
                { "rgpDebounceOKY1" , "rgpdebounceOKY" },
                { "rgpTGFunctionOKY1" , "rgpOKYSeqRdm" },

                { "rgpOutputTypeO3" , "rgpPOPOutput" },
                { "rgpInputTypeIO1" , "rgpinputIO1" },
                { "rgpEdgeIO1" , "rgpIO1EL" },
                { "rgpUnholdIO1" , "rgpIO1HU" },
                { "rgpRetriggerIO1" , "rgpIO1IR" },
                { "rgpDebounceIO1" , "rgpdebounceIO1" },
                { "rgpOutputTypeIO1" , "rgpoutputIO1" },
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
                // OKY1SRow{n} keys pair with the Row{n}Sentence, Row{n}Section and
                // Row{n}SampleRate keys that SetOKY1Sentence reads.
                return new Dictionary<Regex, string>()
            {
                { new Regex(@"^OKY1SRow(\d+)SentenceNo$") , "Row{0}Sentence" },
                { new Regex(@"^OKY1SRow(\d+)Section$") , "Row{0}Section" },
                { new Regex(@"^OKY1SRow(\d+)SampleRate$") , "Row{0}SampleRate" },
            };
            }
        }

        protected override Dictionary<Regex, string> SentenceOutputSignalEntryReplace
        {
            get
            {
                // O3 pairs with Row{n}OKY1, while IO1 and IO2 keep their pin names.
                return new Dictionary<Regex, string>()
            {
                { new Regex(@"^OKY1SRow(\d+)IO1$") , "Row{0}IO1" },
                { new Regex(@"^OKY1SRow(\d+)IO2$") , "Row{0}IO2" },
                { new Regex(@"^OKY1SRow(\d+)O3$") , "Row{0}OKY1" },
            };
            }
        }

        protected override string SeriesString
        {
            get
            {
                return "C";
            }
        }

        /// <summary>
        /// Unlike NY3BB, this also sets up the IO2 pin.
        /// </summary>
        protected override void SetPin()
        {
            this.SetOKY1Pin();
            this.SetIO1Pin();
            this.SetIO2Pin();
        }

        /// <summary>
        /// Unlike NY3BB, no NY3BBRule.SentencesRule pass runs before the rows are read.
        /// </summary>
        protected override void SetOKY1Sentence()
        {
            NY3StepTable OKY1StepTable = null;
            if (this.QSpeechProject.Sentences.Items.ContainsKey(StepTableType.OKY1StepTable))
            {
                OKY1StepTable = this.QSpeechProject.Sentences[StepTableType.OKY1StepTable];
            }

            if (OKY1StepTable == null)
            {
                return;
            }

            string value = this.GetValue("OKY1Sentence", "sgdOKY1StepTableRowCount");

            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            string newSectionstring;
            // The bound is exclusive, so a row count of 3 handles rows 1 and 2. A return from
            // inside the loop at MaxStepCount also skips the range and POP settings read after it.
            for (int i = 1; i < Convert.ToUInt32(value); i++)
            {
                // Appends one step per row, seeded with the last step's sentence number or with 0.
                // Starting from an empty table, pass i adds the step at i-1 that the pass then
                // fills.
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
                // Converts the 1-based stored number to the step's 0-based one: "3" gives 2.
                int temp_mod = Convert.ToInt32(mod) - 1;
                int temp_old = OKY1StepTable[i - 1].SentenceNO;

                if (this.QSpeechProject.Sentences[StepTableType.OKY1StepTable].MaxSentenceCount >= temp_mod)
                {
                    // Equal numbers go straight on. A number exactly one above the step's current
                    // number is inserted with ModifySentence_Insert_Front. Any other mismatch
                    // skips this row's section, signals, invert and speed. Example: with the step
                    // at 1, Row2Sentence "3" inserts 2, while "5" skips the row.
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
                        // Keeps the digits and any V or M letters and pads the number to three
                        // places, so "V5" matches label "V005".
                        string section_index = Regex.Replace(section, @"[^0-9]", string.Empty);
                        string section_type = Regex.Replace(section, @"[^VM]", string.Empty);
                        newSectionstring = string.Format(@"{0}{1:000}", section_type, Convert.ToInt32(section_index));

                        // Voice matches are assigned first; a matching mute section with nonzero
                        // Mute is assigned afterwards and overrides it.
                        foreach (var temp_section in this.QSpeechProject.VoiceSection.Items.Where(p => p.Label == newSectionstring))
                        {
                            OKY1StepTable[i - 1].Section.Value = temp_section;
                        }

                        foreach (var temp_section in this.QSpeechProject.MuteSection.Items.Where(p => p.Label == newSectionstring && p.Mute.Value != 0))
                        {
                            OKY1StepTable[i - 1].Section.Value = temp_section;
                        }

                        // Only pins present in the step's OutputSignal map are read, each from its
                        // Row{n} key with the pin name appended.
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

                        this.SetValue(OKY1StepTable[i - 1].Invert, this.GetValue(@"OKY1Sentence", String.Format(@"Row{0}Invert", i)));
                        // Play speed comes from the renamed SampleRate key and is parsed as an
                        // integer.
                        this.SetValue(OKY1StepTable[i - 1].PlaySpeed, this.GetValue(@"OKY1Sentence", String.Format(@"Row{0}SampleRate", i)), ValueType.Integer);
                    }
                }
            }

            // Each selection is stored 1-based. An empty value means none and becomes -1, so "1"
            // gives 0. A null string also yields -1, since Convert.ToInt32 turns null into 0.
            string index_value;

            index_value = this.GetValue(@"OKY1Sentence", @"cbxIO1Sentence");
            this.SetValue(this.QSpeechProject.Pins[PinType.IO1].Range, index_value == string.Empty ? -1 :
                Convert.ToInt32(index_value) - 1);

            index_value = this.GetValue(@"OKY1Sentence", @"cbxIO2Sentence");
            this.SetValue(this.QSpeechProject.Pins[PinType.IO2].Range, index_value == string.Empty ? -1 :
                Convert.ToInt32(index_value) - 1);

            // The POP sentence is stored in Sentences.POPSentence rather than in a pin range.
            index_value = this.GetValue(@"OKY1Sentence", @"cbxPOPSentence");
            this.SetValue(this.QSpeechProject.Sentences.POPSentence, index_value == string.Empty ? -1 :
                Convert.ToInt32(index_value) - 1);

            index_value = this.GetValue(@"OKY1Sentence", @"cbxRangeOKY1");
            this.SetValue(this.QSpeechProject.Pins[PinType.OKY1].Range, index_value == string.Empty ? -1 :
                Convert.ToInt32(index_value) - 1);
        }

        protected override void SetOKY2Sentence()
        {
            // nothing to do, but reserved
        }

        /// <summary>
        /// IO1 sentences are not read as a table; only the IO1 pin range is read, at the end of
        /// SetOKY1Sentence.
        /// </summary>
        protected override void SetIO1Sentence()
        {
            // nothing to do, but reserved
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
        /// Empty for NY3CB, so no voice-section mute length is read.
        /// </summary>
        protected override void SetVoiceSectionMuteLength(int index)
        {
            // nothing to do, but reserved
        }
    }
}
