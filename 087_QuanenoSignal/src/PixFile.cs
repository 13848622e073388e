/*
 * Represents a PIX signal file. Both constructors attach a fresh default PixFileInfo, and the one
 * that takes RIFF info also passes it to the base class.
 */
using Quaneno.Core;
using Quaneno.Core.Files;
using Quaneno.Signal.Core;

namespace Quaneno.Signal
{
    public class PixFile : absSignalFile
    {
        #region Variable
        public override FileType FileType { get { return FileType.PIX; } }
        public PixFileInfo Info { get; internal set; }
        #endregion

        #region Initial Function
        public PixFile()
        {
            Initialization();
        }
        internal PixFile(QuanenoRiffFileInfo quanenoInfo) : base(quanenoInfo)
        {
            Initialization();
        }
        private void Initialization()
        {
            Info = new PixFileInfo();
        }
        #endregion
    }
}
