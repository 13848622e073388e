using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// A file of the envelope file section.
    /// </summary>
    internal class QCodeEnvelopeFile
    {
        public string Label { get; set; }

        public string FileName { get; set; }

        public ITextLocation Location { get; set; }
    }
}
