/*
 * Exposes a readable and writable MidiLocation for types that carry one.
 */
using Quaneno.Audio.Md2;

namespace	Quaneno.Md2FileConverter {
	public interface IMidiLocationProvider {
		MidiLocation MidiLocation {
			get;
			set;
		}
	}
}
