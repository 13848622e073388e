using System.Collections.Generic;
using System.IO;
using Quaneno.Core;

namespace Quaneno.ElfFormat.DwarfFormat
{
    /// <summary>
    /// DW_TAG codes of the debug information entries. The short names are the ones the reader
    /// uses, the DW_TAG_ names the ones the writer uses: both stand for one code.
    /// </summary>
    public enum DwarfTag
    {
        empty = 0,
        array_type = 0x01,
        DW_TAG_array_type = array_type,
        member = 0x0d,
        DW_TAG_member = member,
        pointer_type = 0x0f,
        compile_unit = 0x11,
        DW_TAG_compile_unit = compile_unit,
        structure_type = 0x13,
        DW_TAG_structure_type = structure_type,
        base_type = 0x24,
        DW_TAG_base_type = base_type,
        subprogram = 0x2e,
        DW_TAG_subprogram = subprogram,
        variable = 0x34,
        DW_TAG_variable = variable,
        /// <summary>
        /// Vendor tag that carries the attribute text of a subprogram.
        /// </summary>
        SUN_function_template = 0x4201,
        DW_TAG_subprogram_attr = SUN_function_template,
        hi_user = 0xffff,
    }

    /// <summary>
    /// DW_FORM codes of the attribute values.
    /// </summary>
    public enum DwarfForm
    {
        null_ = 0,
        addr = 0x01,
        DW_FORM_addr = addr,
        block2 = 0x03,
        block4 = 0x04,
        data2 = 0x05,
        DW_FORM_data2 = data2,
        data4 = 0x06,
        DW_FORM_data4 = data4,
        Data4 = data4,
        data8 = 0x07,
        String = 0x08,
        DW_FORM_string = String,
        block = 0x09,
        block1 = 0x0a,
        DW_FORM_block1 = block1,
        data1 = 0x0b,
        DW_FORM_data1 = data1,
        Data1 = data1,
        flag = 0x0c,
        DW_FORM_flag = flag,
        sdata = 0x0d,
        strp = 0x0e,
        udata = 0x0f,
        ref_addr = 0x10,
        ref1 = 0x11,
        ref2 = 0x12,
        ref4 = 0x13,
        sec_offset = 0x17,
        DW_FORM_sec_offset = sec_offset,
        flag_present = 0x19,
    }

    /// <summary>
    /// DW_AT codes of the attributes, with this suite's own attributes in the user range.
    /// </summary>
    public enum DwarfAttrName
    {
        null_ = 0,
        location = 0x02,
        DW_AT_location = location,
        name = 0x03,
        DW_AT_name = name,
        byte_size = 0x0b,
        DW_AT_byte_size = byte_size,
        bit_offset = 0x0c,
        DW_AT_bit_offset = bit_offset,
        bit_size = 0x0d,
        DW_AT_bit_size = bit_size,
        stmt_list = 0x10,
        DW_AT_stmt_list = stmt_list,
        low_pc = 0x11,
        DW_AT_low_pc = low_pc,
        high_pc = 0x12,
        DW_AT_high_pc = high_pc,
        language = 0x13,
        DW_AT_language = language,
        comp_dir = 0x1b,
        DW_AT_comp_dir = comp_dir,
        producer = 0x25,
        DW_AT_producer = producer,
        count = 0x37,
        DW_AT_count = count,
        data_member_location = 0x38,
        DW_AT_data_member_location = data_member_location,
        decl_file = 0x3a,
        DW_AT_decl_file = decl_file,
        decl_line = 0x3b,
        DW_AT_decl_line = decl_line,
        encoding = 0x3e,
        DW_AT_encoding = encoding,
        external = 0x3f,
        DW_AT_external = external,
        type = 0x49,
        DW_AT_type = type,
        ranges = 0x55,
        DW_AT_ranges = ranges,
        linkage_name = 0x6e,
        DW_AT_linkage_name = linkage_name,
        address_class = 0x33,
        DW_AT_address_class = address_class,
        ny_asm_version = 0x2001,
        DW_AT_ny_asm_version = ny_asm_version,
        ny_host_tool = 0x2002,
        DW_AT_ny_host_tool = ny_host_tool,
        ny_build_date = 0x2003,
        DW_AT_ny_build_date = ny_build_date,
    }

    /// <summary>
    /// DW_LANG codes of a compilation unit; MicroChip marks assembler source.
    /// </summary>
    public enum DwarfLang : ushort
    {
        C89 = 0x0001,
        C = 0x0002,
        C99 = 0x000c,
        MicroChip = 0x8001,
    }

    /// <summary>
    /// Handler of one standard opcode of the line number program.
    /// </summary>
    internal interface ILineNumberAction
    {
        void Execute(LineNumberState state, BinaryReader reader);
    }

    /// <summary>
    /// Handler of one extended opcode of the line number program; length is the size of its
    /// operands.
    /// </summary>
    internal interface ILineNumberActionExt
    {
        void Execute(LineNumberState state, BinaryReader reader, int length);
    }

    /// <summary>
    /// Receives the trace of the line number decoder.
    /// </summary>
    public interface IDwarfDebugVerboseOutput
    {
        void Verbose(string category, string message);

        void Verbose(string category, string messageFormat, params object[] args);
    }

    /// <summary>
    /// Encodes line number rows into the opcodes of one version of the line number program.
    /// </summary>
    internal interface IDwarfLineTableEncoder
    {
        LineNumPrgHeader Header { get; set; }

        void AddFile(string name);

        byte[] AddLineNumber(int file, int line, int address);

        byte[] AddRelocPoint();

        void AdjustAddress(int targetAddress, List<byte> opcodes);

        byte[] AdvancePC(int value);

        byte[] End();

        byte[] MacroEnter(string macroName);

        byte[] MacroLeave(int currentAddress);

        byte[] MoveTextLocation(int file, int line);

        byte[] SetAddress(int addr);

        byte[] SetTagForNextInst(NyasmLineNumberTag tag);

        byte[] UserDataBegin();

        byte[] UserDataEnd();

        void WriteBinary(BinaryWriter bwriter, int dataSize);
    }
}

namespace Quaneno.ElfFormat.DwarfFormat.Dies
{
    /// <summary>
    /// One attribute of a debug information entry, with its value as text.
    /// </summary>
    public interface IDieAttr
    {
        DwarfAttrName Name { get; set; }

        string Value { get; }
    }
}

namespace Quaneno.ElfFormat.Visitors
{
    using Quaneno.ElfFormat.DwarfFormat;
    using Quaneno.ElfFormat.Sections;

    public interface IDebugInfoVisitor
    {
        object VisitSection(DebugInfo section);

        object VisitCompilationUnit(CompilationUnit unit);

        object VisitDie(Die die);
    }
}

namespace Quaneno.ElfFormat.Sections
{
    using Quaneno.Core;

    /// <summary>
    /// Builds the line number table of the code while it is assembled or linked.
    /// </summary>
    public interface IDebugLineNumberTableWriter
    {
        void Add(int file, int line, int codeLength);

        void AddFile(string name);

        void AddSection(ISection sec);

        void AdvancePc(int length);

        void Close();

        void MacroEnter(int file, int line, string macroName);

        void MacroLeave();

        void MoveTextLocation(int file, int line);

        void SetAddress(int addr, int sym_idx);

        void SetTagForNextInst(NyasmLineNumberTag tag);

        void UserDataBegin();

        void UserDataEnd();
    }
}

namespace Quaneno.ElfFormat.Sections.Note
{
    /// <summary>
    /// Type codes of the note items; an unknown code reads as Unknown.
    /// </summary>
    public enum NoteItemType
    {
        Unknown = 0,
        String = 1,
        Int32 = 2,
    }

    /// <summary>
    /// One entry of a note section: a name and a description, each padded to 4 bytes.
    /// </summary>
    public interface INoteItem
    {
        int NameSize { get; }

        int DescriptionSize { get; }

        int Type { get; set; }

        byte[] NameData { get; set; }

        byte[] DescriptionData { get; set; }

        string Name { get; set; }

        string ToDescriptionStr();
    }
}
