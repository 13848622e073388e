/*
 * Describes one exported file: the base type's name and length, plus the source MIDI file name and
 * the patches the file uses, all fixed at construction.
 */
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    internal class MXXFileInfo : TXXFileInfo, IMxFileInfo
    {
        internal MXXFileInfo(string name, string sourceFileName, int length, IPatchCollection usedPatches)
            : base(name, length)
        {
            this.UsedPatches = usedPatches;
            SourceFileName = sourceFileName;
        }

        public IPatchCollection UsedPatches
        {
            get;
        }

        public string SourceFileName
        {
            get;
        }
    }
}
