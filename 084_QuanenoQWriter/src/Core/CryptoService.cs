/*
 * Packs a byte stream into an AES-encrypted container and unpacks it again, using a checksum of
 * the plain data to detect a wrong or damaged payload. Encrypt generates a random 16-character key
 * from WORDS and encrypts the whole input. Ahead of the ciphertext it writes a header: ID,
 * version, three reserved ints, the key, the feature value, the data offset, and the plain and
 * cipher lengths. Decrypt reads that header back in the same order. Both report any failure as
 * false rather than throwing, and ReadOTPConifgFile wraps the OTP config reader the same way.
 */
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
		/// <summary>
		/// Each call to Next draws four fresh bytes into RANDOM_BUFFER from this generator.
		/// </summary>
		private static readonly RNGCryptoServiceProvider RNG_CRYPTO_SERVICE_PROVIDER = new RNGCryptoServiceProvider();

		private static readonly byte[] RANDOM_BUFFER = new byte[4];

		/// <summary>
		/// Holds 70 characters, all ASCII, so a 16-character password encodes to exactly 16 key
		/// bytes.
		/// </summary>
		private static readonly char[] WORDS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz!@#$%^&*".ToCharArray();

		private const string KEY = "PLACEHOLDER_IV16";

		private const uint VERSION = 0u;

		private static readonly byte[] ID = Encoding.UTF8.GetBytes("MIVIRIA");

		public static bool Encrypt(Stream inputStream, Stream outputStream)
		{
			try
			{
				// The output is truncated first, so bytes from earlier, longer content cannot
				// trail the new container.
				outputStream.SetLength(0L);
				using (MemoryStream memoryStream = new MemoryStream())
				{
					using (AesCryptoServiceProvider aesCryptoServiceProvider = new AesCryptoServiceProvider())
					{
						inputStream.Position = 0L;
						inputStream.CopyTo(memoryStream);
						byte[] array = memoryStream.ToArray();
						// The feature is taken from the plain bytes, and Decrypt recomputes it
						// after decryption to compare.
						uint feature = CalculationFeature(array);
						byte[] key = Encoding.UTF8.GetBytes(GeneratePassword(16));
						aesCryptoServiceProvider.Key = key;
						// The IV is a fixed constant shared with Decrypt; AES needs it to encode
						// to 16 bytes.
						aesCryptoServiceProvider.IV = Encoding.UTF8.GetBytes(KEY);
						using (MemoryStream encryptedStream = new MemoryStream())
						{
							using (CryptoStream stream = new CryptoStream(encryptedStream, aesCryptoServiceProvider.CreateEncryptor(aesCryptoServiceProvider.Key, aesCryptoServiceProvider.IV), CryptoStreamMode.Write))
							{
								inputStream.Position = 0L;
								// Disposing the writer closes the CryptoStream, which writes the
								// final padded block, so encryptedStream holds the full ciphertext
								// by the time ToArray is called below.
								using (BinaryWriter binaryWriter = new BinaryWriter(stream))
								{
									binaryWriter.Write(array, 0, array.Length);
								}
								outputStream.Write(ID, 0, ID.Length);
								outputStream.Write(BitConverter.GetBytes(0u), 0, 4);
								// The positions of the three reserved ints are kept so they can be
								// back-filled after the payload is written.
								long position = outputStream.Position;
								outputStream.Write(BitConverter.GetBytes(0), 0, 4);
								long position2 = outputStream.Position;
								outputStream.Write(BitConverter.GetBytes(0), 0, 4);
								long position3 = outputStream.Position;
								outputStream.Write(BitConverter.GetBytes(0), 0, 4);
								outputStream.Write(key, 0, key.Length);
								outputStream.Write(BitConverter.GetBytes(feature), 0, 4);
								// Twelve bytes are added for the offset, plain length and cipher
								// length fields still to come, so the offset points at the
								// ciphertext. For example, 7 ID + 4 version + 12 reserved + 16 key
								// + 4 feature = 43, plus 12 gives 55.
								byte[] offsetBytes = BitConverter.GetBytes((uint)outputStream.Position + 12u);
								outputStream.Write(offsetBytes, 0, offsetBytes.Length);
								byte[] lengthBytes = BitConverter.GetBytes((uint)array.Length);
								outputStream.Write(lengthBytes, 0, lengthBytes.Length);
								// ToArray still works after the MemoryStream has been closed
								// through the CryptoStream.
								array = encryptedStream.ToArray();
								lengthBytes = BitConverter.GetBytes((uint)array.Length);
								outputStream.Write(lengthBytes, 0, lengthBytes.Length);
								outputStream.Write(array, 0, array.Length);
								offsetBytes = BitConverter.GetBytes((int)outputStream.Position);
								int endPosition = (int)outputStream.Position;
								lengthBytes = BitConverter.GetBytes((int)outputStream.Position - endPosition);
								// Seeks back to the reserved slots; Decrypt reads and ignores
								// whatever is written there.
								outputStream.Position = position;
								outputStream.Write(offsetBytes, 0, offsetBytes.Length);
								outputStream.Position = position2;
								outputStream.Write(lengthBytes, 0, lengthBytes.Length);
								outputStream.Position = position3;
								outputStream.Write(lengthBytes, 0, lengthBytes.Length);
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

		/// <summary>
		/// An optional header is written as one CSV line of quoted fields before the decrypted
		/// bytes, e.g. {a, b} gives "a","b" followed by a line feed.
		/// </summary>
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
						// Rejects input whose leading bytes differ from ID, including input
						// shorter than ID.
						if (ID.Length != array.Length || ID.Where((byte t, int index) => array[index] != t).Any())
						{
							return false;
						}
						// The version and the three reserved ints are read only to move the reader
						// forward.
						binaryReader.ReadUInt32();
						binaryReader.ReadInt32();
						binaryReader.ReadInt32();
						binaryReader.ReadInt32();
						byte[] key = binaryReader.ReadBytes(16);
						aesCryptoServiceProvider.Key = key;
						aesCryptoServiceProvider.IV = Encoding.UTF8.GetBytes(KEY);
						uint feature = binaryReader.ReadUInt32();
						int dataOffset = binaryReader.ReadInt32();
						int plainLength = binaryReader.ReadInt32();
						int count = binaryReader.ReadInt32();
						// Seeks to the offset stored in the header rather than assuming the
						// ciphertext follows directly.
						binaryReader.BaseStream.Position = dataOffset;
						array = new byte[count];
						binaryReader.Read(array, 0, array.Length);
						using (MemoryStream stream = new MemoryStream(array))
						{
							using (CryptoStream cryptoStream = new CryptoStream(stream, aesCryptoServiceProvider.CreateDecryptor(aesCryptoServiceProvider.Key, aesCryptoServiceProvider.IV), CryptoStreamMode.Read))
							{
								using (BinaryReader decryptedReader = new BinaryReader(cryptoStream))
								{
									// Reading exactly the plain length stops before any padding.
									array = decryptedReader.ReadBytes(plainLength);
									// A mismatch returns before anything is written to the output.
									if (CalculationFeature(array) != feature)
									{
										return false;
									}
									if (header != null)
									{
										byte[] bytes = Encoding.UTF8.GetBytes(string.Join(",", header.Select(field => "\"" + field + "\"")));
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

		/// <summary>
		/// Returns a value from 0 to max by reducing the random int modulo max + 1 and negating a
		/// negative remainder. For example, max 69 with a random -75 gives -5, then 5.
		/// </summary>
		private static int Next(int max)
		{
			RNG_CRYPTO_SERVICE_PROVIDER.GetBytes(RANDOM_BUFFER);
			int value = BitConverter.ToInt32(RANDOM_BUFFER, 0);
			value %= max + 1;
			if (value < 0)
			{
				value = -value;
			}
			return value;
		}

		/// <summary>
		/// Sums the 16-byte MD5 hash as four little-endian uints; overflow wraps because the
		/// addition is unchecked by default.
		/// </summary>
		private static uint CalculationFeature(byte[] bytes)
		{
			uint sum = 0u;
			using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
			{
				using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(md5.ComputeHash(bytes))))
				{
					while (binaryReader.BaseStream.Position + 4 <= binaryReader.BaseStream.Length)
					{
						sum += binaryReader.ReadUInt32();
					}
				}
			}
			return sum;
		}

		/// <summary>
		/// Any read failure or exception becomes (false, null).
		/// </summary>
		public static KeyValuePair<bool, Quaneno.Configure.Core.OTPConifgFile> ReadOTPConifgFile(string filePath)
		{
			try
			{
				OTPConifgFileResult readResult = OTPConifgFileManager.Read(filePath);
				if (readResult.IsReadOk)
				{
					return new KeyValuePair<bool, Quaneno.Configure.Core.OTPConifgFile>(true, readResult.ConfigureFile);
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
