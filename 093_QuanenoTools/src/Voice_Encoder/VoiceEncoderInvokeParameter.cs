/*
 * Builds the Voice Encoder command line from the UI culture and chip family, adding each switch
 * only when the tool version passes its CompareTo check. Output and error lines are dropped, and
 * the pre- and post-execute hooks do nothing.
 */
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Quaneno.Core;

namespace Quaneno.Tools.Voice_Encoder
{
	public class VoiceEncoderInvokeParameter : AbstractInvokeParameter
	{
		public CultureInfo UiCulture { get; set; }
		public ChipFamily Family { get; }

		/// <summary>
		/// The single-argument constructor passes ChipFamily.None, so a version that allows the
		/// family switch still receives it, as '/family=None'.
		/// </summary>
		public VoiceEncoderInvokeParameter(CultureInfo? uiCulture = null)
			: this(ChipFamily.None, uiCulture)
		{ }

		public VoiceEncoderInvokeParameter(ChipFamily chipFamily, CultureInfo? uiCulture = null)
		{
			this.UiCulture = uiCulture ?? new CultureInfo("en-US");
			this.Family = chipFamily;
		}


		internal override string? GetCmdParam(ToolId id, ProductVersion version)
		{
			StringBuilder cmds = new StringBuilder();
			// The language switch is added only when CompareTo against 4, 4 is non-negative.
			if (version.CompareTo(4, 4) >= 0)
			{
				cmds.Append("/language=" + UiCulture.Name);
			}

			if (version.CompareTo(4, 11) >= 0)
			{
				// The enum is formatted by name; e.g. a version passing both checks with default
				// arguments gives '/language=en-US /family=None'.
				cmds.Append(string.Format(" /family={0}", Family));
			}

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
			return (id == ToolId.Voice_Encoder);
		}

		internal override void PreExecute(IToolInfo toolInfo)
		{ }

		internal override void PostExecute(IToolInfo toolInfo)
		{ }
	}
}
