// Stand-in for AvalonEdit's file reading helper (ICSharpCode.AvalonEdit.Utils.FileReader): opens a
// text stream, taking the encoding from its byte-order mark and the given encoding otherwise.
using System.IO;
using System.Text;

namespace ICSharpCode.AvalonEdit.Utils
{
    public static class FileReader
    {
        public static StreamReader OpenStream(Stream stream, Encoding defaultEncoding)
        {
            return new StreamReader(stream, defaultEncoding, true);
        }
    }
}
