/*
 * Two IDB types: Midi is zero and ReducedMidi is one.
 */
namespace Quaneno.Audio.Idb3
{
    public enum IdbType : int
	{
		Midi,
        ReducedMidi,
	}
}
