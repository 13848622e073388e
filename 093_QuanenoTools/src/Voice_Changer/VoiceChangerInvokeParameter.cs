/*
 * Supplies the Voice Changer tool's command line, which holds only the UI culture as '/language='
 * plus the culture name, defaulting to en-US. Output and error lines are dropped, and the pre- and
 * post-execute hooks do nothing.
 */
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Quaneno.Core;

namespace Quaneno.Tools.Voice_Changer
{
	public class VoiceChangerInvokeParameter : AbstractInvokeParameter
	{
		public CultureInfo UiCulture { get; set; }

		public VoiceChangerInvokeParameter(CultureInfo? uiCulture = null)
		{
			this.UiCulture = uiCulture ?? new CultureInfo("en-US");
		}

		internal override string? GetCmdParam(ToolId id, ProductVersion version)
		{
			StringBuilder cmds = new StringBuilder();
			// No leading space is added, so with a Japanese culture the whole line is
			// '/language=ja-JP'.
			cmds.Append("/language=" + UiCulture.Name);

			return cmds.ToString();
		}

		internal override void StdOut(Process proc, string lineText)
		{
			// STDOutは今のところ未対応
		}

		internal override void StdErr(Process proc, string lineText)
		{
			// STDERRは今のところ未対応
		}

		internal override bool IsSupport(ToolId id)
		{
			return (id == ToolId.Voice_Changer);
		}

		internal override void PreExecute(IToolInfo toolInfo)
		{ }

		internal override void PostExecute(IToolInfo toolInfo)
		{ }
	}
}
