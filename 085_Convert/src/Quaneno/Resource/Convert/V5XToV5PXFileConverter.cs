/*
 * Re-encodes a V5xFile in two steps. It decodes the raw data at the file's own sample rate and
 * writes the decoded samples to a temporary WAV file. It then encodes that WAV through
 * IxbeZoEncodingConfigure, passing the provider so the encoder opens its own output. A decode
 * failure returns false before any temp directory exists. After that point, exceptions return
 * false, and the directory is deleted on every path.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Decode;
using Quaneno.Audio.Encode;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.IO;
using System.Threading;

namespace Quaneno.Resource.Convert
{
	internal class V5XToV5PXFileConverter
	{
		internal IOutputStreamProvider OtputStreamProvider { get; }

		internal V5xFile File { get; }

		internal V5XToV5PXFileConverter(V5xFile v5xFile, IOutputStreamProvider outputStreamProvider)
		{
			File = v5xFile;
			OtputStreamProvider = outputStreamProvider;
		}

		internal bool Execute()
		{
			var v5Result = VoiceDecodeManager.Decode(new NY5RawDataDecodingConfigure(File.GetData(), File.FileInfo.SamplesPerSecond));
			if (!v5Result.Success)
			{
				return false;
			}

			var tempDir = TempFileManager.CreateTempDirectory();
			try
			{
				var wav = new WavFile(v5Result.SamplesPerSecond, v5Result.SampleDatas, null);
				var wavPath = Path.Combine(tempDir,
					Path.GetFileNameWithoutExtension(File.FilePath) + "." + EnumEx.GetFileTypeExtension(FileType.WaveFile));

				wav.ToWaveFile(wavPath);

				var v5xResult = VoiceEncodeManager.Encode(new IxbeZoEncodingConfigure(
					wavPath, File.FileInfo.Factor, false, false, NoiseFilterEqOptimizerType.NY, true, OtputStreamProvider,
					default(CancellationToken), new QioConfigure(false, null, null, false, null, null)));
				// Only the OK result code counts as success; any other code returns false.
				return v5xResult.Code == EncodingResultCode.OK;
			}
			catch
			{
				return false;
			}
			finally
			{
				IOUtils.SafeDeleteDirectory(tempDir);
			}
		}
	}
}
