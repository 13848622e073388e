/*
 * Keeps the lines of each source file by file index, so a location can be turned back into its
 * source text. Files are expected in index order: missing lower indexes are filled with empty
 * placeholders, and an index already present is ignored. Lines split on LF with CR dropped.
 * GetText takes a 1-based line and returns empty text for an unknown file or a line past the end.
 */
using System.Text;
using System.IO;
using System.Collections.Generic;

namespace Quaneno.Assembly.Asm.Service.details
{
    internal class SourceTextService : ISourceTextService
    {
        private List<SourceFile> files = new List<SourceFile>();

        public void AddSourceFromStream(Stream stream, string filename, int file_index)
        {
            while (files.Count < file_index)
                files.Add(new SourceFile());

            // A repeated index keeps its first entry and the stream is left unread. Example:
            // adding index 3 first creates placeholders 0 to 2, so a later add for index 1 leaves
            // an empty placeholder.
            if (files.Count > file_index)
                return;

            SourceFile file = new SourceFile();
            file.Filename = filename;
            // StreamReader detects a byte-order mark; without one, it reads the stream as UTF-8.
            StreamReader reader = new StreamReader(stream, true);
            while (!reader.EndOfStream)
            {
                StringBuilder sb = new StringBuilder();
                int c;
                while (((c = reader.Read()) != -1) && (c != 10))
                    if (c != 13) 
                        sb.Append((char)c);
                file.Line.Add(sb.ToString());
            }
            files.Add(file);
        }

        public string GetText(ISrcLoc srcLoc)
        {
            if (srcLoc.File >= files.Count)
                return "";
          

            SourceFile file = files[srcLoc.File];
            if (srcLoc.Line > file.Line.Count) 
                return "";
            return file.Line[srcLoc.Line-1];
        }

        private class SourceFile
        {
            public string Filename;
            public List<string> Line = new List<string>();
        }
    }
}
