using System.Collections.Generic;
using System.Linq;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.Resources
{
    /// <summary>
    /// How action I/O signals of several files are converted for the pins: the frame rate, the
    /// time base in microseconds, and the signal label (file.signal) of each pin.
    /// </summary>
    class AioConvertConfig : ResourceConvertConfig
    {
        public double Resolution { get; set; }

        public int TimebaseInUs { get; set; }

        public bool Compression { get; set; }

        public bool DiscardRemainder { get; set; } = true;

        public List<PinName> Pins { get; } = new List<PinName>();

        public Dictionary<PinName, string> PinLabels { get; } = new Dictionary<PinName, string>();

        public override bool Equals(object obj)
        {
            var other = obj as AioConvertConfig;
            return other != null
                && other.Resolution == this.Resolution
                && other.TimebaseInUs == this.TimebaseInUs
                && other.Compression == this.Compression
                && other.DiscardRemainder == this.DiscardRemainder
                && other.Pins.SequenceEqual(this.Pins)
                && other.PinLabels.Count == this.PinLabels.Count
                && other.PinLabels.All(kvp => this.PinLabels.ContainsKey(kvp.Key) && this.PinLabels[kvp.Key] == kvp.Value);
        }

        public override int GetHashCode()
        {
            return "AioConvertConfig".GetHashCode() ^ this.Resolution.GetHashCode() ^ this.TimebaseInUs
                ^ this.Compression.GetHashCode() ^ this.Pins.Count ^ this.PinLabels.Count;
        }
    }
}
