/*
 * Runs the SPI encoder and feeds it voice sections and steps over standard input. Callers fill
 * VoiceSection and Steps before the run, and SetupStartInfo always redirects input. When the tool
 * reports READY, every section is written as a voicefilepath line, then every step as a step line,
 * then a TRANSFER message. Having any section switches the command line to external mode with '
 * /e'.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Quaneno.Core;

namespace Quaneno.Tools.SPI_Encoder
{
	public class SpiEncoder_VoiceEncoder_InvokeParameter : AbstractSpiEncoderInvokeParameter
	{
		public List<SpiEncoderSectionData> VoiceSection { get; }
		public List<SpiEncoderStepData> Steps { get; }

		/// <summary>
		/// External is computed from the list each time, so sections added after GetCmdParam has
		/// run change the lines sent but not the switch already built.
		/// </summary>
		public bool External
		{
			get
			{
				return VoiceSection.Count != 0;
			}
		}

		internal bool Transfer { get; }


		public SpiEncoder_VoiceEncoder_InvokeParameter(CultureInfo? uiCulture = null)
			: base(uiCulture)
		{
			VoiceSection = new();
			Steps = new();
			Transfer = false;
		}

		public override void SetupStartInfo(ProcessStartInfo startInfo)
		{
			startInfo.RedirectStandardInput = true;
		}

		internal override string? GetCmdParam(ToolId id, ProductVersion version)
		{
			StringBuilder cmds = new StringBuilder();
			// With no sections and the default culture the result is ' /l en-US'; with one or more
			// sections it is ' /l en-US /e'.
			cmds.Append(base.GetCmdParam(id, version));
			if (External)
			{
				cmds.Append(" /e");
			}

			return cmds.ToString();
		}

		protected override void StdOutWrite(Process proc, SpiEncoderMessage spiEncoderMessage)
		{
			if (spiEncoderMessage.ControlCode == SpiEncoderMessageCode.READY)
			{
				// Nothing records that the data was sent, so a second READY would send the whole
				// sequence again.
				foreach (var sec in VoiceSection)
				{
					SpiEncoderConsoleSection data = new(sec);
					proc.StandardInput.WriteLine(data.GetConsoleText());
				}

				foreach (var step in Steps)
				{
					SpiEncoderConsoleStep data = new(step);
					proc.StandardInput.WriteLine(data.GetConsoleText());
				}

				proc.StandardInput.WriteLine(new SpiEncoderMessage(SpiEncoderMessageCode.TRANSFER).GetConsoleText());
			}
		}

		protected override void StdOutWrite(Process proc, SpiEncoderConsoleReturnFile msg)
		{ }
	}
}
