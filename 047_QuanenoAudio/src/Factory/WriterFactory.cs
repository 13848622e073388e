using System;
using Quaneno.Audio.Core;
using FileIO = System.IO;

// ReSharper disable once CheckNamespace
namespace Quaneno.Audio.Factory
{
	/// <summary>
	/// Maps a source to the writer class for its format, the counterpart of ReaderFactory. Every
	/// method returns null for a source it has no writer for. Closing the writer writes the file.
	/// </summary>
	internal static class WriterFactory
	{
		internal static EncodedAudioSourceWriter GetEncodedAudioSourceWriter(IEncodedSource encodedSource, FileIO.Stream stream)
		{
			switch (encodedSource)
			{
			case T2xFile _:
				return new T2xFileWriter(stream, encodedSource);
			case V4xFile _:
				return new V4xFileWriter(stream, encodedSource);
			case V5xFile _:
				return new V5xFileWriter(stream, encodedSource);
			case PctFile _:
				return new PctFileWriter(stream, encodedSource);
			case Ad5File _:
				return new Ad5FileWriter(stream, encodedSource);
			case T5xFile _:
				return new T5xFileWriter(stream, encodedSource);
			case M5xFile _:
				return new M5xFileWriter(stream, encodedSource);
			// V5pwFile derives from V5pxFile, so it is tested first.
			case V5pwFile _:
				return new V5pwFileWriter(stream, encodedSource);
			case V5pxFile _:
				return new V5pxFileWriter(stream, encodedSource);
			case M5pxFile _:
				return new M5dxFileWriter(stream, encodedSource);
			case V6xFile _:
				return new V6xFileWriter(stream, encodedSource);
			case M6xFile _:
				return new M6xFileWriter(stream, encodedSource);
			case V7xFile _:
				return new V7xFileWriter(stream, encodedSource);
			case M7xFile _:
				return new M7xFileWriter(stream, encodedSource);
			case V8lxFile _:
				return new V8lxFileWriter(stream, encodedSource);
			case T8lxFile _:
				return new T8lxFileWriter(stream, encodedSource);
			case VnxFile _:
				return new VnxFileWriter(stream, encodedSource);
			case MnxFile _:
				return new MnxFileWriter(stream, encodedSource);
			case FnxFile _:
				return new FnxFileWriter(stream, encodedSource);
			default:
				return null;
			}
		}

		/// <summary>
		/// Telrevan and nyw sources are written in their Quaneno form; any other raw source (wave,
		/// mp3) is written as a 16-bit PCM wave file.
		/// </summary>
		internal static IDisposable GetRawAudioSourceWriter(IRawAudioSource rawAudioSource, FileIO.Stream stream)
		{
			switch (rawAudioSource)
			{
			case TelrevanFile telrevanFile:
				return new TelrevanFileWriter(stream, telrevanFile);
			case NywFile nywFile:
				return new NywFileRawWriter(stream, nywFile);
			case AbstractRawAudioSource source:
				return new WavFileWriter(stream, source);
			default:
				return null;
			}
		}
	}
}
