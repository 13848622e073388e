/*
 * Executable PROGBITS section whose contents live in a growable byte list, built by AddData and
 * ReplaceData or filled by LoadData when read, with encryption handling from EncryptSection. Only
 * AddData adds to Header.Size; the other writers leave it unchanged.
 */
using System.Collections.Generic;
using Quaneno.ElfFormat.Core;
using Quaneno.Util;

namespace Quaneno.ElfFormat.Sections;

/// <summary>
/// Text节
/// </summary>
public class TextSection : EncryptSection, IDataSection
{
    /// <summary>
    /// Uses the default text name with encryption on.
    /// </summary>
    public TextSection() : this(string.Empty)
    {
    }

    /// <summary>
    /// Load a text section by section header.
    /// </summary>
    internal TextSection(SectionHeader sec) : base(sec)
    {
    }

    public TextSection(string name, bool encrypt = true) : base(encrypt)
    {
        var head = Header;
        head.Type = ElfSectionType.SHT_PROGBITS;
        // OR keeps any flags the base constructor already set.
        head.Flags |= SectionFlag.ExecuteInstruction;

        if (string.IsNullOrEmpty(name))
            Name = SectionName.Text.GetDescription();
        else Name = name;
    }

    public int Align
    {
        get => Header.Addralign;
        set => Header.Addralign = value;
    }

    public int StartAddr
    {
        get => Header.Addr;
        set => Header.Addr = value;
    }

    public void AddData(byte[] data)
    {
        _data.AddRange(data);
        Header.Size += data.Length;
    }

    /// <summary>
    /// Replace data from start index.
    /// </summary>
    public void ReplaceData(int offset, byte[] data)
    {
        // Pads with zeros up to offset, then overwrites existing bytes and appends the rest: with
        // 2 bytes held, offset 4 and 3 new bytes give a length of 7.
        while (_data.Count < offset)
            _data.Add(0);

        for (var i = 0; i < data.Length; i++)
            if (i + offset < _data.Count)
                _data[i + offset] = data[i];
            else
                _data.Add(data[i]);
    }

    public override byte[] GetBytes()
    {
        return _data.ToArray();
    }

    internal override void LoadData(byte[] data)
    {
        // Cleared first so a repeated load replaces the contents instead of appending to them.
        _data.Clear();
        _data.AddRange(data);
    }

    private readonly List<byte> _data = new();
}
