/*
 * Plain data model for C types and variables recovered from DWARF debug information. Arrays, base
 * types, pointers, bit fields and structs all derive from an empty CType root, so any of them can
 * be the element, target or field type of another. CMember describes one struct field and CSymbol
 * one variable; both carry the declaring file and line, and a CType that is null when no type was
 * resolved. Every field is public and mutable, and the classes hold no logic beyond their
 * constructors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Quaneno.ElfFormat.CDebugType
{
    /// <summary>
    /// Empty marker base; code that uses these types tells the concrete kind apart with type tests
    /// such as "as".
    /// </summary>
    public abstract class CType
    {
    }

    [DebuggerDisplay("CArray [{Count}]")]
    public class CArray : CType
    {
        public int Count;
        /// <summary>
        /// Element type; null when no child entry produced a CType.
        /// </summary>
        public CType InnerType;

        public CArray(int count, CType type)
        {
            Count = count;
            InnerType = type;
        }
    }

    [DebuggerDisplay("CBaseType size={Size}")]
    public class CBaseType : CType
    {
        public CVariableEncoding Encoding;
        public int Size;

        public CBaseType(int size, CVariableEncoding encoding)
        {
            Size = size;
            Encoding = encoding;
        }

        public CBaseType()
        {
        }
    }

    [DebuggerDisplay("CPointer {AddressClass}")]
    public class CPointer : CType
    {
        public CPointerType AddressClass;
        public int Size;
        public CType TargetType;

        public CPointer(CPointerType addressType, int size, CType targetType)
        {
            AddressClass = addressType;
            Size = size;
            TargetType = targetType;
        }
    }

    [DebuggerDisplay("CBitField :{BitLength}")]
    public class CBitField : CType
    {
        public int BitLength;
        /// <summary>
        /// Starting bit taken from the bit_offset attribute, paired with BitLength from bit_size.
        /// </summary>
        public int BitStart;

        public CBitField(int bitStart, int bitlength)
        {
            BitStart = bitStart;
            BitLength = bitlength;
        }
    }

    [DebuggerDisplay("CMember {Name}")]
    public class CMember
    {
        public CType CType;
        public string FileName;
        public int LineNum;
        public string Name;
        /// <summary>
        /// Byte offset of the field within its struct, read from data_member_location.
        /// </summary>
        public int Offset;

        public CMember(string name, int offset, string fileName, int line, CType type)
        {
            Name = name;
            FileName = fileName;
            LineNum = line;
            CType = type;
            Offset = offset;
        }
    }

    [DebuggerDisplay("CStruct {Name}")]
    public class CStruct : CType
    {
        public readonly List<CMember> Fields;
        public string Name;

        public CStruct(string name, List<CMember> fields)
        {
            Name = name;
            Fields = fields;
        }
    }

    [DebuggerDisplay("CSymbol {Name}")]
    public class CSymbol
    {
        public CType CType;
        public string FileName;
        public bool External;
        public int LineNum;
        public string Name;
        /// <summary>
        /// Byte size, or 1 when none was given; each merged old-style array element adds one to it.
        /// </summary>
        public int Size;

        public CSymbol(string name, int size, bool external, string fileName, int line, CType type)
        {
            Name = name;
            Size = size;
            FileName = fileName;
            LineNum = line;
            CType = type;
            External = external;
        }

        /// <summary>
        /// Addresses of the variable; for an old-style array with one recorded address and size
        /// above 1, it is extended with one entry per element, 2 apart.
        /// </summary>
        public List<UInt32> AddressList { get; set; }
        public List<int> ValueAddedList { get; set; }
        public string RegisterName { get; set; }
        /// <summary>
        /// PC ranges in which the variable applies; an empty array for external symbols.
        /// </summary>
        public CDebugInfoPcRange[] LiveRanges { get; set; }
    }
}
