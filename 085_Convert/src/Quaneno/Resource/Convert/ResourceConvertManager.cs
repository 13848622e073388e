/*
 * Static entry points that each wrap one converter and return its success flag. The TELREVAN and
 * MD2 entry points load their input from a file path first. The WAV and V5PX entry points take
 * objects that are already loaded. MD2 loading and conversion run inside a try block, so any
 * exception there becomes false, and the loaded Md2File is disposed afterwards.
 */
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Decode;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Wave;
using Quaneno.Core;
using Quaneno.Md2FileConverter;
using Quaneno.Md2FileConverter.Core;
using Quaneno.Resource.Convert.TELREVANFile;
using System;
using System.IO;

namespace Quaneno.Resource.Convert
{
	public static class ResourceConvertManager
	{
		public static bool TELREVANFileConvert(string inputFilePath, IOutputStreamProvider outputStreamProvider, params int[] outputChannelIndex)
		{
			// Anything that does not read as a TelrevanFile returns false rather than throwing.
			var result = AudioManager.Read(inputFilePath, new AudioReadConfigure(null) { FileType = FileType.TelrevanFile });
			var telrevanFile = result.AudioSource as TelrevanFile;
			if (telrevanFile == null)
			{
				return false;
			}

			// Calling with no channel indices gives an empty array, which makes the converter
			// output every channel unmuted.
			var converter = new TELREVANFileConverter(telrevanFile, outputStreamProvider, outputChannelIndex);

			return converter.Execute();
		}

        /// <summary>
        /// MD2 ファイルのコンバート。
        /// </summary>
        /// <param name="inputFilePath">md2ファイルパス。</param>
        /// <param name="config">コンバート配置。</param>
        /// <returns>コンバーターの完了状態。</returns>
        public static bool MD2FileConvert(string inputFilePath, MD2FileConvertConfig config)
        {
            Md2File md2File = null;
            try
            {
                // The whole file is read into a memory stream before parsing.
                md2File = new Md2File(new MemoryStream(File.ReadAllBytes(inputFilePath)));
                // IdbFile must be set here, before Execute, because Execute passes it to
                // AudioManager.ConvertToIdb3File when it generates the database.
                md2File.IdbFile = new TransIdbFileV2(md2File.IdbFileName, true, null);

                var converter = new MD2FileConverter(md2File, Path.GetFileName(inputFilePath), config);
                return converter.Execute();
            }
            catch
            {
                return false;
            }
            finally
            {
                // md2File is still null if its constructor threw, hence the null-conditional call.
                md2File?.Dispose();
            }
        }

		public static bool WaveFileConvert(WavFile wavFile, IOutputStreamProvider outputStreamProvider)
		{
			var converter = new WavFileConverter(wavFile, outputStreamProvider);
			return converter.Execute();
		}

		public static bool V5PXFileConvert(V5xFile v5x, IOutputStreamProvider provider)
		{
			V5XToV5PXFileConverter converter = new V5XToV5PXFileConverter(v5x, provider);
			return converter.Execute();
		}
	}
}
