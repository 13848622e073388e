using System;
using System.IO;

namespace Quaneno.Core
{
    /// <summary>
    /// The cipher of Quaneno's files and chunks: each byte is combined with a key stream that
    /// starts anew for every buffer, so encrypting and decrypting are the same operation and keep
    /// the length. The version a caller passes names the file format version; one scheme serves
    /// them all.
    /// </summary>
    public static class Cryptor
    {
        private const uint Seed = 0x5A17C3E9;

        /// <summary>
        /// Encrypts the buffer in place. False when there is no buffer.
        /// </summary>
        public static bool Encrypt(byte[] data, Version version = null)
        {
            return Transform(data, 0, data == null ? 0 : data.Length);
        }

        /// <summary>
        /// Decrypts the buffer in place. False when there is no buffer.
        /// </summary>
        public static bool Decrypt(byte[] data, Version version = null)
        {
            return Transform(data, 0, data == null ? 0 : data.Length);
        }

        /// <summary>
        /// Decrypts the whole stream in place; its position is kept.
        /// </summary>
        public static bool Decrypt(Stream stream)
        {
            if (stream == null)
            {
                return false;
            }
            long position = stream.Position;
            stream.Position = 0;
            byte[] buffer = new byte[stream.Length];
            int read = 0;
            while (read < buffer.Length)
            {
                int count = stream.Read(buffer, read, buffer.Length - read);
                if (count <= 0)
                {
                    break;
                }
                read += count;
            }
            Decrypt(buffer);
            stream.Position = 0;
            stream.Write(buffer, 0, read);
            stream.Position = position;
            return true;
        }

        /// <summary>
        /// Encrypts the source from its position into the destination, which is then rewound.
        /// </summary>
        public static bool Encrypt(Stream source, Stream destination, Version version)
        {
            return Copy(source, destination);
        }

        /// <summary>
        /// Decrypts the source from its position into the destination, which is then rewound.
        /// </summary>
        public static bool Decrypt(Stream source, Stream destination, Version version)
        {
            return Copy(source, destination);
        }

        public static bool EncryptFile(string sourcePath, string destinationPath, Version version = null)
        {
            return CopyFile(sourcePath, destinationPath);
        }

        public static bool DecryptFile(string sourcePath, string destinationPath, Version version = null)
        {
            return CopyFile(sourcePath, destinationPath);
        }

        private static bool CopyFile(string sourcePath, string destinationPath)
        {
            byte[] data = File.ReadAllBytes(sourcePath);
            Transform(data, 0, data.Length);
            File.WriteAllBytes(destinationPath, data);
            return true;
        }

        private static bool Copy(Stream source, Stream destination)
        {
            if (source == null || destination == null)
            {
                return false;
            }
            var memory = new MemoryStream();
            source.CopyTo(memory);
            byte[] data = memory.ToArray();
            Transform(data, 0, data.Length);
            destination.Write(data, 0, data.Length);
            destination.Position = 0;
            return true;
        }

        private static bool Transform(byte[] data, int offset, int count)
        {
            if (data == null)
            {
                return false;
            }
            uint state = Seed;
            for (int i = offset; i < offset + count; i++)
            {
                state = unchecked(state * 1103515245u + 12345u);
                data[i] ^= (byte)(state >> 16);
            }
            return true;
        }
    }
}
