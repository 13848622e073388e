/*
 * Runs the SPI encoder either on a project file or, when built with a chip family, in a mode
 * driven over standard input. In chip-family mode, SetupStartInfo redirects input. Once the tool
 * reports READY, this class writes a chipfamily line and then a TRANSFER message to that input. A
 * returnfile line from the tool is raised as the ReturnFilePath event.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Quaneno.Core;

namespace Quaneno.Tools.SPI_Encoder
{
	public class SpiEncoder_QCode_InvokeParameter : AbstractSpiEncoderInvokeParameter
	{
		public SpiEncoder_QCode_InvokeParameter(string projectFilePath, CultureInfo? uiCulture = null)
			: base(uiCulture)
		{
			this.ProjectFilePath = projectFilePath;
			this.Family = ChipFamily.None;
		}

		public SpiEncoder_QCode_InvokeParameter(ChipFamily chipFamily, CultureInfo? uiCulture = null)
			: base(uiCulture)
		{
			this.ProjectFilePath = null!;
			this.Family = chipFamily;
		}

		public event EventHandler<SpiEncoderConsoleReturnFile>? ReturnFilePath;

		public ChipFamily Family { get; }
		public string? ProjectFilePath { get; }
		internal override string? GetCmdParam(ToolId id, ProductVersion version)
		{
			StringBuilder cmds = new StringBuilder();
			// A null or empty project path gives ' /e'. Otherwise the path is quoted with embedded
			// quotes stripped and no leading space; e.g. a"b becomes "ab", and the full line is
			// '"ab" /l en-US' with the default culture.
			cmds.Append(string.IsNullOrEmpty(this.ProjectFilePath) ? " /e" : "\"" + this.ProjectFilePath!.Replace("\"", string.Empty) + "\"");
			cmds.Append(base.GetCmdParam(id, version));
			return cmds.ToString();
		}

		public override void SetupStartInfo(System.Diagnostics.ProcessStartInfo startInfo)
		{
			// Input is redirected only when Family is not None, which is the same condition
			// StdOutWrite checks before it writes to the process.
			if (this.Family != ChipFamily.None)
			{
				startInfo.RedirectStandardInput = true;
			}
		}

		protected override void StdOutWrite(Process proc, SpiEncoderMessage spiEncoderMessage)
		{
			// The chipfamily line must go out before TRANSFER, and both are sent only in reply to
			// READY.
			if ((spiEncoderMessage.ControlCode == SpiEncoderMessageCode.READY)
				&& this.Family != ChipFamily.None)
			{
				proc.StandardInput.WriteLine(new SpiEncoderConsoleChipFamily
				(
					new SpiEncoderChipFamilyData
					{
						ChipFamily = Family
					}
				).GetConsoleText());
				proc.StandardInput.WriteLine(new SpiEncoderMessage(SpiEncoderMessageCode.TRANSFER).GetConsoleText());
			}
		}

		protected override void StdOutWrite(Process proc, SpiEncoderConsoleReturnFile msg)
		{
			OnReturnFilePath(msg);
		}

		private void OnReturnFilePath(SpiEncoderConsoleReturnFile e)
		{
			ReturnFilePath?.Invoke(this, e);
		}
	}
}
