/*
 * Reads and writes the chip profile file. Every byte from offset 272, where iVersion starts, up to
 * the end of the instructions is stored inverted. iCheckSum at 268 holds the sum of that range,
 * read as 32-bit ints before inversion. Serialize writes the header three times so that first the
 * pointers and then the checksum can be filled in after the data they describe.
 */
using System;
using System.Linq;
using System.IO;

namespace Quaneno.Assembly.BcbSupport
{
	public class IcFileSerializer
	{
		public static IcFile Deserialize(byte[] data)
		{
			var result = new IcFile();

			// 解码
			var help_ptr = BitConverter.ToInt32(data, 332);
			// The stored pointer is inverted too, and the bitwise NOT of the read int restores it.
			// The caller's array is decoded in place.
			help_ptr = ~help_ptr;
			for (int i = 272; i < help_ptr; ++i)
			{
				data[i] = unchecked((byte)~data[i]);
			}
			using (var stream = new MemoryStream(data))
			using (var r = new BinaryReader(stream))
			{
				result.Header.Deserialize(r);
				stream.Seek(272, SeekOrigin.Begin);

				var check = 0;
				while (stream.Position < result.Header.iHelpTxtPtr)
				{
					check += r.ReadInt32();
				}
			}
			result.SfrMask = new int[result.Header.iMaxSfrMask + 1];
			for (int i = 0; i < result.SfrMask.Length; ++i)
			{
				result.SfrMask[i] = BitConverter.ToInt32(data, result.Header.iSfrPtr + i * 4);
			}

			result.ISA = new Instruction[result.Header.iInstCount];
			for (var i = 0; i < result.ISA.Length; ++i)
			{
				result.ISA[i] = new Instruction();
			}
			using (var r = new BinaryReader(new MemoryStream(data, result.Header.iInstPtr, result.Header.iInstCount * Instruction.Size)))
			{
				for (int i = 0; i < result.ISA.Length; ++i)
				{
					result.ISA[i].Deserialize(r);
				}
			}
			result.SfrAccessRight = new char[(result.Header.iMaxSfr + 1) * result.Header.iBit];
			for (int i = 0; i < result.SfrAccessRight.Length; i++)
			{
				result.SfrAccessRight[i] = (char)data[result.Header.iSfrArPtr + i];
			}
			return result;
		}
		public static void Serialize(IcFile ic, Stream out_stream)
		{
			ic.Header.iInverseVersion = ~ic.Header.iVersion;
			byte[] data;
			int length;
			using (var stream = new MemoryStream())
			{
				using (var w = new BinaryWriter(stream))
				{
					using(var r = new BinaryReader(stream))
					{

						int v = 0;
						ic.Header.Serialize(w);
						// The first header pass only reserves 380 bytes, so the sections start at
						// that offset.
						ic.Header.iSfrPtr = (int)stream.Position;
						for (int i = 0; i < ic.SfrMask.Length; i++)
						{
							w.Write(ic.SfrMask[i]);
						}
						ic.Header.iSfrArPtr = (int)stream.Position;
						for (var i = 0; i < ic.SfrAccessRight.Length; ++i)
						{
							w.Write(ic.SfrAccessRight[i]);
						}
						ic.Header.iLcdPtr = (int)stream.Position;
						ic.Header.iInstPtr = (int)stream.Position;
						for (int i = 0; i < ic.ISA.Length; i++)
						{
							ic.ISA[i].Serialize(w);
						}
						ic.Header.iHelpTxtPtr = (int)stream.Position;

						// The pointers lie inside the summed range, so the header is rewritten
						// with them before summing. The checksum field itself lies outside that
						// range.
						stream.Seek(0, SeekOrigin.Begin);
						ic.Header.Serialize(w);

						v = 0;
						stream.Seek(272,SeekOrigin.Begin);

						while (stream.Position < ic.Header.iHelpTxtPtr)
						{
							v += r.ReadInt32();
						}
						ic.Header.iCheckSum = v;

						stream.Seek(0, SeekOrigin.Begin);
						ic.Header.Serialize(w);
						data = stream.ToArray();
					}
				}
				length = data.Length;
				// Inverts every byte from 272 to the end, which equals iHelpTxtPtr because nothing
				// follows the instructions.
				for (int i = 272; i < length; ++i)
				{
					data[i] = (byte)(data[i] ^ 0xFF);
				}
			}
			out_stream.Write(data, 0, data.Length);
		}
	}
}
