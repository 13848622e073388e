using Quaneno.Core;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.Resources
{
    /// <summary>
    /// Settings written into a SPI flash project before it is built: the chip and its clock, the
    /// SPI access mode, and the action timebase and frame rate (-1 leaves them unchanged).
    /// </summary>
    class SpiFlashProjectConvertConfig : ResourceConvertConfig
    {
        public MaskRomId Body { get; set; }

        /// <summary>
        /// System clock in MHz.
        /// </summary>
        public int SystemClock { get; set; }

        public SpiMode SpiAccessMode { get; set; }

        public bool IsEmbeddedFlash { get; set; }

        public int ActionTimebase { get; set; } = -1;

        public int ActionFrameRate { get; set; } = -1;

        /// <summary>
        /// LED string option data for the project; null when the chip writes none.
        /// </summary>
        public virtual byte[] GetLedStrConfigData()
        {
            return null;
        }

        public override bool Equals(object obj)
        {
            var other = obj as SpiFlashProjectConvertConfig;
            return other != null
                && other.Body == this.Body
                && other.SystemClock == this.SystemClock
                && other.SpiAccessMode == this.SpiAccessMode
                && other.IsEmbeddedFlash == this.IsEmbeddedFlash
                && other.ActionTimebase == this.ActionTimebase
                && other.ActionFrameRate == this.ActionFrameRate;
        }

        public override int GetHashCode()
        {
            return "SpiFlashProjectConvertConfig".GetHashCode() ^ (int)this.Body ^ this.SystemClock
                ^ (int)this.SpiAccessMode ^ this.IsEmbeddedFlash.GetHashCode() ^ this.ActionTimebase ^ (this.ActionFrameRate << 8);
        }
    }
}
