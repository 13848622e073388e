/*
 * Represents a 'msg: ' console line and maps its text to a SpiEncoderMessageCode by comparing the
 * text with each code's description.
 */
using System;
using System.Linq;
using Quaneno.Util;

namespace Quaneno.Tools.SPI_Encoder
{
	public class SpiEncoderMessage : EventArgs, IConsoleMessage
	{
		public string Message { get; internal set; }
		public SpiEncoderMessageCode ControlCode { get; internal set; }

		public SpiEncoderMessage(string message)
		{
			// The first enum value whose description equals the text exactly wins. With no match,
			// ControlCode becomes UNKNOWN and the text is still kept, so GetConsoleText reproduces
			// the received line.
			foreach (var item in from type in Enum.GetValues(typeof(SpiEncoderMessageCode)).Cast<SpiEncoderMessageCode>()
								 where type.GetDescription() == message
								 select type)
			{
				this.ControlCode = item;
				this.Message = message;
				return;
			}
			this.ControlCode = SpiEncoderMessageCode.UNKNOWN;
			this.Message = message;
		}
		/// <summary>
		/// Built from a code, the text is that code's description, so the string constructor maps
		/// it back to the first code with that description.
		/// </summary>
		public SpiEncoderMessage(SpiEncoderMessageCode control)
		{
			this.ControlCode = control;
			this.Message = control.GetDescription();
		}

		internal SpiEncoderMessage(SpiEncoderMessage message)
		{
			this.ControlCode = message.ControlCode;
			this.Message = message.Message;
		}

		public string GetConsoleText()
		{
			return "msg: " + this.Message;
		}

		public override string ToString()
		{
			return GetConsoleText();
		}
	}
}
