/*
 * Drives one run of the SPI encoder tool: it builds the command-line switches, watches the tool's
 * standard output for return messages, and answers a "ready" message by streaming the queued voice
 * sections and steps over standard input. Each parsed message is raised through ReturnMessage
 * before any data is written, so handlers see "ready" before the transfer starts. The writes
 * depend on SetupStartInfo having redirected standard input.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Web.Script.Serialization;
using Quaneno.Core;
using Quaneno.Tools.QCode;

namespace Quaneno.Tools.SPI_Encoder
{
	/// <summary>
	/// SPI追加ツールへの入力
	/// </summary>
	public class SpiEncoderInvokeParameter : AbstractInvokeParameter
	{
		/// <summary>
		/// 追加する音声情報リスト
		/// </summary>
		public List<SpiEncoderSectionData> VoiceSection { get; private set; }

		/// <summary>
		/// 追加するステップ情報リスト
		/// </summary>
		public List<SpiEncoderStepData> Steps { get; private set; }

		/// <summary>
		/// 外部SPIから取得？
		/// </summary>
		public bool External { get { return VoiceSection.Count > 0; } }

		/// <summary>
		/// いらない
		/// </summary>
		internal bool Transfer { get; private set; }
		/// <summary>
		/// コメントの言語指定（たぶん音声ではない）
		/// </summary>
		internal CultureInfo UiCulture { get; private set; }

		private readonly IConsoleMessageParser _consoleParser = new SpiEncoderConsoleParser();

		public SpiEncoderInvokeParameter(CultureInfo uiCulture = null)
		{
			VoiceSection = new List<SpiEncoderSectionData>();
			Steps = new List<SpiEncoderStepData>();
			Transfer = false;
			// Falls back to en-US when no culture is passed, so GetCmdParam always has a name for
			// the /l switch.
			UiCulture = (uiCulture ?? new CultureInfo("en-US"));
		}

		/// <summary>
		/// Example: with one voice section and no culture given, the result is " /e /l en-US"; with
		/// no sections it is just " /l en-US".
		/// </summary>
		internal override string GetCmdParam(ProductVersion version)
		{
			StringBuilder parameters = new StringBuilder();

			if (External) {
				parameters.Append(" /e");
			}

			parameters.AppendFormat(" /l {0}", UiCulture.Name);
			return parameters.ToString();
		}

		/// <summary>
		/// 標準出力文字列が来たら呼び出すイベント
		/// </summary>
		/// <param name="proc">外部プロセス</param>
		/// <param name="lineText">受け取った標準出力文字列</param>
		internal override void StdOut(Process proc, string lineText)
		{
			if (string.IsNullOrEmpty(lineText))
				return;
			IConsoleMessage msg;

			// Lines the parser rejects, or that parse to a different message type, are ignored.
			if (_consoleParser.TryParse(lineText, out msg)) {
				SpiEncoderReturnMessage encoderReturnMessage = msg as SpiEncoderReturnMessage;

				if (encoderReturnMessage != null) {
					OnReturnMessage(encoderReturnMessage);

					StdOutWrite(proc, encoderReturnMessage);
				}

			}
		}

		private void StdOutWrite(Process proc, SpiEncoderReturnMessage spiEncoderReturnMessage)
		{
			// Only the exact message "ready" starts the transfer. Each voice section goes out as a
			// "voicefilepath" line and each step as a "step" line, carrying the JSON-serialized
			// result of GetBase64Data. All sections are sent before any step.
			if (spiEncoderReturnMessage.Message == "ready") {
				foreach (SpiEncoderSectionData data in VoiceSection) {
					JavaScriptSerializer serializer = new JavaScriptSerializer();
					string base64Data = serializer.Serialize(data.GetBase64Data());

					proc.StandardInput.WriteLine("voicefilepath {0}", base64Data);
				}

				foreach (SpiEncoderStepData data in Steps) {
					JavaScriptSerializer serializer = new JavaScriptSerializer();
					string base64Data = serializer.Serialize(data.GetBase64Data());

					proc.StandardInput.WriteLine("step {0}", base64Data);
				}

				// Closes the transfer with a line in the same "msg: " form that
				// SpiEncoderReturnMessage.GetConsoleText produces.
				proc.StandardInput.WriteLine("msg: transfer complete");
			}
		}

		/// <summary>
		/// メッセージ受信
		/// </summary>
		public event EventHandler<SpiEncoderReturnMessage> ReturnMessage;

		private void OnReturnMessage(SpiEncoderReturnMessage e)
		{
			if (ReturnMessage != null)
				ReturnMessage(this, e);
		}

		/// <summary>
		/// 標準エラー出力文字列が来たら呼び出すイベント
		/// </summary>
		/// <param name="lineText"></param>
		internal override void StdErr(Process proc, string lineText)
		{
			if (string.IsNullOrEmpty(lineText))
				return;

			// Non-empty error lines are echoed to this process's error stream without parsing.
			Console.Error.WriteLine(lineText);
		}

		internal override bool IsSupport(ToolId id)
		{
			return (id == ToolId.SpiEncoder);
		}

		internal override void PreExecute(IToolInfo toolInfo)
		{
		}

		internal override void PostExecute(IToolInfo toolInfo)
		{
		}

		public override void SetupStartInfo(ProcessStartInfo startInfo)
		{
			// Required so StdOutWrite can write to proc.StandardInput.
			startInfo.RedirectStandardInput = true;
		}
	}
}
