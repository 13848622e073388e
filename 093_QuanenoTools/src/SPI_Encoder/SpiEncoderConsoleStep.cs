/*
 * Wraps one step record as a console message: 'step ' followed by JSON holding the base64 file
 * path plus the SectenceIndex and Mute values, the format the parser's step pattern reads back.
 */
using System.Web.Script.Serialization;

namespace Quaneno.Tools.SPI_Encoder
{
	public class SpiEncoderConsoleStep : IConsoleMessage
	{
		readonly SpiEncoderStepData _data;
		internal SpiEncoderConsoleStep(SpiEncoderStepData data)
		{
			this._data = data;
		}

		public string GetConsoleText()
		{
			JavaScriptSerializer serializer = new JavaScriptSerializer();
			return "step " + serializer.Serialize(_data.GetBase64Data());
		}

		public override string ToString()
		{
			return GetConsoleText();
		}

		public string FilePath => _data.FilePathText;
		public int Mute => _data.Mute;
		public int SectenceIndex => _data.SectenceIndex;
	}
}
