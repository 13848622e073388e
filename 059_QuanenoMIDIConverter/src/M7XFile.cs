/*
 * Holds a named list of converted MIDI events, copied from the given sequence. Length is computed
 * once at construction by passing each event, in order, to an M7XDataLength visitor, which is
 * disposed afterwards.
 */
using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.VALRATRA;

namespace Quaneno.MIDIConverter
{
    public class M7XFile
    {
        private int _length;

        private readonly List<NY7MidiEventConvertDataBase> _convertEventData = new List<NY7MidiEventConvertDataBase>();
        public M7XFile(string name,IEnumerable<NY7MidiEventConvertDataBase> convertEventDataList)
        {
            Name = name;
            _convertEventData.AddRange(convertEventDataList);
            AnalyzeChannel();
        }

        /// <summary>
        /// Length is fixed here. ConvertEventData returns the list itself, so events added through
        /// it later do not change Length.
        /// </summary>
        private void AnalyzeChannel()
        {
            using(var c=new M7XDataLength())
            {
                foreach (var convertData in _convertEventData)
                {
                    convertData.Accept(c);
                }
                _length = c.Length;
            }
        }

        public List<NY7MidiEventConvertDataBase> ConvertEventData { get { return _convertEventData; } }
        public string Name { get; set; }
        public int Length { get { return _length; } }

        public List<ushort> M7XRawData { get; set; }
        
        public override string ToString()
        {
            var str = string.Format(@"Name:""{0}"" ", Name);
            
            return str;
        }
    }
}
