/*
 * Mirrors the numeric constants of the DWARF debugging format and of libdwarf's return codes, so
 * native results and raw section bytes can be compared by name. Only the codes listed are named.
 * Because C# enums accept any value of their underlying type, an unlisted code still fits in these
 * types but matches no member. The interface in the second namespace describes the C-level view
 * built from this data: functions, variables and symbols.
 */
namespace Quaneno.ElfFormat.LibDwarf
{
    /// <summary>
    /// Return codes of the libdwarf calls.
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// The values must match libdwarf's own results: -1 for no entry, 0 for success and 1 for
        /// an error.
        /// </summary>
        DW_DLV_NO_ENTRY = -1,
        DW_DLV_OK = 0,
        DW_DLV_ERROR = 1,
    }

    /// <summary>
    /// DW_TAG codes as libdwarf returns them.
    /// </summary>
    public enum TagType : ushort
    {
        /// <summary>
        /// These are the standard DWARF tag codes for the entries this library handles. A tag not
        /// listed here, such as an enumeration type, arrives as an unnamed ushort value.
        /// </summary>
        DW_TAG_array_type = 0x01,
        DW_TAG_formal_parameter = 0x05,
        DW_TAG_member = 0x0d,
        DW_TAG_pointer_type = 0x0f,
        DW_TAG_structure_type = 0x13,
        DW_TAG_typedef = 0x16,
        DW_TAG_union_type = 0x17,
        DW_TAG_inlined_subroutine = 0x1d,
        DW_TAG_subrange_type = 0x21,
        DW_TAG_base_type = 0x24,
        DW_TAG_const_type = 0x26,
        DW_TAG_subprogram = 0x2e,
        DW_TAG_variable = 0x34,
        DW_TAG_volatile_type = 0x35,
    }

    /// <summary>
    /// DW_AT codes passed to dwarf_attr.
    /// </summary>
    public enum AttrType : ushort
    {
        /// <summary>
        /// These are the standard DWARF attribute codes. DW_AT_data_bit_offset is one of the later
        /// DWARF additions.
        /// </summary>
        DW_AT_location = 0x02,
        DW_AT_bit_size = 0x0d,
        DW_AT_upper_bound = 0x2f,
        DW_AT_abstract_origin = 0x31,
        DW_AT_count = 0x37,
        DW_AT_data_member_location = 0x38,
        DW_AT_decl_file = 0x3a,
        DW_AT_decl_line = 0x3b,
        DW_AT_encoding = 0x3e,
        DW_AT_external = 0x3f,
        DW_AT_type = 0x49,
        DW_AT_call_column = 0x57,
        DW_AT_call_file = 0x58,
        DW_AT_call_line = 0x59,
        DW_AT_data_bit_offset = 0x6b,
    }

    /// <summary>
    /// DW_LLE kinds of a location list entry.
    /// </summary>
    public enum LocListEntries : byte
    {
        /// <summary>
        /// These are the DWARF 5 entry kinds of .debug_loclists. Each entry starts with one of
        /// these bytes, and end_of_list ends the list.
        /// </summary>
        DW_LLE_end_of_list = 0x00,
        DW_LLE_base_addressx = 0x01,
        DW_LLE_startx_endx = 0x02,
        DW_LLE_startx_length = 0x03,
        DW_LLE_offset_pair = 0x04,
        DW_LLE_default_location = 0x05,
        DW_LLE_base_address = 0x06,
        DW_LLE_start_end = 0x07,
        DW_LLE_start_length = 0x08,
    }

    /// <summary>
    /// DW_OP codes of a location expression.
    /// </summary>
    public enum OpType : byte
    {
        /// <summary>
        /// Followed by one target address, as wide as the unit's address size.
        /// </summary>
        DW_OP_addr = 0x03,
        /// <summary>
        /// The register codes run without gaps, so the register number is the opcode minus
        /// DW_OP_reg0. For example, 0x53 - 0x50 gives register 3.
        /// </summary>
        DW_OP_reg0 = 0x50,
        DW_OP_reg1 = 0x51,
        DW_OP_reg2 = 0x52,
        DW_OP_reg3 = 0x53,
        DW_OP_reg4 = 0x54,
        DW_OP_reg5 = 0x55,
        DW_OP_reg6 = 0x56,
        DW_OP_reg7 = 0x57,
        DW_OP_reg8 = 0x58,
        DW_OP_reg9 = 0x59,
        DW_OP_reg10 = 0x5a,
        DW_OP_reg11 = 0x5b,
        DW_OP_reg12 = 0x5c,
        DW_OP_reg13 = 0x5d,
        DW_OP_reg14 = 0x5e,
        DW_OP_reg15 = 0x5f,
        DW_OP_reg16 = 0x60,
        DW_OP_reg17 = 0x61,
        DW_OP_reg18 = 0x62,
        DW_OP_reg19 = 0x63,
        DW_OP_reg20 = 0x64,
        DW_OP_reg21 = 0x65,
        DW_OP_reg22 = 0x66,
        DW_OP_reg23 = 0x67,
        DW_OP_reg24 = 0x68,
        DW_OP_reg25 = 0x69,
        DW_OP_reg26 = 0x6a,
        DW_OP_reg27 = 0x6b,
        DW_OP_reg28 = 0x6c,
        DW_OP_reg29 = 0x6d,
        DW_OP_reg30 = 0x6e,
        DW_OP_reg31 = 0x6f,
        /// <summary>
        /// Uses the same numbering from DW_OP_breg0. Each code is followed by a signed LEB128
        /// offset that is added to that register.
        /// </summary>
        DW_OP_breg0 = 0x70,
        DW_OP_breg1 = 0x71,
        DW_OP_breg2 = 0x72,
        DW_OP_breg3 = 0x73,
        DW_OP_breg4 = 0x74,
        DW_OP_breg5 = 0x75,
        DW_OP_breg6 = 0x76,
        DW_OP_breg7 = 0x77,
        DW_OP_breg8 = 0x78,
        DW_OP_breg9 = 0x79,
        DW_OP_breg10 = 0x7a,
        DW_OP_breg11 = 0x7b,
        DW_OP_breg12 = 0x7c,
        DW_OP_breg13 = 0x7d,
        DW_OP_breg14 = 0x7e,
        DW_OP_breg15 = 0x7f,
        DW_OP_breg16 = 0x80,
        DW_OP_breg17 = 0x81,
        DW_OP_breg18 = 0x82,
        DW_OP_breg19 = 0x83,
        DW_OP_breg20 = 0x84,
        DW_OP_breg21 = 0x85,
        DW_OP_breg22 = 0x86,
        DW_OP_breg23 = 0x87,
        DW_OP_breg24 = 0x88,
        DW_OP_breg25 = 0x89,
        DW_OP_breg26 = 0x8a,
        DW_OP_breg27 = 0x8b,
        DW_OP_breg28 = 0x8c,
        DW_OP_breg29 = 0x8d,
        DW_OP_breg30 = 0x8e,
        DW_OP_breg31 = 0x8f,
        /// <summary>
        /// The register number follows as an unsigned LEB128, for registers beyond 31.
        /// </summary>
        DW_OP_regx = 0x90,
        /// <summary>
        /// Followed by a signed LEB128 offset from the function's frame base.
        /// </summary>
        DW_OP_fbreg = 0x91,
        /// <summary>
        /// Followed by an unsigned LEB128 register number and then a signed LEB128 offset.
        /// </summary>
        DW_OP_bregx = 0x92,
        /// <summary>
        /// Followed by an unsigned LEB128 index into .debug_addr, not by an address.
        /// </summary>
        DW_OP_addrx = 0xa1,
    }
}

namespace Quaneno.ElfFormat.Helper
{
    using System.Collections.Generic;
    using Quaneno.ElfFormat.CDebugType;

    /// <summary>
    /// The C-level view of a file's debug information: functions and variables.
    /// </summary>
    public interface ICDebugInfo
    {
        List<CDebugInfoSubprogram> GetSubprogram();

        List<CDebugInfoVariable> GetVariable();

        List<CSymbol> GetVariable2();
    }
}
