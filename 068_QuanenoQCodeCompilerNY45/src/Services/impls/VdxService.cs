/*
 * Records, per pin, the action labels and source locations assigned to it as VDX signals.
 * SetPinSignal appends entries while skipping duplicates, GetPinSignal returns the first label
 * recorded, and SignalsOnPin lists them all. When entries are compared, label case is ignored and
 * locations are compared by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{


    class VdxService : IVdxService
    {
        QCodeProgramOld prog;

        Dictionary<PinName, List<VdxEntry>> values = new Dictionary<PinName, List<VdxEntry>>();
        
        public VdxService(QCodeProgramOld prog)
        {
            this.prog = prog;
        }
        public IEnumerable<PinName> VdxPins
        {
            get { return values.Keys; }
        }

        public string GetPinSignal(PinName pin)
        {
            // An empty string means no signal was set. The pin's first entry wins, so later labels
            // for the same pin don't change the result.
            if (values.Count == 0) return string.Empty;
            if (values.ContainsKey(pin))
            {
                if (values[pin].Any()) return values[pin].First().Label;
            }
            return string.Empty;
        }

        public void SetPinSignal(PinName pin, string actionLabel, ITextLocation location)
        {
            if (values.ContainsKey(pin))
            {
                var list = values[pin];
                var e = new VdxEntry { Label = actionLabel, Location = location };
                // Contains uses VdxEntry.Equals, so a label that differs only in case at the same
                // location object is skipped; for example, Play and PLAY at one location keep a
                // single entry.
                if (!list.Contains(e))
                {
                    list.Add(e);
                }
            }
            else
            {
                values[pin] = new List<VdxEntry>();
                values[pin].Add(new VdxEntry { Label = actionLabel, Location = location });
            }

        }

        public IEnumerable<Tuple<string, ITextLocation>> SignalsOnPin(PinName pin)
        {
            if (values.ContainsKey(pin))
            {
                return values[pin].Select(o => new Tuple<string, ITextLocation>(o.Label, o.Location));
            }
            else
            {
                return new Tuple<string, ITextLocation>[0];
            }
        }
    }
    class VdxEntry
    {
        public string Label { get; set; }
        public ITextLocation Location { get; set; }

        public override bool Equals(object obj)
        {
            if (!(obj is VdxEntry)) return false;
            var o = obj as VdxEntry;
            if (string.Compare(Label, o.Label, true) != 0) return false;
            // Locations are compared by reference, so two equal-looking locations that are
            // different objects make the entries distinct.
            if (Location != o.Location) return false;
            return true;

        }
        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(Label, Location, 0x4094AA27);
        }
    }
}
