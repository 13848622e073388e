/*
 * Converts the return-file paths between plain strings and the base64 wire form used in
 * 'returnfile' JSON. Every path is UTF-8 encoded and then base64-encoded, so any characters in a
 * path survive inside the JSON line.
 */
using System;
using System.Text;

namespace Quaneno.Tools.SPI_Encoder
{
	internal class SpiEncoderReturnFileBase64Data
	{
		public string? FilePathTextBase64 { get; set; }
		public string? VoiceRecognitionPathTextBase64 { get; set; }
		public string? MidiDataBaseFilePathTextBase64 { get; set; }

		/// <summary>
		/// FilePathTextBase64 is required, and a null or invalid base64 value throws, which the
		/// parser turns into false. The other two paths are optional and become empty strings when
		/// absent; e.g. JSON with only FilePathTextBase64 gives empty voice-recognition and MIDI
		/// paths.
		/// </summary>
		public SpiEncoderReturnFileData GetData()
		{
			return new SpiEncoderReturnFileData
			{
				ProjectFilePath = Encoding.UTF8.GetString(Convert.FromBase64String(FilePathTextBase64!)),
				VoiceRecognitionFilePath = VoiceRecognitionPathTextBase64 == null ? string.Empty : Encoding.UTF8.GetString(Convert.FromBase64String(VoiceRecognitionPathTextBase64)),
				MidiDataBaseFilePath = MidiDataBaseFilePathTextBase64 == null ? string.Empty : Encoding.UTF8.GetString(Convert.FromBase64String(MidiDataBaseFilePathTextBase64))
			};
		}
	}

	internal class SpiEncoderReturnFileData
	{
		public string ProjectFilePath { get; set; }
		public string VoiceRecognitionFilePath { get; set; }
		public string MidiDataBaseFilePath { get; set; }

		/// <summary>
		/// Every path is encoded here, so all three must be non-null; an empty string encodes to an
		/// empty base64 string, not to null.
		/// </summary>
		public SpiEncoderReturnFileBase64Data GetBase64Data()
		{
			return new SpiEncoderReturnFileBase64Data
			{
				FilePathTextBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(this.ProjectFilePath)),
				VoiceRecognitionPathTextBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(this.VoiceRecognitionFilePath)),
				MidiDataBaseFilePathTextBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(this.MidiDataBaseFilePath)),
			};
		}
	}
}
