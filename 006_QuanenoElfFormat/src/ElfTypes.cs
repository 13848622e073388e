using System;
using System.ComponentModel;
using System.IO;

namespace Quaneno.ElfFormat
{
    /// <summary>
    /// Binary form of one ELF header, section header or table entry.
    /// </summary>
    public interface IElfFormatData
    {
        void Initialization();

        void Serialize(BinaryWriter writer);

        void Load(BinaryReader reader);
    }

    /// <summary>
    /// One section of an ELF file, as seen by the section list and by the debug sections that refer
    /// to it.
    /// </summary>
    public interface ISection
    {
        Core.SectionHeader Header { get; }

        string Name { get; }

        int SectIndex { get; set; }

        long Size { get; }

        int SymIdx { get; set; }

        int SymEndIdx { get; set; }

        void SerializeHeader(BinaryWriter writer);

        byte[] GetBytes();

        void LoadBytes(byte[] data);
    }

    /// <summary>
    /// A section that holds program bytes or reserved memory (.text, .data, .bss).
    /// </summary>
    public interface IDataSection : ISection
    {
        /// <summary>
        /// Appends bytes at the end of the section.
        /// </summary>
        void AddData(byte[] data);
    }

    /// <summary>
    /// Resolves the symbol indexes found in relocation expressions.
    /// </summary>
    public interface IExprSymbolFinder
    {
        int GetSymbolValue(int symIndex);

        string GetSymbolName(int symIndex);
    }

    /// <summary>
    /// A relocation expression as stored in the expression table: a tree of operators over numbers
    /// and symbol indexes, evaluated at link time.
    /// </summary>
    public interface IExpr
    {
        ExprType Type { get; }

        int Evaluate(IExprSymbolFinder finder);

        string GetText(IExprSymbolFinder finder);

        /// <summary>
        /// Size of the whole tree in the expression table.
        /// </summary>
        int GetByteSize();

        byte[] ToBytes();
    }

    /// <summary>
    /// First byte of every expression in the expression table.
    /// </summary>
    public enum ExprType : byte
    {
        Number = 1,
        Float = 2,
        Symnol = 3,
        Add = 4,
        Substract = 5,
        Multiply = 6,
        Divide = 7,
        Modulo = 8,
        LeftShift = 9,
        RightShift = 10,
        BitAnd = 11,
        BitOr = 12,
        BitXor = 13,
        BitNot = 14,
        Negative = 15,
        BoolAnd = 16,
        BoolOr = 17,
        BoolXor = 18,
        BoolNot = 19,
        BoolEqual = 20,
        BoolLess = 21,
        BoolGreater = 22,
        Abs = 23,
        Ceil = 24,
        Floor = 25,
        Round = 26,
    }

    /// <summary>
    /// Reserved section indexes of a symbol, as this suite writes them (see SectionName.Undef and
    /// SectionName.Abs); the description is the text readelf shows for them.
    /// </summary>
    public enum SpecialSectionIndexes
    {
        [Description("UND")]
        Null = 0,
        [Description("UND")]
        Undef = 0xFFF2,
        [Description("ABS")]
        Abs = 0xFFF1,
    }

    /// <summary>
    /// Names of the sections this suite writes and reads; the description is the name in the file.
    /// Undef and Abs double as the special section indexes of a symbol. Members that share a value
    /// are two names of one section.
    /// </summary>
    public enum SectionName
    {
        [Description("")]
        Undef = 0xFFF2,
        [Description("*ABS*")]
        Abs = 0xFFF1,
        [Description("")]
        Unknow = 0,
        [Description(".text")]
        Text = 1,
        [Description(".data")]
        Data = 2,
        [Description(".bss")]
        Bss = 3,
        [Description(".symtab")]
        Symtab = 4,
        [Description(".strtab")]
        Strtab = 5,
        [Description(".shstrtab")]
        Shstrtab = 6,
        [Description(".rel")]
        Relocation = 7,
        [Description(".rela")]
        RelcationAppend = 8,
        [Description(".nyrel")]
        NyRelocation = 9,
        [Description(".expr")]
        ExprTable = 10,
        [Description(".note")]
        Note = 11,
        [Description(".note")]
        NOTE = Note,
        [Description(".debug_abbrev")]
        DebugAbbrev = 12,
        [Description(".debug_aranges")]
        DebugAranges = 13,
        [Description(".debug_info")]
        DebugInfo = 14,
        [Description(".debug_line")]
        DebugLine = 15,
        [Description(".debug_line")]
        DotDebugLine = DebugLine,
        [Description(".debug_ranges")]
        DebugRanges = 16,
        [Description("scale_diff")]
        ScaleTableD = 17,
        [Description("scale_diff")]
        ScaleD = ScaleTableD,
        [Description("scale_diff")]
        P5Scale = ScaleTableD,
        [Description("scale_non_diff")]
        ScaleTableND = 18,
        [Description("scale_non_diff")]
        ScaleND = ScaleTableND,
        [Description("scale_non_diff")]
        N5Scale = ScaleTableND,
        [Description("scale_bit4")]
        ScaleTable4Bit = 19,
        [Description("scale_bit4")]
        Bit4ScaleTable = ScaleTable4Bit,
        [Description("scale_bit4")]
        B4Table = ScaleTable4Bit,
        [Description("scale_bit5")]
        ScaleTable5Bit = 20,
        [Description("scale_bit5")]
        Bit5ScaleTable = ScaleTable5Bit,
        [Description("scale_bit5")]
        B5Table = ScaleTable5Bit,
        [Description("scale_table_l")]
        ScaleTableL = 21,
        [Description("scale_table_l")]
        AUDIO_SCALE_L_DATA = ScaleTableL,
        [Description("scale_table_h")]
        ScaleTableH = 22,
        [Description("scale_table_h")]
        AUDIO_SCALE_H_DATA = ScaleTableH,
        [Description("mods_low_a1")]
        ModS_LowForA1 = 23,
        [Description("mods_high_a1")]
        ModS_HighForA1 = 24,
        [Description("mods_low_a2")]
        ModS_LowForA2 = 25,
        [Description("mods_high_a2")]
        ModS_HighForA2 = 26,
        [Description("current_tone_scale")]
        CurrentToneScale = 27,
        [Description("noise_scale")]
        NoiseScale = 28,
        [Description("cb_section")]
        ConfigBlock = 29,
        [Description("abs_code")]
        AbsCodeSection = 30,
        [Description("pram")]
        PRAM = 31,
    }

    public enum ElfSectionType : uint
    {
        SHT_NULL = 0,
        SHT_PROGBITS = 1,
        SHT_SYMTAB = 2,
        SHT_STRTAB = 3,
        SHT_RELA = 4,
        Rela = SHT_RELA,
        SHT_NOTE = 7,
        NOTE = SHT_NOTE,
        SHT_NOBITS = 8,
        SHT_REL = 9,
        Rel = SHT_REL,
        /// <summary>
        /// Relocations whose value is an entry of the expression table.
        /// </summary>
        SHT_NYREL = 0x80000001,
        NyRel = SHT_NYREL,
        SHT_ExprTable = 0x80000002,
        ExprTable = SHT_ExprTable,
        NyRelExpr = SHT_ExprTable,
        SHT_QUANENO_SCALE = 0x80000003,
    }

    [Flags]
    public enum SectionFlag : uint
    {
        [Description("W")]
        Write = 0x1,
        [Description("A")]
        Alloc = 0x2,
        [Description("X")]
        ExecuteInstruction = 0x4,
        SHF_EXECINSTR = ExecuteInstruction,
        /// <summary>
        /// The section bytes are stored encrypted.
        /// </summary>
        [Description("E")]
        Encrypted = 0x10000000,
    }

    public enum SymbolBind : byte
    {
        [Description("LOCAL")]
        STB_LOCAL = 0,
        LOCAL = STB_LOCAL,
        Local = STB_LOCAL,
        [Description("GLOBAL")]
        STB_GLOBAL = 1,
        GLOBAL = STB_GLOBAL,
        Global = STB_GLOBAL,
        [Description("WEAK")]
        STB_WEAK = 2,
        WEAK = STB_WEAK,
        Weak = STB_WEAK,
    }

    public enum ElfSymbolType : byte
    {
        [Description("NOTYPE")]
        STT_NOTYPE = 0,
        NOTYPE = STT_NOTYPE,
        NoType = STT_NOTYPE,
        Unspecified = STT_NOTYPE,
        UNSPEC_SYMBOL = STT_NOTYPE,
        [Description("OBJECT")]
        STT_OBJECT = 1,
        [Description("FUNC")]
        STT_FUNC = 2,
        [Description("SECTION")]
        STT_SECTION = 3,
        [Description("FILE")]
        STT_FILE = 4,
        /// <summary>
        /// A label that a banksel refers to.
        /// </summary>
        [Description("BANK")]
        STT_Bank = 13,
    }

    public enum P_Type
    {
        PT_NULL = 0,
        PT_LOAD = 1,
        PT_DYNAMIC = 2,
        PT_INTERP = 3,
        PT_NOTE = 4,
        PT_SHLIB = 5,
        PT_PHDR = 6,
    }

    public enum E_Type : ushort
    {
        ET_NONE = 0,
        ET_REL = 1,
        ET_EXEC = 2,
        ET_DYN = 3,
        ET_CORE = 4,
    }

    public enum E_Machine : ushort
    {
        EM_NONE = 0,
        EM_386 = 3,
    }

    public enum E_Version : uint
    {
        EV_NONE = 0,
        EV_CURRENT = 1,
    }

    public enum ET_Class : byte
    {
        ELFCLASSNONE = 0,
        ELFCLASS32 = 1,
        ELFCLASS64 = 2,
    }

    public enum EI_Data : byte
    {
        ELFDATANONE = 0,
        ELFDATA2LSB = 1,
        ELFDATA2MSB = 2,
    }

    public enum EI_Version : byte
    {
        EV_NONE = 0,
        EV_CURRENT = 1,
    }

    /// <summary>
    /// e_flags of the header: the ROM word width of the code and whether the config block is left
    /// out.
    /// </summary>
    [Flags]
    public enum EI_Flag
    {
        None = 0,
        Byte = 0x1,
        RomWidth_8 = Byte,
        ROM_ONE_BYTE = Byte,
        Word = 0x2,
        RomWidth_16 = Word,
        ROM_TWO_BYTE = Word,
        CcBlk = 0x4,
        NOCFGBLK = CcBlk,
    }

    public enum I386RelocationType : byte
    {
        R_386_NONE = 0,
        R_386_32 = 1,
        /// <summary>
        /// Subtracts the symbol value from the 32-bit field (the length of a range).
        /// </summary>
        R_386_32_SUB = 0x80,
    }

    /// <summary>
    /// Relocation types of the .nyrel sections; the description is the name readelf shows.
    /// </summary>
    public enum NyRelocationType : byte
    {
        [Description("R_NY8_NORMAL")]
        R_NY8_NORMAL = 0,
        [Description("R_1bit_S9")]
        R_1bit_S9 = 1,
        [Description("R_1bit_P9")]
        R_1bit_P9 = 2,
        [Description("R_1bit_E3")]
        R_1bit_E3 = 3,
        [Description("R_1bit_I4")]
        R_1bit_I4 = 4,
        [Description("R_1bit_G4")]
        R_1bit_G4 = 5,
        [Description("R_6bit_S9")]
        R_6bit_S9 = 6,
        [Description("R_6bit_P9")]
        R_6bit_P9 = 7,
        [Description("R_6bit_X5")]
        R_6bit_X5 = 8,
        [Description("R_6bit_I4")]
        R_6bit_I4 = 9,
        [Description("R_6bit_G3")]
        R_6bit_G3 = 10,
        [Description("R_7bit_S9")]
        R_7bit_S9 = 11,
        [Description("R_7bit_P9")]
        R_7bit_P9 = 12,
        [Description("R_7bit_D4")]
        R_7bit_D4 = 13,
        [Description("R_7bit_G4")]
        R_7bit_G4 = 14,
        [Description("R_NY8LRL_8")]
        R_NY8LRL_8 = 20,
        [Description("R_NY8LIL_8")]
        R_NY8LIL_8 = 21,
        [Description("R_NY8LIH_8")]
        R_NY8LIH_8 = 22,
        [Description("R_NY8LIX_8")]
        R_NY8LIX_8 = 23,
        [Description("R_NY8LIL_10")]
        R_NY8LIL_10 = 24,
        [Description("R_NY8LIH_10")]
        R_NY8LIH_10 = 25,
        [Description("R_NY8LIX_10")]
        R_NY8LIX_10 = 26,
        [Description("R_NY8LIL_12")]
        R_NY8LIL_12 = 27,
        [Description("R_NY8LIH_12")]
        R_NY8LIH_12 = 28,
        [Description("R_NY8LIX_12")]
        R_NY8LIX_12 = 29,
        [Description("R_NY8LIL_14")]
        R_NY8LIL_14 = 30,
        [Description("R_NY8LIH_14")]
        R_NY8LIH_14 = 31,
        [Description("R_NY8LIX_14")]
        R_NY8LIX_14 = 32,
        [Description("R_NY8_1WORD_BK0")]
        R_NY8_1WORD_BK0 = 40,
        [Description("R_NY8_1WORD_BK1")]
        R_NY8_1WORD_BK1 = 41,
        [Description("R_NY8_2WORD_BK")]
        R_NY8_2WORD_BK = 42,
        [Description("R_NY8_EXPEND_FGOTO")]
        R_NY8_EXPEND_FGOTO = 43,
        [Description("R_NY_BRANCH_30_0")]
        R_NY_BRANCH_30_0 = 50,
        [Description("R_NY_BRANCH_30_6")]
        R_NY_BRANCH_30_6 = 51,
        [Description("R_NY_BRANCH_30_16")]
        R_NY_BRANCH_30_16 = 52,
        [Description("R_NY_BRANCH_30_26")]
        R_NY_BRANCH_30_26 = 53,
        [Description("R_NY_CALL_27_0")]
        R_NY_CALL_27_0 = 54,
        [Description("R_NY_CALL_27_19")]
        R_NY_CALL_27_19 = 55,
        [Description("R_NY_CALL_27_39")]
        R_NY_CALL_27_39 = 56,
        [Description("R_NY_CALL_29_0")]
        R_NY_CALL_29_0 = 57,
        [Description("R_NY_CALL_29_19")]
        R_NY_CALL_29_19 = 58,
        [Description("R_NY_CALL_29_39")]
        R_NY_CALL_29_39 = 59,
        [Description("R_NY_CALL_34_0")]
        R_NY_CALL_34_0 = 60,
        [Description("R_NY_CALL_34_19")]
        R_NY_CALL_34_19 = 61,
        [Description("R_NY_CALL_34_39")]
        R_NY_CALL_34_39 = 62,
    }

    /// <summary>
    /// DW_AT_encoding of a C base type; Unknown when the attribute is absent.
    /// </summary>
    public enum CVariableEncoding
    {
        None = -1,
        Unknown = 0,
        Float = 4,
        Signed = 5,
        Unsigned = 7,
    }

    /// <summary>
    /// DW_AT_address_class of a C pointer: which memory it points into.
    /// </summary>
    public enum CPointerType
    {
        Rom = 1,
        Ram = 2,
        Gptr = 3,
    }
}
