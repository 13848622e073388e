/*
 * Wraps one voice section's encoding settings as a console message and exposes them as read-only
 * properties. GetConsoleText writes 'voicefilepath ' followed by JSON in which only the file path
 * is base64-encoded, while the other settings are copied unchanged. SpiEncoderConsoleParser maps
 * that prefix back to a section.
 */
using System.Web.Script.Serialization;
using Quaneno.Core;

namespace Quaneno.Tools.SPI_Encoder
{
	public class SpiEncoderConsoleSection : IConsoleMessage
	{
		readonly SpiEncoderSectionData _data;
		internal SpiEncoderConsoleSection(SpiEncoderSectionData data)
		{
			this._data = data;
		}

		public string GetConsoleText()
		{
			JavaScriptSerializer serializer = new JavaScriptSerializer();
			return "voicefilepath " + serializer.Serialize(_data.GetBase64Data());
		}

		public override string ToString()
		{
			return GetConsoleText();
		}

		/// <summary>
		/// The path is returned already decoded, not in its base64 wire form.
		/// </summary>
		public string FilePath => _data.FilePathText;
		public ChipFamily ChipFamily => _data.ChipFamily;
		public VoiceEncodingFactor Factor => _data.Factor;
		public VoiceEncodingAlgorithm Algorithm => _data.Algorithm;
		public VoiceEncodingBandwidth Bandwidth => _data.Bandwidth;
		public bool NoiseFilter => _data.NoiseFilter;
		public NoiseFilterEqOptimizerType Optimizer => _data.Optimizer;
		public int QioSignal => _data.QioSignal;
		public bool Loop => _data.Loop;
		public bool Mark => _data.Mark;
	}
}
