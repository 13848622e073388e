/*
 * Holds a qmd bundle's file paths and a 16-bit format version; the constructor keeps the caller's
 * list object itself, so later changes to it show here.
 */
using System.Collections.Generic;

namespace Quaneno.QFile
{
    public class QmdFile
    {
        public List<string> FilePaths { get; } = new List<string>();

        public QmdFile(List<string> filePaths)
        {
            FilePaths = filePaths;
        }

        public ushort FormatVersion { get; set; }
    }
}
