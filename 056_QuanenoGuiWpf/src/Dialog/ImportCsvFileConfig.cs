using System.Collections.Generic;
using System.Windows;

namespace Quaneno.Gui.Wpf.Dialog
{
    /// <summary>
    /// What the CSV import dialog shows: the signals read from the file (keyed by 0-based
    /// number), the labels they may replace, and how the duration is worked out.
    /// </summary>
    public class ImportCsvFileConfig
    {
        public Dictionary<int, List<System.Drawing.Point>> Signals { get; set; }

        public IEnumerable<string> ReplaceLabels { get; set; }

        /// <summary>
        /// Pre-selects the replace labels in order, one per signal.
        /// </summary>
        public bool ApplyReplaceLabel { get; set; }

        /// <summary>
        /// Checks the chosen signals on OK; none accepts any choice.
        /// </summary>
        public IImportCsvFileVerify Verify { get; set; }

        /// <summary>
        /// Visible lets the user pick the timing of one point; otherwise SamplesPerSecond (when
        /// not 0) turns X into time.
        /// </summary>
        public Visibility TimingVisibility { get; set; } = Visibility.Visible;

        public int SamplesPerSecond { get; set; }
    }
}
