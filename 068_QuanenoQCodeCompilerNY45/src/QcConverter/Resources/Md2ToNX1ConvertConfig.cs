/*
 * Compares conversion settings by value: two configs are equal when the other object is this type
 * (or derives from it) and has the same MIDI output sample rate. The hash mixes the type name with
 * that rate.
 */
namespace Quaneno.QCode.Compiler.NY45.QcConverter.Resources
{
    using Quaneno.Resources;

    internal class Md2ToNX1ConvertConfig : ResourceConvertConfig
    {
        public int MidiOutputSampleRate;

        public override bool Equals(object obj)
        {
            var rhs = obj as Md2ToNX1ConvertConfig;

            if(rhs == null)
            {
                return false;
            }

            return this.MidiOutputSampleRate == rhs.MidiOutputSampleRate;
        }

        public override int GetHashCode()
        {
            return this.GetType().FullName.GetHashCode() ^ this.MidiOutputSampleRate; 
        }
    }

}
