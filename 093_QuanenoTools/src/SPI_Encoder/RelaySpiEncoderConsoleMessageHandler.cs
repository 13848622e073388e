/*
 * Adapts the SPI encoder message handler interface to assignable delegates, so a caller can react
 * to parsed console messages without subclassing. Each interface method is implemented explicitly
 * and invokes its matching callback field, and a null callback turns that message kind into a
 * no-op.
 */
using System;

namespace Quaneno.Tools.SPI_Encoder
{
	public class RelaySpiEncoderConsoleMessageHandler : ISpiEncoderConsoleMessageHandler
	{
		/// <summary>
		/// Callbacks are plain public fields, so each can be replaced at any time, and only the
		/// delegate assigned last is called.
		/// </summary>
		public Action<SpiEncoderMessage>? MessageCallback;
		public Action<SpiEncoderConsoleReturnFile>? ReturnFileCallback;
		public Action<SpiEncoderConsoleSection>? SectionCallback;
		public Action<SpiEncoderConsoleChipFamily>? SetChipFamilyCallback;
		public Action<SpiEncoderConsoleSetFile>? SetFileCallback;
		public Action<SpiEncoderConsoleStep>? StepCallback;

		void ISpiEncoderConsoleMessageHandler.Message(SpiEncoderMessage msg)
		{
			MessageCallback?.Invoke(msg);
		}

		void ISpiEncoderConsoleMessageHandler.ReturnFile(SpiEncoderConsoleReturnFile file)
		{
			ReturnFileCallback?.Invoke(file);
		}

		void ISpiEncoderConsoleMessageHandler.Section(SpiEncoderConsoleSection msg)
		{
			SectionCallback?.Invoke(msg);
		}

		void ISpiEncoderConsoleMessageHandler.SetChipFamily(SpiEncoderConsoleChipFamily msg)
		{
			SetChipFamilyCallback?.Invoke(msg);
		}

		void ISpiEncoderConsoleMessageHandler.SetFile(SpiEncoderConsoleSetFile file)
		{
			SetFileCallback?.Invoke(file);
		}

		void ISpiEncoderConsoleMessageHandler.Step(SpiEncoderConsoleStep msg)
		{
			StepCallback?.Invoke(msg);
		}
	}
}
