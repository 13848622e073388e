/*
 * A converted MIDI file: the name, source file name and length go to the base class, and the
 * converted events are copied into a new list, so later changes to the passed sequence do not
 * reach it.
 */
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.Core
{
    internal class MXXFile<T> : AbstractMidiFile where T : AbstractQMidiConfig
    {
        internal MXXFile(string name, string sourceFileName, IEnumerable<AbstractMidiEventConvertDataBase<T>> convertEventDataList, int length)
            : base(name, sourceFileName, length)
        {
            this.ConvertEventData = new List<AbstractMidiEventConvertDataBase<T>>(convertEventDataList);
        }
        internal List<AbstractMidiEventConvertDataBase<T>> ConvertEventData
        {
            get;
        }
    }
}
