/*
 * Immutable pair of a label and a file name, both set once by the constructor and exposed
 * read-only.
 */
namespace Quaneno.QCode.Compiler.VALRATRA
{
    public class MdbEntry
    {
        private string label;
        private string filename;

        public MdbEntry(string label, string filename)
        {
            this.label = label;
            this.filename = filename;
        }

        public string Label { get { return label; } }

        public string FileName { get { return filename; } }
    }
}
