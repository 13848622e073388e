/*
 * Orders file paths by where their lowercased name, without directory or extension, appears in the
 * file names given at construction. Sorting therefore follows the order of the supplied file data.
 */
namespace Quaneno.MIDIConverter.Core
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Quaneno.QFile;

    internal class MidiFileNameComparer : IComparer<string>
    {
        protected List<string> Files { get; } = new List<string>();

        public MidiFileNameComparer(IEnumerable<AbstractFileData> midiFileDatas)
        {
            foreach (var fiel in midiFileDatas)
            {
                this.Files.Add(fiel.FileName.ToLower());
            }
        }

        public int Compare(string x, string y)
        {
            var xName = Path.GetFileNameWithoutExtension(x);
            var yName = Path.GetFileNameWithoutExtension(y);
            // Paths with no name sort before named ones.
            if (String.IsNullOrEmpty(xName) && String.IsNullOrEmpty(yName))
                return 0;
            if (!String.IsNullOrEmpty(xName) && String.IsNullOrEmpty(yName))
                return 1;
            if (String.IsNullOrEmpty(xName) && !String.IsNullOrEmpty(yName))
                return -1;
            xName = xName?.ToLower();
            yName = yName?.ToLower();

            // IndexOf returns -1 for names not in the list, so they sort ahead of every listed
            // name and compare equal to each other.
            var xIndex = this.Files.IndexOf(xName);
            var yIndex = this.Files.IndexOf(yName);
            if (xIndex > yIndex)
                return 1;
            else if (xIndex < yIndex)
                return -1;
            return 0;
        }
    }
}
