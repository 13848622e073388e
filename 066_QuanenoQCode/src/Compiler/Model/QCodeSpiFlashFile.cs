using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// A file of the SPI flash section.
    /// </summary>
    internal class QCodeSpiFlashFile
    {
        public string Label { get; set; }

        public string FileName { get; set; }

        public ITextLocation Location { get; set; }
    }
}
