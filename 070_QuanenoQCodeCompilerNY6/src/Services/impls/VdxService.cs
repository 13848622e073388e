/*
 * Records which action labels are assigned to which pins, together with the source location of
 * each assignment. VdxEntry pairs a label with a location. VdxService keeps a list per pin in
 * insertion order, so GetPinSignal reports the first label set on a pin and SignalsOnPin lists all
 * of them.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.Core;
using System.Linq;
using Quaneno.QCode;
using Quaneno.QCode.Compiler;


namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
	/// <summary>
	/// Two entries are equal when their labels match ignoring case and their Location is the same
	/// object, not just an equal one.
	/// </summary>
	class VdxEntry
	{
		public string Label { get; set; }
		public ITextLocation Location { get; set; }

		public override bool Equals (object obj)
		{
			if (!(obj is VdxEntry))
				return false;
			var other = obj as VdxEntry;
			if (string.Compare (Label, other.Label, true) != 0)
				return false;
			if (!object.ReferenceEquals (Location, other.Location))
				return false;
			return true;
		}

		public override int GetHashCode ()
		{
			return HashCodeHelper.GetHashCode(Label, Location, 1083484711);
		}
	}

	class VdxService:IVdxService
	{
		public VdxService (QCodeProgram prog)
		{
			this.prog = prog;
		}

		QCodeProgram prog;
		/// <summary>
		/// Holds one list per pin, and a pin becomes a key on its first SetPinSignal call.
		/// </summary>
		Dictionary<PinName, List<VdxEntry>> values = new Dictionary<PinName, List<VdxEntry>> ();

		#region IVdxService implementation
		public System.Collections.Generic.IEnumerable<PinName> VdxPins {
			get {
				return values.Keys;
			}
		}

		/// <summary>
		/// Returns an empty string when the pin has no entries; the Count check only saves the key
		/// lookup.
		/// </summary>
		public string GetPinSignal (PinName pin)
		{
			if (values.Count == 0) {
				return string.Empty;
			}
			if (values.ContainsKey (pin) && values [pin].Any ()) {
				return values [pin].First ().Label;
			}
			return string.Empty;
		}

		/// <summary>
		/// A duplicate entry is skipped. Setting "Go" and then "GO" with the same location object
		/// keeps one entry, while a different location object adds a second one.
		/// </summary>
		public void SetPinSignal (PinName pin, string actionLabel, ITextLocation location)
		{
			if (values.ContainsKey (pin)) {
				var entries = values [pin];
				var ent = new VdxEntry (){ Label = actionLabel, Location = location };
				if (!entries.Contains (ent)) {
					entries.Add (ent);
				}
			} else {
				values [pin] = new List<VdxEntry> ();
				values [pin].Add (new VdxEntry (){ Label = actionLabel, Location = location });
			}
		}

		/// <summary>
		/// The Select runs lazily over the live list, so entries added after this call still show
		/// up when the result is enumerated.
		/// </summary>
		public System.Collections.Generic.IEnumerable<Tuple<string, ITextLocation>> SignalsOnPin (PinName pin)
		{
			if (values.ContainsKey (pin)) {
				return values [pin].Select (o => {
					return new Tuple<string, ITextLocation> (o.Label, o.Location);
				});
			}
			return new Tuple<string, ITextLocation>[0];
		}

		#endregion
	}
}
