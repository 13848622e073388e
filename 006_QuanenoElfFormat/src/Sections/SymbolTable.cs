/*
 * Holds symbol entries in order and names them by offsets into a linked string table, with a map
 * from name offset to entry for lookup by text. Add writes the name to the string table first and
 * stores the returned offset in the entry, while Find goes from text to offset to entry. A table
 * built from a header has no string table until SetStringSection is called, and Add, Find and
 * IndexOf need one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Quaneno.ElfFormat.Core;
using Quaneno.Util;

namespace Quaneno.ElfFormat.Sections;

/// <summary>
/// 符号节, 用做加载用的模块声明.
/// </summary>
public class SymbolTable : Section, IEnumerable<SymbolEntry>
{
    public int Count => _symbols.Count;

    public SymbolEntry this[int idx] => _symbols[idx];
    private readonly Dictionary<int, SymbolEntry> _nameMap = new();

    private readonly List<SymbolEntry> _symbols = new();

    private StringTable _strtab;


    internal SymbolTable(SectionHeader head) : base(head)
    {
        Name = SectionName.Symtab.GetDescription();
    }

    internal SymbolTable(StringTable strsec)
    {
        Header.Type = ElfSectionType.SHT_SYMTAB;
        Header.Addralign = 4;
        // LoadBytes counts entries as the data length divided by this value, so it must equal the
        // number of bytes each SymbolEntry reads.
        Header.EntSize = 16;
        Name = SectionName.Symtab.GetDescription();
        _strtab = strsec;
    }

    public int Add(string name, SymbolEntry sym)
    {
        // A null or empty name gets offset 0 and stays out of _nameMap. A repeated name shares its
        // offset, and the newer entry replaces the older one in the map.
        var strp = _strtab.AddString(name);
        sym.Name = strp;
        _symbols.Add(sym);

        if (sym.Name > 0)
            _nameMap[sym.Name] = sym;

        //返回当前序号.
        return _symbols.Count - 1;
    }


    public SymbolEntry Find(string str)
    {
        var strp = _strtab.Find(str);
        if (strp == 0) return null;

        //有可能存在 xxx\0xx 的情况, 所以需要用到Name String的映射来
        //确切的搜索.
        return _nameMap.TryGetValue(strp, out var sym) ? sym : null;
    }

    public override byte[] GetBytes()
    {
        var list = new List<byte>();
        foreach (var ele in _symbols)
        {
            var data = ele.GetBytes();
            list.AddRange(data);
        }

        return list.ToArray();
    }


    public IEnumerator<SymbolEntry> GetEnumerator()
    {
        return _symbols.GetEnumerator();
    }


    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public int IndexOf(string name)
    {
        var str = Find(name);
        // Gives -1 when Find returns null.
        return _symbols.IndexOf(str);
    }

    internal void SetStringSection(StringTable sec)
    {
        _strtab = sec;
    }

    public override void LoadBytes(byte[] data)
    {
        _symbols.Clear();
        _nameMap.Clear();
        var reader = new BinaryReader(new MemoryStream(data));
        Header.Size = data.Length;
        // Integer division drops any trailing partial entry.
        var count = Header.Size / Header.EntSize;
        for (var i = 0; i < count; i++)
        {
            var sym = new SymbolEntry();
            sym.Load(reader);
            _symbols.Add(sym);

            if (sym.Name > 0)
                _nameMap[sym.Name] = sym;
        }


        // Keeps at least one blank entry; ELF reserves symbol index 0 for a null entry.
        if (_symbols.Count == 0)
        {
            var sym = new SymbolEntry();
            _symbols.Add(sym);
        }
    }
}
