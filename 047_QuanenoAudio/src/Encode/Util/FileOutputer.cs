/*
 * Packages encoded audio bytes into chip-specific file objects, attaches the chip's scale tables
 * as raw bytes, and writes each file through the configure's output stream provider when one is
 * set. Most Export methods fetch their tables from VoiceEncodeManager.GetScale for one chip
 * series, turn each table into bytes with a ScaleToBytes overload, build the file object and
 * return it whether or not it was written. The output name is source.RelativeFilePath when that is
 * non-empty, otherwise only the file name of configure.FilePath, with the extension replaced by
 * the format's. ExportTBL writes its bytes unchanged to a sibling "_QM.tbl" path and returns
 * nothing.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Decode.NX1;
using Quaneno.Core;
using Quaneno.Properties;
using Quaneno.Tools;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.Audio.Encode.Util
{
	internal class FileOutputer
	{
		/// <summary>
		/// Builds a V5pwFile when the format has QIO data encoded by something other than Software,
		/// and a V5pxFile otherwise; each minVersion entry is added as a tool-version chunk.
		/// </summary>
		internal static V5pxFile ExportV5PX(EncodeAudioSource source, V5pxFileInfo format, byte[] data, byte[] qioData, AbstractIxbeZoEncodingConfigure configure, Dictionary<ToolId, ProductVersion> minVersion)
		{
			// This one flag picks both the object type and the written extension, so the two
			// always match.
			bool isV5pw = format.HasQio && format.QIOEncodeFormat != QIOEncodeFormatType.Software;
			// One Default table from a ushort grid with factor 1, giving two little-endian bytes
			// per entry.
			Dictionary<ScaleType, Scale> scales = new Dictionary<ScaleType, Scale>
			{
				{
					ScaleType.Default,
					new Scale(0, ScaleToBytes(VoiceEncodeManager.GetScale<ushort[,]>(ChipSeries.V5PX), 1))
				}
			};
			V5pxFile v5pxFile = ((!isV5pw) ? new V5pxFile(data.ToList(), scales, qioData.ToList(), format, null) : new V5pwFile(data.ToList(), scales, qioData.ToList(), format, null));
			// Each tool id becomes one chunk named by its enum description; an empty dictionary
			// adds no chunks.
			foreach (KeyValuePair<ToolId, ProductVersion> item in minVersion)
			{
				v5pxFile.ExternChunk.Add(new QuanenoRiffToolVersionLimitInfo
				{
					ToolName = item.Key.GetDescription(),
					Version = item.Value
				});
			}
			// Without a provider nothing is written, but the built object is still returned to the
			// caller.
			if (configure.OutputStreamProvider != null)
			{
				// Example: RelativeFilePath "sub/voice.wav" becomes "sub/voice" with the V5PW or
				// V5PX extension; when it is empty, the directory part of configure.FilePath is
				// dropped and only its name is used.
				string relativeFilePath = Path.ChangeExtension((!string.IsNullOrEmpty(source.RelativeFilePath)) ? source.RelativeFilePath : Path.GetFileName(configure.FilePath), (isV5pw ? FileType.V5PW : FileType.V5PX).GetFileTypeExtension());
				using Stream stream = configure.OutputStreamProvider.Open(relativeFilePath);
				AudioManager.Write(v5pxFile, stream);
			}
			return v5pxFile;
		}

		internal static VnxFile ExportVNX(EncodeAudioSource source, VnxFileInfo fileInfo, byte[] data, byte[] qioData, AbstractNX1EncodingConfigure configure, Dictionary<ToolId, ProductVersion> minVersion)
		{
			// The VNX file gets an empty scale dictionary and carries no tables, only the data,
			// QIO data and version chunks.
			VnxFile vnxFile = new VnxFile(data.ToList(), new Dictionary<ScaleType, Scale>(), qioData.ToList(), fileInfo, null);
			foreach (KeyValuePair<ToolId, ProductVersion> item in minVersion)
			{
				vnxFile.ExternChunk.Add(new QuanenoRiffToolVersionLimitInfo
				{
					ToolName = item.Key.GetDescription(),
					Version = item.Value
				});
			}
			if (configure.OutputStreamProvider != null)
			{
				string relativeFilePath = Path.ChangeExtension((!string.IsNullOrEmpty(source.RelativeFilePath)) ? source.RelativeFilePath : Path.GetFileName(configure.FilePath), FileType.VNX.GetFileTypeExtension());
				using Stream stream = configure.OutputStreamProvider.Open(relativeFilePath);
				AudioManager.Write(vnxFile, stream);
			}
			return vnxFile;
		}

		/// <summary>
		/// Takes an IRawAudioSource rather than an EncodeAudioSource, and has no QIO data and no
		/// version chunks.
		/// </summary>
		internal static V8lxFile ExportV8LX(IRawAudioSource source, V8lxFileInfo fileInfo, byte[] data, TELTENIXEncodingConfigure configure)
		{
			// Bit4 and Bit5 are both read from the same V8LX table dictionary; the byte overload
			// writes each entry as one byte, so the byte count equals the entry count.
			Dictionary<ScaleType, Scale> scales = new Dictionary<ScaleType, Scale>
			{
				{
					ScaleType.Bit4,
					new Scale(0, ScaleToBytes(VoiceEncodeManager.GetScale<Dictionary<ScaleType, byte[,]>>(ChipSeries.V8LX)[ScaleType.Bit4]))
				},
				{
					ScaleType.Bit5,
					new Scale(0, ScaleToBytes(VoiceEncodeManager.GetScale<Dictionary<ScaleType, byte[,]>>(ChipSeries.V8LX)[ScaleType.Bit5]))
				}
			};
			V8lxFile v8lxFile = new V8lxFile(data.ToList(), scales, fileInfo, null);
			if (configure.OutputStreamProvider != null)
			{
				string relativeFilePath = Path.ChangeExtension((!string.IsNullOrEmpty(source.RelativeFilePath)) ? source.RelativeFilePath : Path.GetFileName(configure.FilePath), FileType.V8LX.GetFileTypeExtension());
				using Stream stream = configure.OutputStreamProvider.Open(relativeFilePath);
				AudioManager.Write(v8lxFile, stream);
			}
			return v8lxFile;
		}

		internal static V6xFile ExportV6X(EncodeAudioSource source, V6xFileInfo fileInfo, byte[] data, NY6EncodingConfigure configure)
		{
			// V6X tables are flat short arrays and go through the IEnumerable<short> overload with
			// factor 1.
			Dictionary<ScaleType, Scale> scales = new Dictionary<ScaleType, Scale>
			{
				{
					ScaleType.Bit4,
					new Scale(0, ScaleToBytes(VoiceEncodeManager.GetScale<Dictionary<ScaleType, short[]>>(ChipSeries.V6X)[ScaleType.Bit4]))
				},
				{
					ScaleType.Bit5,
					new Scale(0, ScaleToBytes(VoiceEncodeManager.GetScale<Dictionary<ScaleType, short[]>>(ChipSeries.V6X)[ScaleType.Bit5]))
				}
			};
			V6xFile v6xFile = new V6xFile(data.ToList(), scales, fileInfo, null);
			if (configure.OutputStreamProvider != null)
			{
				string relativeFilePath = Path.ChangeExtension((!string.IsNullOrEmpty(source.RelativeFilePath)) ? source.RelativeFilePath : Path.GetFileName(configure.FilePath), FileType.V6X.GetFileTypeExtension());
				using Stream stream = configure.OutputStreamProvider.Open(relativeFilePath);
				AudioManager.Write(v6xFile, stream);
			}
			return v6xFile;
		}

		internal static V7xFile ExportV7X(EncodeAudioSource source, V7xFileInfo format, byte[] data, AbstractNY7EncodingConfigure configure)
		{
			// The single V7X int grid is written with factor 1, each entry stored as a 16-bit
			// value.
			Dictionary<ScaleType, Scale> scales = new Dictionary<ScaleType, Scale>
			{
				{
					ScaleType.Default,
					new Scale(0, ScaleToBytes(VoiceEncodeManager.GetScale<int[,]>(ChipSeries.V7X), 1))
				}
			};
			V7xFile v7xFile = new V7xFile(data.ToList(), scales, format, null);
			if (configure.OutputStreamProvider != null)
			{
				string relativeFilePath = Path.ChangeExtension((!string.IsNullOrEmpty(source.RelativeFilePath)) ? source.RelativeFilePath : Path.GetFileName(configure.FilePath), FileType.V7X.GetFileTypeExtension());
				using Stream stream = configure.OutputStreamProvider.Open(relativeFilePath);
				AudioManager.Write(v7xFile, stream);
			}
			return v7xFile;
		}

		internal static V5xFile ExportV5X(EncodeAudioSource source, V5xFileInfo format, byte[] data, byte[] qioData, AbstractNY5EncodingConfigure configure)
		{
			// Differential and Non_Differential tables from the V5X series, passed to Scale with 3
			// and 2 as their first arguments.
			Dictionary<ScaleType, Scale> scales = new Dictionary<ScaleType, Scale>
			{
				{
					ScaleType.Differential,
					new Scale(3, ScaleToBytes(VoiceEncodeManager.GetScale<Dictionary<ScaleType, int[,]>>(ChipSeries.V5X)[ScaleType.Differential]))
				},
				{
					ScaleType.Non_Differential,
					new Scale(2, ScaleToBytes(VoiceEncodeManager.GetScale<Dictionary<ScaleType, int[,]>>(ChipSeries.V5X)[ScaleType.Non_Differential]))
				}
			};
			V5xFile v5xFile = new V5xFile(data.ToList(), scales, qioData.ToList(), format, null);
			if (configure.OutputStreamProvider != null)
			{
				string relativeFilePath = Path.ChangeExtension((!string.IsNullOrEmpty(source.RelativeFilePath)) ? source.RelativeFilePath : Path.GetFileName(configure.FilePath), FileType.V5X.GetFileTypeExtension());
				using Stream stream = configure.OutputStreamProvider.Open(relativeFilePath);
				AudioManager.Write(v5xFile, stream);
			}
			return v5xFile;
		}

		internal static V4xFile ExportV4X(EncodeAudioSource source, V4xFileInfo format, byte[] data, byte[] qioData, NY4EncodingConfigure configure)
		{
			// Both V4X tables are doubled before writing: an entry of 100 is stored as 200, bytes
			// C8 00.
			Dictionary<ScaleType, Scale> scales = new Dictionary<ScaleType, Scale>
			{
				{
					ScaleType.Bit4,
					new Scale(0, ScaleToBytes(VoiceEncodeManager.GetScale<Dictionary<ScaleType, int[,]>>(ChipSeries.V4X)[ScaleType.Bit4], 2))
				},
				{
					ScaleType.Bit5,
					new Scale(1, ScaleToBytes(VoiceEncodeManager.GetScale<Dictionary<ScaleType, int[,]>>(ChipSeries.V4X)[ScaleType.Bit5], 2))
				}
			};
			V4xFile v4xFile = new V4xFile(data.ToList(), scales, qioData.ToList(), format, null);
			if (configure.OutputStreamProvider != null)
			{
				string relativeFilePath = Path.ChangeExtension((!string.IsNullOrEmpty(source.RelativeFilePath)) ? source.RelativeFilePath : Path.GetFileName(configure.FilePath), FileType.V4X.GetFileTypeExtension());
				using Stream stream = configure.OutputStreamProvider.Open(relativeFilePath);
				AudioManager.Write(v4xFile, stream);
			}
			return v4xFile;
		}

		internal static PctFile ExportPCT(EncodeAudioSource source, PctFileInfo format, byte[] data, AbstractNY5EncodingConfigure configure)
		{
			// PCT reuses the V5X tables and Scale arguments of ExportV5X but has no QIO data.
			Dictionary<ScaleType, Scale> scales = new Dictionary<ScaleType, Scale>
			{
				{
					ScaleType.Differential,
					new Scale(3, ScaleToBytes(VoiceEncodeManager.GetScale<Dictionary<ScaleType, int[,]>>(ChipSeries.V5X)[ScaleType.Differential]))
				},
				{
					ScaleType.Non_Differential,
					new Scale(2, ScaleToBytes(VoiceEncodeManager.GetScale<Dictionary<ScaleType, int[,]>>(ChipSeries.V5X)[ScaleType.Non_Differential]))
				}
			};
			PctFile pctFile = new PctFile(data.ToList(), scales, format, null);
			if (configure.OutputStreamProvider != null)
			{
				string relativeFilePath = Path.ChangeExtension((!string.IsNullOrEmpty(source.RelativeFilePath)) ? source.RelativeFilePath : Path.GetFileName(configure.FilePath), FileType.PCT.GetFileTypeExtension());
				using Stream stream = configure.OutputStreamProvider.Open(relativeFilePath);
				AudioManager.Write(pctFile, stream);
			}
			return pctFile;
		}

		/// <summary>
		/// AD5 builds the same two V5X tables as ExportPCT and differs only in file type and
		/// extension.
		/// </summary>
		internal static Ad5File ExportAD5(EncodeAudioSource source, Ad5FileInfo format, byte[] data, AbstractNY5EncodingConfigure configure)
		{
			Dictionary<ScaleType, Scale> scales = new Dictionary<ScaleType, Scale>
			{
				{
					ScaleType.Differential,
					new Scale(3, ScaleToBytes(VoiceEncodeManager.GetScale<Dictionary<ScaleType, int[,]>>(ChipSeries.V5X)[ScaleType.Differential]))
				},
				{
					ScaleType.Non_Differential,
					new Scale(2, ScaleToBytes(VoiceEncodeManager.GetScale<Dictionary<ScaleType, int[,]>>(ChipSeries.V5X)[ScaleType.Non_Differential]))
				}
			};
			Ad5File ad5File = new Ad5File(data.ToList(), scales, format, null);
			if (configure.OutputStreamProvider != null)
			{
				string relativeFilePath = Path.ChangeExtension((!string.IsNullOrEmpty(source.RelativeFilePath)) ? source.RelativeFilePath : Path.GetFileName(configure.FilePath), FileType.AD5.GetFileTypeExtension());
				using Stream stream = configure.OutputStreamProvider.Open(relativeFilePath);
				AudioManager.Write(ad5File, stream);
			}
			return ad5File;
		}

		/// <summary>
		/// Only writes when a provider is set. Example: "sub/voice.wav" becomes "sub/voice_QM.tbl".
		/// </summary>
		internal static void ExportTBL(EncodeAudioSource source, byte[] data, IEncodingConfigure configure)
		{
			if (configure.OutputStreamProvider != null)
			{
				string path = ((!string.IsNullOrEmpty(source.RelativeFilePath)) ? source.RelativeFilePath : Path.GetFileName(configure.FilePath));
				// For a bare name such as "voice.wav" this is an empty string, and Combine then
				// returns just the new file name.
				string directoryName = Path.GetDirectoryName(path);
				string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(path);
				path = Path.Combine(directoryName, fileNameWithoutExtension + "_QM.tbl");
				using Stream stream = configure.OutputStreamProvider.Open(path);
				// The bytes are written as given, with no header or file object around them.
				stream.Write(data, 0, data.Length);
			}
		}

		/// <summary>
		/// Writes each value times extension into a memory stream, then rewinds and reads the whole
		/// stream back into an exactly sized array. The product is computed as int and cast to
		/// short, so in the default unchecked context 20000 times 2 (40000) is stored as -25536.
		/// </summary>
		private static byte[] ScaleToBytes(IEnumerable<short> scale, int extension = 1)
		{
			using BinaryWriter binaryWriter = new BinaryWriter(new MemoryStream());
			foreach (short item in scale)
			{
				binaryWriter.Write((short)(item * extension));
			}
			byte[] bytes = new byte[binaryWriter.BaseStream.Length];
			// Writing leaves the position at the end; without rewinding, Read would copy nothing
			// and the array would stay all zeros.
			binaryWriter.BaseStream.Position = 0L;
			binaryWriter.BaseStream.Read(bytes, 0, bytes.Length);
			return bytes;
		}

		/// <summary>
		/// foreach over a two-dimensional array visits it row by row, so a 2×3 grid yields 12 bytes
		/// in row order.
		/// </summary>
		private static byte[] ScaleToBytes(ushort[,] scale, int extension = 1)
		{
			using BinaryWriter binaryWriter = new BinaryWriter(new MemoryStream());
			foreach (ushort entry in scale)
			{
				// The int product is narrowed back to ushort, keeping its low 16 bits.
				binaryWriter.Write((ushort)(entry * extension));
			}
			byte[] bytes = new byte[binaryWriter.BaseStream.Length];
			binaryWriter.BaseStream.Position = 0L;
			binaryWriter.BaseStream.Read(bytes, 0, bytes.Length);
			return bytes;
		}

		/// <summary>
		/// Int grid entries are narrowed to 16-bit shorts, so each entry takes two bytes, the same
		/// size as the ushort overload.
		/// </summary>
		private static byte[] ScaleToBytes(int[,] scale, int extension = 1)
		{
			using BinaryWriter binaryWriter = new BinaryWriter(new MemoryStream());
			foreach (int entry in scale)
			{
				binaryWriter.Write((short)(entry * extension));
			}
			byte[] bytes = new byte[binaryWriter.BaseStream.Length];
			binaryWriter.BaseStream.Position = 0L;
			binaryWriter.BaseStream.Read(bytes, 0, bytes.Length);
			return bytes;
		}

		/// <summary>
		/// Bytes are copied in row order with no scaling factor.
		/// </summary>
		private static byte[] ScaleToBytes(byte[,] scale)
		{
			using BinaryWriter binaryWriter = new BinaryWriter(new MemoryStream());
			foreach (byte entry in scale)
			{
				binaryWriter.Write(entry);
			}
			byte[] bytes = new byte[binaryWriter.BaseStream.Length];
			binaryWriter.BaseStream.Position = 0L;
			binaryWriter.BaseStream.Read(bytes, 0, bytes.Length);
			return bytes;
		}
	}
}
