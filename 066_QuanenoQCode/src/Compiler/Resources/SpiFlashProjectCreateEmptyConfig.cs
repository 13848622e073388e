using Quaneno.Core;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.Resources
{
    /// <summary>
    /// Asks for an empty SPI flash project for a chip family.
    /// </summary>
    class SpiFlashProjectCreateEmptyConfig : ResourceConvertConfig
    {
        public ChipFamily Family { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as SpiFlashProjectCreateEmptyConfig;
            return other != null && other.Family == this.Family;
        }

        public override int GetHashCode()
        {
            return "SpiFlashProjectCreateEmptyConfig".GetHashCode() ^ (int)this.Family;
        }
    }
}
