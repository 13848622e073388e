/*
 * Runs the SPI encoder on a project file with the /security switch and ignores every parsed output
 * message. The command line is the quoted project path with its quotes stripped, then the culture
 * switch, then ' /security'; e.g. path p with the default culture gives '"p" /l en-US /security'.
 * A null path yields an empty pair of quotes.
 */
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Quaneno.Core;

namespace Quaneno.Tools.SPI_Encoder
{
	public class SpiEncoder_Security_InvokeParameter : AbstractSpiEncoderInvokeParameter
	{
		public string ProjectFilePath { get; }

		public SpiEncoder_Security_InvokeParameter(string projectFilePath, CultureInfo? uiCulture = null)
			: base(uiCulture)
		{
			this.ProjectFilePath = projectFilePath;
		}

		internal override string? GetCmdParam(ToolId id, ProductVersion version)
		{
			StringBuilder cmds = new StringBuilder();
			cmds.Append("\"" + this.ProjectFilePath?.Replace("\"", string.Empty) + "\"");
			cmds.Append(base.GetCmdParam(id, version));
			cmds.Append(" /security");
			return cmds.ToString();
		}

		protected override void StdOutWrite(Process proc, SpiEncoderConsoleReturnFile msg)
		{
			// 処理なし
		}

		protected override void StdOutWrite(Process proc, SpiEncoderMessage spiEncoderMessage)
		{
			// 処理なし
		}
	}
}
