/*
 * Base for converted events: it holds a delta time and a convert type, and leaves output to
 * Accept, which hands the event to a visitor.
 */
using System;
namespace Quaneno.MIDIConverter.VALRATRA
{
    public abstract class NY7MidiEventConvertDataBase
    {
        private const int MaxLongDeltaTime = 4095;

        /// <summary>
        /// 内容出力
        /// </summary>
        public abstract void Accept(INY7MidiEventConvertData visitor);

        protected NY7MidiEventConvertDataBase(int eventDeltaTime, NY7MidiEventConvertType eventConvertType)
        {
            // Only the low 12 bits are kept, so 5000 becomes 904; the property setter itself does
            // no masking.
            EventDeltaTime = MaskLeast12Bit(eventDeltaTime);
            MidiEventConvertType = eventConvertType;
        }

        public long EventDeltaTime { get; set; }
        public NY7MidiEventConvertType MidiEventConvertType { get; set; }

        private static int MaskLeast12Bit(int deltaTime)
        {
            return deltaTime &= (int)MaxLongDeltaTime;
        }

        public override string ToString()
        {
            return string.Format("[Delta Time] {0} [Type] {1}", EventDeltaTime, MidiEventConvertType);
        }
    }
}
