/*
 * Holds a label and a file name as a pair; the constructor sets both once, and read-only
 * properties expose them.
 */
namespace Quaneno.QCode.Compiler.NY6
{
    public class MdbEntry
    {
        string label;

        public string Label
        {
            get { return label; }
        }

        string filename;

        public string FileName
        {
            get { return filename; }
        }

        public MdbEntry(string label,string filename)
        {
            this.label = label;
            this.filename = filename;
        }
    }
}
