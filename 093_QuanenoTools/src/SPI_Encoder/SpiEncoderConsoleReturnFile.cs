/*
 * Carries the file paths the encoder reports, both as an event argument and as a console message.
 * The public constructor builds it from three paths, and the internal one wraps data decoded by
 * the parser. GetConsoleText base64-encodes each path and emits 'returnfile ' plus the JSON. The
 * parser's returnfile pattern accepts that line because the JSON contains FilePathTextBase64.
 */
using System;
using System.Web.Script.Serialization;

namespace Quaneno.Tools.SPI_Encoder
{
	public sealed class SpiEncoderConsoleReturnFile : EventArgs, IConsoleMessage
	{
		readonly SpiEncoderReturnFileData _data;

		/// <summary>
		/// A null path passed here makes GetConsoleText throw later, since each path is UTF-8
		/// encoded without a null check.
		/// </summary>
		public SpiEncoderConsoleReturnFile(string projectFilePath, string voiceRecognitionFilePath, string midiDataBaseFilePath)
		{
			this._data = new SpiEncoderReturnFileData()
			{
				ProjectFilePath = projectFilePath,
				VoiceRecognitionFilePath = voiceRecognitionFilePath,
				MidiDataBaseFilePath = midiDataBaseFilePath
			};
		}

		internal SpiEncoderConsoleReturnFile(SpiEncoderReturnFileData data)
		{
			this._data = data;
		}

		public string ProjectFilePath => _data.ProjectFilePath;
		public string VoiceRecognitionFilePath => _data.VoiceRecognitionFilePath;
		public string MidiDataBaseFilePath => _data.MidiDataBaseFilePath;

		public string GetConsoleText()
		{
			JavaScriptSerializer serializer = new JavaScriptSerializer();
			string text = serializer.Serialize(_data.GetBase64Data());
			return "returnfile " + text;
		}

		public override string ToString()
		{
			return GetConsoleText();
		}
	}
}
