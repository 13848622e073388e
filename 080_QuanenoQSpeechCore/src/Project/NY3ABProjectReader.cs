/*
 * Reads NY3AB project files by reusing the NY3BB reader and substituting its own rename tables,
 * chip series, pin setup and factor reading. The rename tables turn the StepTable section,
 * SRow-prefixed sentence keys and VRow factor keys into the names that the inherited
 * SetOKY1Sentence and the local SetFactor look up. Only the OKY1 pin is set up, the IO1 sentence
 * step does nothing, and a factor is read per voice section.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Quaneno.QSpeech.Core.Project
{
    internal class NY3ABProjectReader : NY3BBProjectReader
    {
        protected override ChipSeries Series
        {
            get
            {
                return ChipSeries.NY3AB;
            }
        }

        protected override Dictionary<string, string> SectionReplace
        {
            get
            {
                // StepTable is paired with OKY1Sentence, the section that the inherited
                // SetOKY1Sentence reads.
                return new Dictionary<string, string>()
            {
                { "StepTable" , "OKY1Sentence" },
            };
            }
        }

        protected override Dictionary<string, string> EntryReplace
        {
            get
            {
                // rgpOKYSeqRdm maps to itself, and sgdStartSubRowCount pairs with the row-count
                // key that SetOKY1Sentence reads.
                return new Dictionary<string, string>()
            {
                { "rgpOKYInOutput" , "rgpOKY" },
                { "rgpOKYSeqRdm" , "rgpOKYSeqRdm" },

                { "sgdStartSubRowCount" , "sgdOKY1StepTableRowCount" },
            };
            }
        }

        protected override Dictionary<Regex, string> SectionEntryReplace
        {
            get
            {
                // The pattern captures a row number for the {0} slot, so VRow3iFactor pairs with
                // VRow3Factor, the key SetFactor reads.
                return new Dictionary<Regex, string>()
            {
                { new Regex(@"^VRow(\d+)iFactor$") , "VRow{0}Factor" },
            };
            }
        }

        protected override Dictionary<Regex, string> SentenceEntryReplace
        {
            get
            {
                return new Dictionary<Regex, string>()
            {
                { new Regex(@"^SRow(\d+)StartTableNO$") , "Row{0}Sentence" },
                { new Regex(@"^SRow(\d+)Section$") , "Row{0}Section" },
            };
            }
        }

        protected override Dictionary<Regex, string> SentenceOutputSignalEntryReplace
        {
            get
            {
                // SRow{n}IO1 pairs with Row{n}OKY1, the key the inherited sentence reader uses for
                // the OKY1 output signal.
                return new Dictionary<Regex, string>()
            {
                { new Regex(@"^SRow(\d+)IO1$") , "Row{0}OKY1" },
            };
            }
        }

        protected override string SeriesString
        {
            get
            {
                return "A";
            }
        }

        /// <summary>
        /// Sets up only the OKY1 pin; the NY3BB version also sets up IO1.
        /// </summary>
        protected override void SetPin()
        {
            this.SetOKY1Pin();
        }

        /// <summary>
        /// Replaces the NY3BB IO1 step-table reader, so no IO1 step table is filled by this reader
        /// or by any reader derived from it.
        /// </summary>
        protected override void SetIO1Sentence()
        {
            // nothing to do, but reserved
        }

        /// <summary>
        /// index is 1-based: index 1 reads VRow1Factor into VoiceSection[0] and parses it as an
        /// integer.
        /// </summary>
        protected override void SetFactor(int index)
        {
            SetValue(this.QSpeechProject.VoiceSection[index-1].Factor, 
                GetValue("Voice Section", string.Format("VRow{0}Factor", index)), ValueType.Integer, false);
        }
    }
}
