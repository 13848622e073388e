/*
 * Helpers for bin-file code: pin name formatting, length-prefixed UTF-8 strings, and a test-code
 * resource. That resource holds a uint count of (address, length) test-code entries, then a uint
 * count of (key, length) padding entries, then a uint count of pin entries. Each pin entry is an
 * int pin count followed by one uint data address per padding entry. ReadTestCode parses this
 * layout for the two getters. AppendTestCode adds a pin entry taken from an input file and writes
 * the full layout to a new file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Properties;
using Quaneno.Configure.Core;
using Quaneno.Configure.Factory;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Utils
{
	static class BinFiles
	{
		internal static string PinNameConvert(this PinType pinType)
		{
			// Splits a name into its non-digit prefix and trailing digits, so "PA3" becomes
			// "PA.3". A name without both parts is returned unchanged.
			Regex regex = new Regex(@"^([^\d]+)(\d+)$");
			string name = pinType.GetDescription();
			Match match = regex.Match(name);
			if (match.Success)
				name = string.Format("{0}.{1}", match.Groups[1], match.Groups[2]);
			return name;
		}

		internal static Tuple<bool, Dictionary<uint, byte[]>> GetTestCode(string resourcesName, int pinCount)
		{
			var testCode = ReadTestCode(resourcesName);
			// Yields the padding-address-to-bytes map for one pin count. A missing resource or an
			// unknown pin count gives false and null.
			if (testCode.Item1 && testCode.Item3.ContainsKey(pinCount))
				return Tuple.Create(true, testCode.Item3[pinCount]);

			return Tuple.Create(false, (Dictionary<uint, byte[]>)null);
		}

		internal static Tuple<bool, byte[]> GetTestCodeData(string resourcesName, int index = 0)
		{
			var testCode = ReadTestCode(resourcesName);
			// Picks one test-code blob by its table order.
			if (testCode.Item1 && testCode.Item2.Count > index)
				return Tuple.Create(true, testCode.Item2[index]);

			return Tuple.Create(false, (byte[])null);
		}

		internal static bool AppendTestCode(string resourcesName, int pinCount, string inputFilePath, string outputFilePath)
		{
			var testCode = ReadTestCode(resourcesName);
			// Refuses a pin count that already exists, so the Add below cannot collide.
			if (!testCode.Item1 || testCode.Item3.ContainsKey(pinCount))
				return false;

			using (var reader = new BinaryReader(new MemoryStream(File.ReadAllBytes(inputFilePath))))
			{
				List<byte> paddingDatas = new List<byte>();
				int codeCount = 0;
				// Only the first existing entry is used as a template: its addresses and lengths
				// tell which regions to copy from the input file.
				foreach (var pinCountEntry in testCode.Item3)
				{
					var dic = new Dictionary<uint, byte[]>();
					codeCount = pinCountEntry.Value.Count;
					paddingDatas.AddRange(BitConverter.GetBytes(pinCountEntry.Value.Count));
					foreach (var pair in pinCountEntry.Value)
					{
						// Each region must lie wholly inside the input file. For example, key
						// 0x100 with 16 bytes needs a file of at least 0x110 bytes.
						if (pair.Key + pair.Value.Length > reader.BaseStream.Length)
							return false;

						reader.BaseStream.Position = pair.Key;
						var buffer = new byte[pair.Value.Length];
						reader.Read(buffer, 0, buffer.Length);
						dic.Add(pair.Key, buffer);
						paddingDatas.AddRange(BitConverter.GetBytes(pair.Key));
						paddingDatas.AddRange(BitConverter.GetBytes(buffer.Length));
					}
					testCode.Item3.Add(pinCount, dic);
					// Written after the Add, so the count includes the new entry. The break ends
					// enumeration before the changed dictionary is advanced again.
					paddingDatas.AddRange(BitConverter.GetBytes(testCode.Item3.Count));
					break;
				}

				using (var outStream = new MemoryStream())
				{
					using (var writer = new BinaryWriter(outStream))
					{
						// This is the header size, where blob data starts. It is 4 bytes for the
						// test count, 8 per test entry, the padding table, and per pin entry 4
						// bytes plus 4 per padding address.
						var current = 4 + testCode.Item2.Count * 2 * sizeof(uint) +
										 paddingDatas.Count +
										 testCode.Item3.Count * (1 + codeCount) * sizeof(uint);

						writer.Write(testCode.Item2.Count);
						foreach (var datas in testCode.Item2)
						{
							// Offsets are handed out in the same order the blobs are written
							// below: test codes first, then each pin entry's regions.
							writer.Write(current);
							writer.Write(datas.Length);
							current += datas.Length;
						}

						writer.Write(paddingDatas.ToArray());

						foreach (var sourceDatas in testCode.Item3)
						{
							writer.Write(sourceDatas.Key);
							foreach (var pair in sourceDatas.Value)
							{
								writer.Write(current);
								current += pair.Value.Length;
							}
						}

						foreach (var datas in testCode.Item2)
						{
							writer.Write(datas);
						}

						foreach (var sourceDatas in testCode.Item3)
						{
							foreach (var pair in sourceDatas.Value)
							{
								writer.Write(pair.Value);
							}
						}

						outStream.Close();
						// MemoryStream.ToArray still works after Close.
						File.WriteAllBytes(outputFilePath, outStream.ToArray());
					}
				}
			}

			return true;
		}

		private static Tuple<bool, List<byte[]>, Dictionary<int, Dictionary<uint, byte[]>>> ReadTestCode(string resourcesName)
		{
			// Gives null when the resource is absent or is not a byte array.
			var buffer = Properties.Resources.ResourceManager.GetObject(resourcesName) as byte[];
			if (buffer == null)
				return Tuple.Create(false, (List<byte[]>)null, (Dictionary<int, Dictionary<uint, byte[]>>)null);

			var testCodes = new List<byte[]>();
			var datas = new Dictionary<int, Dictionary<uint, byte[]>>();
			using (var reader = new BinaryReader(new MemoryStream(buffer)))
			{
				var count = reader.ReadUInt32();
				for (var i = 0; i < count; i++)
				{
					var addr = reader.ReadUInt32();
					var len = reader.ReadUInt32();

					var pos = reader.BaseStream.Position;
					// Seeks to the blob and then restores the position so the next table entry is
					// read in sequence.
					reader.BaseStream.Position = addr;
					var testCode = new byte[len];
					reader.Read(testCode, 0, testCode.Length);
					testCodes.Add(testCode);

					reader.BaseStream.Position = pos;
				}

				var paddingAddrs = new List<Tuple<uint, uint>>();
				count = reader.ReadUInt32();
				for (var i = 0; i < count; i++)
				{
					paddingAddrs.Add(Tuple.Create(reader.ReadUInt32(), reader.ReadUInt32()));
				}

				count = reader.ReadUInt32();
				for (var i = 0; i < count; i++)
				{
					var pinCount = reader.ReadInt32();
					var dic = new Dictionary<uint, byte[]>();
					// Each pin entry lists one address per padding entry, in table order. The
					// length comes from the padding table, and the padding key becomes the
					// dictionary key.
					foreach (var pair in paddingAddrs)
					{
						var addr = reader.ReadUInt32();
						var paddingLen = pair.Item2;
						var pos = reader.BaseStream.Position;
						reader.BaseStream.Position = addr;
						var paddingData = new byte[paddingLen];
						reader.Read(paddingData, 0, paddingData.Length);
						dic.Add(pair.Item1, paddingData);

						reader.BaseStream.Position = pos;
					}
					datas.Add(pinCount, dic);
				}
			}

			return Tuple.Create(true, testCodes, datas);
		}

		internal static int WriteString(RiffFileWriter writer, string text)
		{
			// The prefix is the UTF-8 byte count, not the character count; "é" is prefixed with 2.
			// The result is the sum of the two write results.
			return writer.WriteValue32(Encoding.UTF8.GetBytes(text).Length) +
					 writer.WriteText(text);
		}

		internal static string ReadString(BinaryReader reader)
		{
			// Mirrors WriteString by reading an Int32 byte count and decoding that many bytes as
			// UTF-8.
			return Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadInt32()));
		}
	}
}
