using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// A file of the music file section.
    /// </summary>
    internal class QCodeToneFile
    {
        public QCodeToneFile(string label, string fileName)
        {
            this.Label = label;
            this.FileName = fileName;
        }

        public string Label { get; private set; }

        public string FileName { get; private set; }

        /// <summary>
        /// Name of the converted file that is built into the ROM.
        /// </summary>
        public string InternalFileName { get; set; }

        public ITextLocation Location { get; set; }

        /// <summary>
        /// Index of the file in the play table, in source order.
        /// </summary>
        public int RegisterPlayIndex { get; set; }

        /// <summary>
        /// Instruments that the music uses.
        /// </summary>
        public List<IQCodeInstrumentFile> InstrumentList { get; } = new List<IQCodeInstrumentFile>();

        public int RefCount { get; private set; }

        public void AddRefCount()
        {
            this.RefCount += 1;
        }

        public void Accept(IQCodeModelVisitor visitor)
        {
            visitor.VisitToneFile(this);
        }
    }
}
