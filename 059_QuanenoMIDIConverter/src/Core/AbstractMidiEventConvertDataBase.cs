/*
 * Base class for one converted MIDI event of a chip family: it records the event's conversion type
 * and leaves the writing to subclasses. Each subclass implements two output forms, one for a
 * normal chip and one for an SPI-flash chip, and both receive the instrument and percussion
 * patches and the config. ToString shows the type as "[Type] <value>".
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;

namespace Quaneno.MIDIConverter.Core
{
    internal abstract class AbstractMidiEventConvertDataBase<T> where T : AbstractQMidiConfig
    {
        protected abstract ChipFamily ChipFamily
        {
            get;
        }

        protected AbstractMidiEventConvertDataBase(MidiEventConvertType eventConvertType)
        {
            this.MidiEventConvertType = eventConvertType;
        }
        public MidiEventConvertType MidiEventConvertType
        {
            get;
        }

        internal abstract void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, T config);

        internal abstract void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, T config);

        public override string ToString()
        {
            return $"[Type] {this.MidiEventConvertType}";
        }
    }
}
