/*
 * Represents a PDX signal file, which always starts with a default PdxFileInfo that a reader can
 * replace with values parsed from a file.
 */
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Signal.Core;

namespace Quaneno.Signal
{
    public class PdxFile : absSignalFile
    {
        #region Variable
        public override FileType FileType { get { return FileType.PDX; } }
        public PdxFileInfo Info { get; internal set; }
        #endregion

        #region Initial Function
        public PdxFile()
        {
            Initialization();
        }
        internal PdxFile(QuanenoRiffFileInfo quanenoInfo) : base(quanenoInfo)
        {
            Initialization();
        }
        private void Initialization()
        {
            Info = new PdxFileInfo();
        }
        #endregion

    }
}
