/*
 * Writes the end-code event for NX1 chip output. The event's numeric value is looked up for its
 * chip family and packed with the start time into a formatter. The result is printed as a
 * separator, a comment, the code bytes and a closing brace.
 */
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NX1
{
    internal class EndCodeEventData : NX1MidiEventConvertDataBase
    {
        public EndCodeEventData(MidiEventConvertType eventConvertType, int eventStartTime)
            : base(eventConvertType, eventStartTime)
        {
        }

        /// <summary>
        /// MIDIイベントを数値情報に変換
        /// </summary>
        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NX1QMidiConfig config)
        {

            // The value comes from MidiEventServices for this chip family and is cast to byte to
            // fill EventType.
            byte eventNumber = (byte)MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            EndCodeOutputFormatter formatter = new EndCodeOutputFormatter()
            {
                EventStartTime = EventStartTime,
                EventType = eventNumber
            };
            writer.PrintSeparator();
            writer.PrintComment(string.Format("DeltaTime: {0} Type: {1}", EventStartTime, MidiEventConvertType), true);
            writer.PrintCode(formatter.ToArray());
            // Closes the braced array with '};', so it must follow the printed code.
            writer.PrintText("};");
        }

        /// <summary>
        /// 出力用フォーマッター
        /// </summary>
        private class EndCodeOutputFormatter : NX1MidiEventConvertDataBase.NX1MidiEventOutputFormatter
        {
            /// <summary>
            /// Adds nothing to the base formatter, so its ToArray output is the base layout.
            /// </summary>
            public EndCodeOutputFormatter() : base() { }
        }
    }
}
