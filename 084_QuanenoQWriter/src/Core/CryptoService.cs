using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using Quaneno.Configure;
using System.Linq;
using System.Collections.Generic;
using Quaneno.Configure.Core;

namespace Quaneno.QWriter.Core
{
	public static class CryptoService
	{
		private static readonly RNGCryptoServiceProvider RNG_CRYPTO_SERVICE_PROVIDER = new RNGCryptoServiceProvider();

		private static readonly byte[] RANDOM_BUFFER = new byte[4];

		private static readonly char[] WORDS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz!@#$%^&*".ToCharArray();

		private const string KEY = "PLACEHOLDER_IV16";

		private const uint VERSION = 0u;

		private static readonly byte[] ID = Encoding.UTF8.GetBytes("MIVIRIA");

		public static bool Encrypt(Stream inputStream, Stream outputStream)
		{
			try
			{
				outputStream.SetLength(0L);
				using (MemoryStream memoryStream = new MemoryStream())
				{
					using (AesCryptoServiceProvider aesCryptoServiceProvider = new AesCryptoServiceProvider())
					{
						inputStream.Position = 0L;
						inputStream.CopyTo(memoryStream);
						byte[] array = memoryStream.ToArray();
						uint num = CalculationFeature(array);
						byte[] bytes = Encoding.UTF8.GetBytes(GeneratePassword(16));
						aesCryptoServiceProvider.Key = bytes;
						aesCryptoServiceProvider.IV = Encoding.UTF8.GetBytes(KEY);
						using (MemoryStream memoryStream2 = new MemoryStream())
						{
							using (CryptoStream stream = new CryptoStream(memoryStream2, aesCryptoServiceProvider.CreateEncryptor(aesCryptoServiceProvider.Key, aesCryptoServiceProvider.IV), CryptoStreamMode.Write))
							{
								inputStream.Position = 0L;
								using (BinaryWriter binaryWriter = new BinaryWriter(stream))
								{
									binaryWriter.Write(array, 0, array.Length);
								}
								outputStream.Write(ID, 0, ID.Length);
								outputStream.Write(BitConverter.GetBytes(0u), 0, 4);
								long position = outputStream.Position;
								outputStream.Write(BitConverter.GetBytes(0), 0, 4);
								long position2 = outputStream.Position;
								outputStream.Write(BitConverter.GetBytes(0), 0, 4);
								long position3 = outputStream.Position;
								outputStream.Write(BitConverter.GetBytes(0), 0, 4);
								outputStream.Write(bytes, 0, bytes.Length);
								outputStream.Write(BitConverter.GetBytes(num), 0, 4);
								byte[] bytes2 = BitConverter.GetBytes((uint)outputStream.Position + 12u);
								outputStream.Write(bytes2, 0, bytes2.Length);
								byte[] bytes3 = BitConverter.GetBytes((uint)array.Length);
								outputStream.Write(bytes3, 0, bytes3.Length);
								array = memoryStream2.ToArray();
								bytes3 = BitConverter.GetBytes((uint)array.Length);
								outputStream.Write(bytes3, 0, bytes3.Length);
								outputStream.Write(array, 0, array.Length);
								bytes2 = BitConverter.GetBytes((int)outputStream.Position);
								int num2 = (int)outputStream.Position;
								bytes3 = BitConverter.GetBytes((int)outputStream.Position - num2);
								outputStream.Position = position;
								outputStream.Write(bytes2, 0, bytes2.Length);
								outputStream.Position = position2;
								outputStream.Write(bytes3, 0, bytes3.Length);
								outputStream.Position = position3;
								outputStream.Write(bytes3, 0, bytes3.Length);
							}
						}
					}
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static bool Decrypt(Stream inputStream, Stream outputStream, string[] header = null)
		{
			try
			{
				inputStream.Position = 0L;
				MemoryStream memoryStream = new MemoryStream();
				inputStream.CopyTo(memoryStream);
				using (BinaryReader binaryReader = new BinaryReader(memoryStream))
				{
					using (AesCryptoServiceProvider aesCryptoServiceProvider = new AesCryptoServiceProvider())
					{
						memoryStream.Position = 0L;
						byte[] array = binaryReader.ReadBytes(ID.Length);
						if (ID.Length != array.Length || ID.Where((byte t, int index) => array[index] != t).Any())
						{
							return false;
						}
						binaryReader.ReadUInt32();
						binaryReader.ReadInt32();
						binaryReader.ReadInt32();
						binaryReader.ReadInt32();
						byte[] key = binaryReader.ReadBytes(16);
						aesCryptoServiceProvider.Key = key;
						aesCryptoServiceProvider.IV = Encoding.UTF8.GetBytes(KEY);
						uint num = binaryReader.ReadUInt32();
						int num2 = binaryReader.ReadInt32();
						int num3 = binaryReader.ReadInt32();
						int count = binaryReader.ReadInt32();
						binaryReader.BaseStream.Position = num2;
						array = new byte[count];
						binaryReader.Read(array, 0, array.Length);
						using (MemoryStream stream = new MemoryStream(array))
						{
							using (CryptoStream stream2 = new CryptoStream(stream, aesCryptoServiceProvider.CreateDecryptor(aesCryptoServiceProvider.Key, aesCryptoServiceProvider.IV), CryptoStreamMode.Read))
							{
								using (BinaryReader binaryReader2 = new BinaryReader(stream2))
								{
									array = binaryReader2.ReadBytes(num3);
									if (CalculationFeature(array) != num)
									{
										return false;
									}
									if (header != null)
									{
										byte[] bytes = Encoding.UTF8.GetBytes(string.Join(",", header.Select(list => "\"" + list + "\"")));
										outputStream.Write(bytes, 0, bytes.Length);
										outputStream.Write(new byte[1] { 10 }, 0, 1);
									}
									outputStream.Write(array, 0, array.Length);
								}
							}
						}
					}
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private static string GeneratePassword(int length)
		{
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < length; i++)
			{
				stringBuilder.Append(WORDS[Next(WORDS.Length - 1)]);
			}
			return stringBuilder.ToString();
		}

		private static int Next(int max)
		{
			RNG_CRYPTO_SERVICE_PROVIDER.GetBytes(RANDOM_BUFFER);
			int num = BitConverter.ToInt32(RANDOM_BUFFER, 0);
			num %= max + 1;
			if (num < 0)
			{
				num = -num;
			}
			return num;
		}

		private static uint CalculationFeature(byte[] bytes)
		{
			uint num = 0u;
			using (MD5CryptoServiceProvider mD5CryptoServiceProvider = new MD5CryptoServiceProvider())
			{
				using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(mD5CryptoServiceProvider.ComputeHash(bytes))))
				{
					while (binaryReader.BaseStream.Position + 4 <= binaryReader.BaseStream.Length)
					{
						num += binaryReader.ReadUInt32();
					}
				}
			}
			return num;
		}

		public static KeyValuePair<bool, Quaneno.Configure.Core.OTPConifgFile> ReadOTPConifgFile(string filePath)
		{
			try
			{
				OTPConifgFileResult oTPConifgFileResult = OTPConifgFileManager.Read(filePath);
				if (oTPConifgFileResult.IsReadOk)
				{
					return new KeyValuePair<bool, Quaneno.Configure.Core.OTPConifgFile>(true, oTPConifgFileResult.ConfigureFile);
				}
				return new KeyValuePair<bool, Quaneno.Configure.Core.OTPConifgFile>(false, null);
			}
			catch
			{
				return new KeyValuePair<bool, Quaneno.Configure.Core.OTPConifgFile>(false, null);
			}
		}
	}
}
