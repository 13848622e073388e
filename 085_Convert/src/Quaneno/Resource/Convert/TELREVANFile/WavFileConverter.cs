/*
 * Writes a WavFile's format, samples and cue points as an NYW file named after the WAV file's
 * path, through the provider. Any exception, including one from opening the output stream, returns
 * false.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.IO;

namespace Quaneno.Resource.Convert.TELREVANFile
{
	internal class WavFileConverter
	{
		internal IOutputStreamProvider OtputStreamProvider { get; }

		internal WavFile WavFile { get; }

		internal WavFileConverter(WavFile wavFile, IOutputStreamProvider outputStreamProvider)
		{
			WavFile = wavFile;
			OtputStreamProvider = outputStreamProvider;
		}

		internal bool Execute()
		{
			try
			{
				using (var nywOutputStream = OtputStreamProvider.Open($"{Path.GetFileNameWithoutExtension(WavFile.FilePath)}.{EnumEx.GetFileTypeExtension(FileType.NYW)}"))
				{
					var nywFile = new NywFile(WavFile.Format, WavFile.SampleDatas, new NywFileInfo(), WavFile.CuePoints);
					AudioManager.Write(nywFile, nywOutputStream);
				}
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
