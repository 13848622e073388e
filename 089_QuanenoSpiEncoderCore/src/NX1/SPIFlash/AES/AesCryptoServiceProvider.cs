using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Quaneno.SpiEncoder.Core.NX1.SPIFlash.AES
{
    /// <summary>
    /// Anti-copy encryption of an NX1 flash image: whole 16-byte blocks are encrypted in place with
    /// AES-128 in ECB mode. The key is the project's placeholder key, the same one the pairing code
    /// uses (see ProjectFactory.PasswordEncrypt).
    /// </summary>
    internal class AesCryptoServiceProvider : IDisposable
    {
        private const int BLOCK_SIZE = 0x10;

        private readonly System.Security.Cryptography.AesCryptoServiceProvider _aes = new System.Security.Cryptography.AesCryptoServiceProvider
        {
            Key = Encoding.UTF8.GetBytes("AES-KEY-PLACEHLD"),
            Mode = CipherMode.ECB,
            Padding = PaddingMode.None
        };

        /// <summary>
        /// Encrypts blockCount blocks starting at startAddress; blocks past the end of the stream
        /// are encrypted as 0xFF, the erased-flash value, and written out. The stream position is
        /// left at the end of the last block.
        /// </summary>
        internal void Encrypt(Stream stream, long startAddress, long blockCount)
        {
            using (var encryptor = _aes.CreateEncryptor())
            {
                var block = new byte[BLOCK_SIZE];
                var output = new byte[BLOCK_SIZE];
                for (long index = 0; index < blockCount; index++)
                {
                    var address = startAddress + index * BLOCK_SIZE;
                    stream.Position = address;
                    for (var i = 0; i < BLOCK_SIZE; i++)
                        block[i] = 0xFF;
                    var read = 0;
                    while (read < BLOCK_SIZE)
                    {
                        var count = stream.Read(block, read, BLOCK_SIZE - read);
                        if (count <= 0)
                            break;
                        read += count;
                    }
                    encryptor.TransformBlock(block, 0, BLOCK_SIZE, output, 0);
                    stream.Position = address;
                    stream.Write(output, 0, BLOCK_SIZE);
                }
            }
        }

        public void Dispose()
        {
            _aes.Dispose();
        }
    }
}
