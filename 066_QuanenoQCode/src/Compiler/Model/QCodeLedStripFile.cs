using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// A file of the LED string and LED strip sections.
    /// </summary>
    internal class QCodeLedStripFile
    {
        public string Label { get; set; }

        public string FileName { get; set; }

        public ITextLocation Location { get; set; }
    }
}
