/*
 * Keeps one converter instance per NY2Body variant, created once at construction, for three body
 * types.
 */
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.NY2
{
    internal class MelodyEncoderCollection : Dictionary<NY2Body, IMidiConverter>
    {
        internal MelodyEncoderCollection()
        {
            this[NY2Body.NY2AB] = new T2ABMidiConverter();
            this[NY2Body.NY2C] = new T2CMidiConverter();
            this[NY2Body.NY2D] = new T2DMidiConverter();
        }
    }
}
