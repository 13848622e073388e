using System.Collections.Generic;

namespace Quaneno.Gui
{
    /// <summary>
    /// A signal chosen in the CSV import dialog: its number, its points (X time, Y level) and the
    /// label it replaces, or null to be added as a new signal.
    /// </summary>
    public class CsvSignal
    {
        public int Number { get; set; }

        public List<System.Drawing.Point> Points { get; set; }

        public string ReplaceSignal { get; set; }
    }
}
