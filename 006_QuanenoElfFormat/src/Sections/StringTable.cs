/*
 * Stores strings in ELF string-table layout, where each string is named by the byte offset of its
 * UTF-8 bytes and each ends with a zero byte. AddString and LoadBytes fill three matching views:
 * offset to string, string to offset, and the ordered list that GetBytes writes out. StringAt
 * answers exact offsets from the map and otherwise reads from the bytes last produced by GetBytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaneno.ElfFormat.Core;
using Quaneno.Util;

namespace Quaneno.ElfFormat.Sections;

/// <summary>
/// 字符串节
/// </summary>
public class StringTable : Section
{
    public string this[int idx] => StringAt(idx);

    private readonly Dictionary<int, string> _intstrmap = new();
    private readonly List<string> _strList = new();
    private readonly Dictionary<string, int> _strintrmap = new();
    private byte[] _data;
    private int _idx;

    /// <summary>
    /// Initilize a string section to store some parts of file in tables.
    /// </summary>
    internal StringTable()
    {
        Header.Type = ElfSectionType.SHT_STRTAB;
        Header.Addralign = 1;
        // Offset 0 holds the empty string's terminator, so the first added string starts at 1.
        ++_idx;
        Name = SectionName.Strtab.GetDescription();

        _strintrmap.Add(string.Empty, 0);
        _strList.Add(string.Empty);
    }

    internal StringTable(SectionHeader head) : base(head)
    {
        // The empty string is mapped to 0 here, which is why LoadBytes skips it.
        _strintrmap.Add(string.Empty, 0);
    }

    /// <summary>
    /// Add a string to section.
    /// </summary>
    /// <param name="str">string data</param>
    /// <returns>Adding string position.</returns>
    internal int AddString(string str)
    {
        // Null and the empty string both give 0, and a repeated string returns its first offset.
        // For example, in a new table AddString("abc") returns 1 and moves _idx to 5.
        if (str == null) return 0;
        if (_strintrmap.ContainsKey(str))
            return _strintrmap[str];

        var t = _idx; //记录下原先的idx 返回给使用者.
        _strintrmap.Add(str, _idx); //记录字符位置
        _intstrmap.Add(_idx, str);
        _strList.Add(str);

        _idx += Encoding.UTF8.GetByteCount(str); //递增索引
        _idx++; //添加null终止符
        return t;
    }

    internal int Find(string str)
    {
        if (str == null) return 0;
        if (_strintrmap.ContainsKey(str))
            return _strintrmap[str];

        return 0;
    }

    internal string StringAt(int idx)
    {
        if (_intstrmap.TryGetValue(idx, out var v))
            return v;

        return GetInnerString(idx);
    }

    private string GetInnerString(int idx)
    {
        if (_data == null) return string.Empty;
        if (idx >= _data.Length) return string.Empty;
        // Reads from idx up to the next zero byte: in "\0hello\0", offset 3 gives "llo".
        var endIdx = Array.IndexOf(_data, (byte)0, idx);
        return Encoding.UTF8.GetString(_data, idx, endIdx - idx);
    }

    public override byte[] GetBytes()
    {
        var list = new List<byte>();
        foreach (var tstr in _strList)
        {
            var data = Encoding.UTF8.GetBytes(tstr);
            list.AddRange(data);
            list.Add(0);
        }

        // Cached so StringAt can serve offsets that point inside a string.
        _data = list.ToArray();
        return _data;
    }

    public override void LoadBytes(byte[] data)
    {
        var idx = 0;
        //加载数据
        for (var i = 0; i < data.Length; i++)
        {
            // Each zero byte closes one string that starts at idx: "\0ab\0" gives "" at 0 and "ab"
            // at 1.
            if (data[i] != 0) continue;
            var tstr = Encoding.UTF8.GetString(data, idx, i - idx);
            _intstrmap.Add(idx, tstr);
            if (tstr != "") //忽略""这样的索引.
                _strintrmap.Add(tstr, idx);

            _strList.Add(tstr);
            idx = i + 1;
        }

        // The next AddString continues right after the last terminator, and any unterminated tail
        // is dropped.
        _idx = idx;
    }
}
