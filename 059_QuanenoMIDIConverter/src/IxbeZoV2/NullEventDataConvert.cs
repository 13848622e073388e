/*
 * Conversion step whose Execute does no work and reports success; the constructor only forwards
 * the event data and config to the base.
 */
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.IxbeZoV2
{
	internal class NullEventDataConvert : IxbeZoV2MidiEventConvertFunctionBase
	{
		internal NullEventDataConvert(
			IxbeZoV2ConvertMidiEventData convertMidiEventData,
			IxbeZoQMidiConfig config)
			: base(convertMidiEventData, config)
		{
		}

		/// <summary>
		/// Reads no state and cannot fail, so every call returns Success.
		/// </summary>
		public override MidiConvertResultCode Execute()
		{
			return MidiConvertResultCode.Success;
		}
	}
}
