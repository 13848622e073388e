/*
 * Holds the conversion settings for one action file, keeping the pin labels as an ordered list,
 * and compares two configs over all of their settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.Resources
{
    /// <summary>
    /// How the signals of one action file are converted into pin data: the frame rate, the time
    /// base in microseconds, and the signal label of each pin.
    /// </summary>
    class VdxConvertConfig : ResourceConvertConfig
    {
        /// <summary>
        /// Insertion order is kept and duplicates are allowed; since Equals uses SequenceEqual, the
        /// same labels in another order make two configs unequal.
        /// </summary>
        private readonly List<Tuple<PinName, string>> pinLabels = new List<Tuple<PinName, string>>();

        public double Resolution { get; set; }

        public int TimebaseInUs { get; set; }

        public bool Compression { get; set; }

        public bool DiscardRemainder { get; set; } = true;

        public IEnumerable<Tuple<PinName, string>> PinLabels
        {
            get { return this.pinLabels; }
        }

        public void AddPinLabel(PinName pin, string label)
        {
            this.pinLabels.Add(Tuple.Create(pin, label));
        }

        public override bool Equals(object obj)
        {
            var other = obj as VdxConvertConfig;
            // The exact type check keeps a subclass instance from equalling a base one, even when
            // every setting matches.
            return other != null
                && other.GetType() == this.GetType()
                && other.Resolution == this.Resolution
                && other.TimebaseInUs == this.TimebaseInUs
                && other.Compression == this.Compression
                && other.DiscardRemainder == this.DiscardRemainder
                && other.pinLabels.SequenceEqual(this.pinLabels);
        }

        public override int GetHashCode()
        {
            // Equal configs always share this hash, because it uses only compared fields:
            // Resolution, TimebaseInUs, Compression and the label count. Configs that differ only
            // in label contents or DiscardRemainder get the same hash.
            return "VdxConvertConfig".GetHashCode() ^ this.Resolution.GetHashCode() ^ this.TimebaseInUs
                ^ this.Compression.GetHashCode() ^ this.pinLabels.Count;
        }
    }
}
