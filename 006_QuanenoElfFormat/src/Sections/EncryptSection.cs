/*
 * Base class for sections whose stored bytes may be encrypted, with the choice kept as a header
 * flag. Writing passes GetBytes output through Cryptor.Encrypt, and loading passes input through
 * Cryptor.Decrypt before LoadData, so subclasses deal only with plain bytes.
 */
using System;
using Quaneno.Core;
using Quaneno.ElfFormat.Core;

using System.IO;

namespace Quaneno.ElfFormat.Sections
{
    public abstract class EncryptSection : Section
    {
        internal abstract void LoadData(byte[] data);

        internal EncryptSection(SectionHeader header) : base(header)
        {
            Encrypt = header.Flags.HasFlag(SectionFlag.Encrypted);
        }

        internal EncryptSection(bool encrypt)
        {
            Encrypt = encrypt;
            if (encrypt)
                Header.Flags |= SectionFlag.Encrypted;
        }

        public bool Encrypt { get; private set; }

        protected sealed override void WriteBytes(BinaryWriter writer)
        {
            var data = GetBytes();
            if (Encrypt)
                Cryptor.Encrypt(data);
            writer.Write(data);
        }

        public sealed override void LoadBytes(byte[] data)
        {
            if (Encrypt)
                Cryptor.Decrypt(data);
            LoadData(data);
        }
    }
}
