using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    /// <summary>
    /// One signal set on a pin, with the place in the script where it was set.
    /// </summary>
    class VdxEntry
    {
        public string Label { get; set; }
        public ITextLocation Location { get; set; }

        /// <summary>
        /// Labels match without case, but the location must be the same object, so one label set
        /// from two places counts as two entries.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as VdxEntry;
            if (other == null)
                return false;
            return string.Compare(Label, other.Label, true) == 0 && object.ReferenceEquals(Location, other.Location);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(Label == null ? null : Label.ToLower(), Location, 1083484711);
        }
    }

    /// <summary>
    /// The signals of VIO actions that output states put on pins. The service container keeps
    /// one instance per build, so the signals collected from every output state add up here.
    /// </summary>
    class VdxService : IVdxService
    {
        private readonly QCodeProgram prog;
        private readonly Dictionary<PinName, List<VdxEntry>> values = new Dictionary<PinName, List<VdxEntry>>();

        public VdxService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        public IEnumerable<PinName> VdxPins
        {
            get { return values.Keys; }
        }

        /// <summary>
        /// Returns the first signal recorded on the pin, or an empty string when none is set.
        /// </summary>
        public string GetPinSignal(PinName pin)
        {
            List<VdxEntry> list;
            if (values.TryGetValue(pin, out list) && list.Any())
                return list.First().Label;
            return string.Empty;
        }

        /// <summary>
        /// A label set again from the same place is dropped; the first entry stays first.
        /// </summary>
        public void SetPinSignal(PinName pin, string actionLabel, ITextLocation location)
        {
            List<VdxEntry> list;
            if (!values.TryGetValue(pin, out list))
            {
                list = new List<VdxEntry>();
                values[pin] = list;
            }
            var entry = new VdxEntry { Label = actionLabel, Location = location };
            if (!list.Contains(entry))
                list.Add(entry);
        }

        public IEnumerable<Tuple<string, ITextLocation>> SignalsOnPin(PinName pin)
        {
            List<VdxEntry> list;
            if (values.TryGetValue(pin, out list))
                return list.Select(o => new Tuple<string, ITextLocation>(o.Label, o.Location));
            return new Tuple<string, ITextLocation>[0];
        }
    }
}
