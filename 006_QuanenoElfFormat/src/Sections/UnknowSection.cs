/*
 * Holds the raw bytes of sections that have no dedicated class, decrypting them on load when the
 * header is flagged Encrypted.
 */
using System;
using Quaneno.Core;
using Quaneno.ElfFormat.Core;

namespace Quaneno.ElfFormat.Sections;

/// <summary>
/// 将DynamicLibrary, 对于非常规类型的节进行支持.
/// </summary>
internal class UnknowSection : Section
{
    public UnknowSection(SectionHeader sectionHeader) : base(sectionHeader)
    {
    }

    public UnknowSection()
    {
    }

    public override byte[] GetBytes()
    {
        // Returns a copy, so callers cannot change the stored bytes.
        if (_data != null)
            return (byte[])_data.Clone();

        return new byte[0];
    }

    public override void LoadBytes(byte[] data)
    {
        // Keeps the caller's array itself, not a copy, and passes that same array to Decrypt.
        _data = data;
        if (Header.Flags.HasFlag(SectionFlag.Encrypted))
            Cryptor.Decrypt(_data);
    }

    private byte[] _data;
}
