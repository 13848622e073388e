/*
 * Describes a flashing signal block whose frequency, duty cycle and level each run from an initial
 * value to a final value, along with an invert flag and a line type. A block is built either from
 * explicit values or from addresses alone. In the second case Unserialize fills it in, reading
 * fields in the same order that Serialize writes them. The nested converter maps the line type to
 * and from its single stored byte. Compare and PropertyTexts extend the base block's versions with
 * these fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Quaneno.Audio.Factory;
using Quaneno.Core;
using Version = Quaneno.Core.Version;

namespace Quaneno.Audio.Telrevan
{
    [Serializable()]
    class FlashingSignalActionBlock : NormalSignalActionBlock
    {
        /// <summary>
        /// Maps each line type to the byte stored for it. Both directions fall back to
        /// default(LineType) for values the table does not hold.
        /// </summary>
        internal static class LineTypeConverter
        {
            static readonly Dictionary<LineType, Byte> COLLECTION = new Dictionary<LineType, byte>()
		    {
			    {LineType.Beeline, 0},
			    {LineType.Rampline, 1}
		    };

            internal static LineType Convert(Byte value)
            {
                // Scans the table for the entry whose byte matches. An unknown byte, such as 7,
                // yields default(LineType) through FirstOrDefault instead of throwing.
                return COLLECTION.Where(list => list.Value == value).Select(list => list.Key).FirstOrDefault();
            }

            internal static Byte Convert(LineType type)
            {
                // A line type missing from the table is written as the byte of default(LineType),
                // so the byte returned is always one the table holds.
                return COLLECTION[COLLECTION.ContainsKey(type) ? type : default(LineType)];
            }
        }

        /// <summary>
        /// Chains to the address-only constructor so the base receives the FLASHING level type
        /// first. It then overwrites every default with the given values.
        /// </summary>
        internal FlashingSignalActionBlock(double initialFrequency, double finalFrequency, Byte initialDutyCycle, Byte finalDutyCycle, Byte initialLevel, Byte finalLevel, Boolean invert, LineType line, Int64 startAddress, Int64 endAddress)
            : this(startAddress, endAddress)
        {
            this.InitialFrequency = initialFrequency;
            this.FinalFrequency = finalFrequency;
            this.InitialDutyCycle = initialDutyCycle;
            this.FinalDutyCycle = finalDutyCycle;
            this.InitialLevel = initialLevel;
            this.FinalLevel = finalLevel;
            this.Invert = invert;
            this.Line = line;
        }

        /// <summary>
        /// The line keeps its default, Beeline.
        /// </summary>
        internal FlashingSignalActionBlock(double initialFrequency, double finalFrequency, Byte initialDutyCycle, Byte finalDutyCycle, Byte initialLevel, Byte finalLevel, Boolean invert, Int64 startAddress, Int64 endAddress)
            : this(initialFrequency, finalFrequency, initialDutyCycle, finalDutyCycle, initialLevel, finalLevel, invert, default(LineType), startAddress, endAddress)
        {
        }

        /// <summary>
        /// These initial values are what a block built from addresses alone holds until Unserialize
        /// replaces them: 3 for the frequencies, 50 for the duty cycles and 100 for the levels.
        /// </summary>
        internal Double InitialFrequency { get; private set; } = 3;

        internal Double FinalFrequency { get; private set; } = 3;

        internal Byte InitialDutyCycle { get; private set; } = 50;

        internal Byte FinalDutyCycle { get; private set; } = 50;

        internal Byte InitialLevel { get; private set; } = 100;

        internal Byte FinalLevel { get; private set; } = 100;

        internal Boolean Invert { get; private set; }

        internal LineType Line { get; private set; }

        internal FlashingSignalActionBlock(Int64 startAddress, Int64 endAddress)
            : base(LevelType.FLASHING, startAddress, endAddress)
        {

        }

        public override Boolean Compare(ISignalActionBlock other)
        {
            FlashingSignalActionBlock block = other as FlashingSignalActionBlock;

            // Frequencies are doubles, so they count as equal when their difference is below
            // TOLERANCE. Every other field must match exactly, and a block of another type fails
            // the null check.
            return base.Compare(other) &&
                block != null &&
                block.InitialLevel == this.InitialLevel &&
                block.FinalLevel == this.FinalLevel &&
                Math.Abs(block.InitialFrequency - this.InitialFrequency) < TOLERANCE &&
                Math.Abs(block.FinalFrequency - this.FinalFrequency) < TOLERANCE &&
                block.InitialDutyCycle == this.InitialDutyCycle &&
                block.FinalDutyCycle == this.FinalDutyCycle &&
                block.Invert == this.Invert &&
                block.Line == this.Line;
        }

        /// <summary>
        /// Reads fields strictly by position, in Serialize's order: the type, two doubles, four
        /// bytes, the invert byte, the address and then the line byte.
        /// </summary>
        public override void Unserialize(BinaryReader reader, RiffChunk infoChunk, Version version)
        {
            this.ReadType(reader);
            this.InitialFrequency = reader.ReadDouble();
            this.FinalFrequency = reader.ReadDouble();
            this.InitialDutyCycle = reader.ReadByte();
            this.FinalDutyCycle = reader.ReadByte();
            this.InitialLevel = reader.ReadByte();
            this.FinalLevel = reader.ReadByte();
            // Any nonzero byte means inverted.
            this.Invert = reader.ReadByte() != 0;
            this.ReadAddress(reader, version);
            // Only data whose minor version is above 1 carries the line byte. For older data, Line
            // keeps its default.
            if (version.Minor > 1)
            {
                this.Line = LineTypeConverter.Convert(reader.ReadByte());
            }
        }

        public override Int64 Serialize(RiffFileWriter writer)
        {
            // Adds up the byte counts returned by each writer call, so the result is the total
            // length this block adds to the output.
            Int64 size = 0;

            size += base.WriteType(writer);
            size += writer.WriteDouble(this.InitialFrequency);
            size += writer.WriteDouble(this.FinalFrequency);
            size += writer.WriteValue8(this.InitialDutyCycle);
            size += writer.WriteValue8(this.FinalDutyCycle);
            size += writer.WriteValue8(this.InitialLevel);
            size += writer.WriteValue8(this.FinalLevel);
            size += writer.WriteValue8(this.Invert);
            size += base.WriteAddress(writer);

            // The line byte is always written after the address, which is where Unserialize reads
            // it for minor versions above 1.
            size += writer.WriteValue8(LineTypeConverter.Convert(this.Line));

            return size;
        }

        public override List<KeyValuePair<String, String>> PropertyTexts
        {
            get
            {
                // Copies the base entries into a new list and appends this block's fields with
                // units: Hz for frequencies and % for duty cycles and levels.
                List<KeyValuePair<String, String>> result = base.PropertyTexts.ToList();

                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("LINE"), TelrevanPropertyFactory.GetText(this.Line.ToString())));
                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("INITIAL_FREQUENCY"), String.Format("{0}Hz", this.InitialFrequency)));
                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("FINAL_FREQUENCY"), String.Format("{0}Hz", this.FinalFrequency)));
                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("INITIAL_DUTY_CYCLE"), String.Format("{0}%", this.InitialDutyCycle)));
                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("FINAL_DUTY_CYCLE"), String.Format("{0}%", this.FinalDutyCycle)));
                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("INITIAL_LEVEL"), String.Format("{0}%", this.InitialLevel)));
                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("FINAL_LEVEL"), String.Format("{0}%", this.FinalLevel)));
                result.Add(new KeyValuePair<String, String>(TelrevanPropertyFactory.GetText("INVERT"), String.Format("{0}", this.Invert)));

                return result;
            }
        }
    }
}
