/*
 * Makes T2ABMidiConverter write EncodeFormat 2 into the file info, without calling the base
 * method.
 */
using Quaneno.Audio.Core;
using Quaneno.Core;
namespace Quaneno.MIDIConverter.NY2
{
    internal class T2DMidiConverter : T2ABMidiConverter
    {
        protected override void WriteT2xFamily(T2xFileInfo fileInfo)
        {
            fileInfo.EncodeFormat = 2;
        }
    }
}
