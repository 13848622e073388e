/*
 * Base for rules that also encode a MIDI section. It adds a culture setting to AbstractRule and
 * makes subclasses implement EncodeFinally, which takes the section, two byte buffers, source data
 * and timing values.
 */
using Quaneno.MIDIConverter.NY2;
using System.Collections.Generic;
using System.Globalization;

namespace Quaneno.QTone.Core.Rules
{
	internal abstract class AbstractMidiEncodeRule<T> : AbstractRule<T>, IMidiEncodeRule
	{
		protected CultureInfo CultureInfo { get; set; }

		protected AbstractMidiEncodeRule(QToneProject project) : base(project) { }

		public abstract void EncodeFinally(NY2MidiSection section, List<byte> evDataBuffer, List<byte> otpDataBuffe, short[] sourceData, int midiTempo, long playTime, int alignmentAddressCount, Dictionary<byte, List<NY2ConverterMessage>> outputSignalMessage, bool isChangePlayTempo = true);
	}
}
