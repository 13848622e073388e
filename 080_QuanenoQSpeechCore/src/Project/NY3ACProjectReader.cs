/*
 * Reads NY3AC projects through the NY3AB reader with the same section, entry and sentence renames.
 * It differs in having no output-signal renames and in leaving the OKY1 IO and factor steps empty.
 * NY3ADProjectReader reuses all of this and changes only the reported chip series.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Quaneno.QSpeech.Core.Project
{
    internal class NY3ACProjectReader : NY3ABProjectReader
    {
        protected override ChipSeries Series
        {
            get
            {
                return ChipSeries.NY3AC;
            }
        }

        protected override Dictionary<string, string> SectionReplace
        {
            get
            {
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
                // Empty, so unlike NY3AB no SRow{n}IO1 key is paired with Row{n}OKY1.
                return new Dictionary<Regex, string>();
            }
        }

        protected override void SetOKY1IO(NY3Pin pin)
        {
            // nothing to do, but reserved
        }

        /// <summary>
        /// Replaces the NY3AB SetFactor, so voice-section factors are not read for this series or
        /// for NY3AD.
        /// </summary>
        protected override void SetFactor(int index)
        {
            // nothing to do, but reserved
        }
    }

    /// <summary>
    /// Identical to the NY3AC reader except that Series reports NY3AD; SeriesString stays the
    /// inherited "A".
    /// </summary>
    internal class NY3ADProjectReader : NY3ACProjectReader
    {
        protected override ChipSeries Series
        {
            get
            {
                return ChipSeries.NY3AD;
            }
        }
    }
}
