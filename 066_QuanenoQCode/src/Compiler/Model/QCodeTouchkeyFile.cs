using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Model
{
    /// <summary>
    /// The file of the touchkey file section.
    /// </summary>
    internal class QCodeTouchkeyFile
    {
        public string FileName { get; set; }

        public ITextLocation Location { get; set; }
    }
}
