/*
 * Builds a reader object for an audio file from either a FileType value or a four-character format
 * id. There are three families of reader: encoded, raw and past-encoded. Each family has a
 * file-path overload and a stream overload, and the stream overloads pass an extra true argument
 * to every reader constructor. Any type or id without a case returns null instead of throwing, so
 * callers must check the result. Nothing is cached or shared, and each successful call constructs
 * a new reader.
 */
using Quaneno.Audio.Core;
using Quaneno.Core;
using FileIO = System.IO;

// ReSharper disable once CheckNamespace
namespace Quaneno.Audio.Factory
{
	internal static class ReaderFactory
	{
		/// <summary>
		/// Each listed FileType maps to exactly one reader built from the path. Any type that is
		/// not listed returns null, and this includes the raw types TELREVAN and NYW.
		/// </summary>
		internal static EncodedSourceReader GetEncodedAudioSourceReader(string filePath, FileType fileType)
		{
			switch (fileType)
			{
			case FileType.T2X:
				return new T2xFileReader(filePath);
			case FileType.V4X:
				return new V4xFileReader(filePath);
			case FileType.V5X:
				return new V5xFileReader(filePath);
			case FileType.PCT:
				return new PctFileReader(filePath);
			case FileType.AD5:
				return new Ad5FileReader(filePath);
			case FileType.T5X:
				return new T5xFileReader(filePath);
			case FileType.M5X:
				return new M5xFileReader(filePath);
			case FileType.V5PX:
				return new V5pxFileReader(filePath);
			// M5pxFile, which this reader gives, is written with the M5PX type.
			case FileType.M5DX:
			case FileType.M5PX:
				return new M5dxFileReader(filePath);
			case FileType.V6X:
				return new V6xFileReader(filePath);
			case FileType.M6X:
				return new M6xFileReader(filePath);
			case FileType.V7X:
				return new V7xFileReader(filePath);
			case FileType.M7X:
				return new M7xFileReader(filePath);
			case FileType.V8LX:
				return new V8lxFileReader(filePath);
			case FileType.T8LX:
				return new T8lxFileReader(filePath);
			case FileType.VNX:
				return new VnxFileReader(filePath);
			case FileType.MNX:
				return new MnxFileReader(filePath);
			case FileType.FNX:
				return new FnxFileReader(filePath);
			// V5PW has no case here. A path with that type therefore gives null, while the stream
			// overload builds a V5pwFileReader for it.
			default:
				return null;
			}
		}

		/// <summary>
		/// The cases match the path overload with one addition, V5PW. Each constructor gets true
		/// after the stream.
		/// </summary>
		internal static EncodedSourceReader GetEncodedAudioSourceReader(FileIO.Stream stream, FileType fileType)
		{
			switch (fileType)
			{
			case FileType.T2X:
				return new T2xFileReader(stream, true);
			case FileType.V4X:
				return new V4xFileReader(stream, true);
			case FileType.V5X:
				return new V5xFileReader(stream, true);
			case FileType.PCT:
				return new PctFileReader(stream, true);
			case FileType.AD5:
				return new Ad5FileReader(stream, true);
			case FileType.T5X:
				return new T5xFileReader(stream, true);
			case FileType.M5X:
				return new M5xFileReader(stream, true);
			case FileType.V5PX:
				return new V5pxFileReader(stream, true);
			case FileType.V5PW:
				return new V5pwFileReader(stream, true);
			case FileType.M5DX:
			// This is the same fall-through as in the path overload, so M5DX and M5PX both yield
			// an M5dxFileReader.
			case FileType.M5PX:
				return new M5dxFileReader(stream, true);
			case FileType.V6X:
				return new V6xFileReader(stream, true);
			case FileType.M6X:
				return new M6xFileReader(stream, true);
			case FileType.V7X:
				return new V7xFileReader(stream, true);
			case FileType.M7X:
				return new M7xFileReader(stream, true);
			case FileType.V8LX:
				return new V8lxFileReader(stream, true);
			case FileType.T8LX:
				return new T8lxFileReader(stream, true);
			case FileType.VNX:
				return new VnxFileReader(stream, true);
			case FileType.MNX:
				return new MnxFileReader(stream, true);
			case FileType.FNX:
				return new FnxFileReader(stream, true);

			default:
				return null;
			}
		}

		/// <summary>
		/// Only TELREVAN and NYW have raw readers; every other type gives null. isReadFormat is passed
		/// through unchanged and defaults to false.
		/// </summary>
		internal static RawAudioSourceReader GetRawAudioSourceReader(
			string filePath,
			FileType fileType,
			bool isReadFormat = false)
		{
			switch (fileType)
			{
			case FileType.TELREVAN:
				return new TelrevanFileReader(filePath, isReadFormat);
			case FileType.NYW:
				return new NywFileReader(filePath, isReadFormat);
			default:
				return null;
			}
		}

		internal static RawAudioSourceReader GetRawAudioSourceReader(
			FileIO.Stream stream,
			FileType fileType,
			bool isReadFormat = false)
		{
			switch (fileType)
			{
			case FileType.TELREVAN:
				// As with the encoded stream readers, true is appended after isReadFormat. Here it
				// is the third argument.
				return new TelrevanFileReader(stream, isReadFormat, true);
			case FileType.NYW:
				return new NywFileReader(stream, isReadFormat, true);
			default:
				return null;
			}
		}

		/// <summary>
		/// Past readers are chosen by a string id rather than by FileType, and only eight ids are
		/// recognised.
		/// </summary>
		internal static PastEncodedAudioSourceReader GetPastEncodedAudioSourceReader(string filePath, string formatId)
		{
			if (formatId != null)
			{
				// Matching is exact and case-sensitive, and the trailing space is part of each id.
				// For example, "v4x " gives a V4xPastFileReader, but "v4x" or "V4X " reaches no
				// case and ends in null.
				switch (formatId)
				{
				case "v4x ":
					return new V4xPastFileReader(filePath);

				case "v5x ":
					return new V5xPastFileReader(filePath);

				case "ad5 ":
					return new Ad5PastFileReader(filePath);

				case "t5x ":
					return new T5xPastFileReader(filePath);

				case "m5x ":
					return new M5xPastFileReader(filePath);

				case "v7x ":
					return new V7xPastFileReader(filePath);

				case "m7x ":
					return new M7xPastFileReader(filePath);

				case "pct ":
					return new PctPastFileReader(filePath);
				}
			}

			// This is reached for a null id or for any id not listed above, such as "v6x ".
			return null;
		}

		/// <summary>
		/// This overload recognises the same eight ids as the path overload and passes true after
		/// the stream.
		/// </summary>
		internal static PastEncodedAudioSourceReader GetPastEncodedAudioSourceReader(
			FileIO.Stream stream,
			string formatId)
		{
			if (formatId != null)
			{
				switch (formatId)
				{
				case "v4x ":
					return new V4xPastFileReader(stream, true);

				case "v5x ":
					return new V5xPastFileReader(stream, true);

				case "ad5 ":
					return new Ad5PastFileReader(stream, true);

				case "t5x ":
					return new T5xPastFileReader(stream, true);

				case "m5x ":
					return new M5xPastFileReader(stream, true);

				case "v7x ":
					return new V7xPastFileReader(stream, true);

				case "m7x ":
					return new M7xPastFileReader(stream, true);

				case "pct ":
					return new PctPastFileReader(stream, true);
				}
			}

			// A null or unrecognised id gives null here too.
			return null;
		}
	}
}
