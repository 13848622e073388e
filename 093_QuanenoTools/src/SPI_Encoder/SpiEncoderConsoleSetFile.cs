/*
 * Carries an input and output path pair, usable as an event argument and as a console message.
 * GetConsoleText base64-encodes both paths into JSON after 'setfile ', which the parser's setfile
 * pattern recognizes by the InputFilePathTextBase64 property; the internal constructor wraps data
 * the parser decoded.
 */
using System;
using System.Web.Script.Serialization;

namespace Quaneno.Tools.SPI_Encoder
{
	public sealed class SpiEncoderConsoleSetFile : EventArgs, IConsoleMessage
	{
		readonly SpiEncoderSetFileData _data;

		public SpiEncoderConsoleSetFile(string inputfilePath, string outputfilePath)
		{
			this._data = new SpiEncoderSetFileData()
			{
				InputFilePath = inputfilePath,
				OutputFilePath = outputfilePath
			};
		}

		internal SpiEncoderConsoleSetFile(SpiEncoderSetFileData data)
		{
			this._data = data;
		}

		public string InputFilePath => _data.InputFilePath;
		public string OutputFilePath => _data.OutputFilePath;

		public string GetConsoleText()
		{
			JavaScriptSerializer serializer = new JavaScriptSerializer();
			string text = serializer.Serialize(_data.GetBase64Data());
			return "setfile " + text;
		}

		public override string ToString()
		{
			return GetConsoleText();
		}
	}
}
