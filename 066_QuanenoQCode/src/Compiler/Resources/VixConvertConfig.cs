using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.Resources
{
    /// <summary>
    /// How one action file is converted: the frame rate, the time base in microseconds and whether
    /// equal frames are compressed.
    /// </summary>
    class VixConvertConfig : ResourceConvertConfig
    {
        public double Resolution { get; set; }

        public int Timebase { get; set; }

        public bool Compression { get; set; }

        public bool DiscardRemainder { get; set; } = true;

        public override bool Equals(object obj)
        {
            var other = obj as VixConvertConfig;
            return other != null
                && other.Resolution == this.Resolution
                && other.Timebase == this.Timebase
                && other.Compression == this.Compression
                && other.DiscardRemainder == this.DiscardRemainder;
        }

        public override int GetHashCode()
        {
            return "VixConvertConfig".GetHashCode() ^ this.Resolution.GetHashCode() ^ this.Timebase
                ^ this.Compression.GetHashCode() ^ this.DiscardRemainder.GetHashCode();
        }
    }
}
