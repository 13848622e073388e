/*
 * Integer codes of the DWARF debugging-information format, grouped by name prefix:
 * location-expression operators, base-type encodings, line-number program opcodes, call-frame
 * instructions, exception-handling pointer encodings, register-table columns and several small
 * attribute-value enumerations. Every member is a public const int in one class, so there is no
 * state and no call order. Code such as the line-number actions in LNDef.cs compares bytes read
 * from a debug section against these numbers. Several vendor names share a number with another
 * name in the same group, so such pairs cannot both be case labels in one switch.
 */
namespace Quaneno.ElfFormat.DwarfFormat
{
    /// <summary>
    /// Holds only constants and no behaviour. C# copies const values into each referencing assembly
    /// at compile time, so an edited value reaches other assemblies only after they are rebuilt.
    /// </summary>
    public class DwarfDef
    {
        //
        // DW_CHILDREN
        //

        public const int children_no = 0;
        /// <summary>
        /// Value of the one-byte children flag that follows the tag in an abbreviation declaration:
        /// 1 means child entries follow, ended by a null entry, and 0 means none. CHILDREN_no and
        /// CHILDREN_yes near the end of the class repeat the same two values.
        /// </summary>
        public const int children_yes = 1;

        //
        // LOC
        //
        public const int OP_addr = 0x03;
        /// <summary>
        /// Location expressions run on a stack machine. OP_addr, just above, takes one operand of
        /// target address size. OP_deref pops an address and pushes the address-sized value stored
        /// there.
        /// </summary>
        public const int OP_deref = 0x06;
        /// <summary>
        /// The constNu and constNs operators take an operand of N bytes, zero-extended or
        /// sign-extended. For example, 0x08 0xFF pushes 255 and 0x09 0xFF pushes -1.
        /// </summary>
        public const int OP_const1u = 0x08;
        public const int OP_const1s = 0x09;
        public const int OP_const2u = 0x0a;
        public const int OP_const2s = 0x0b;
        public const int OP_const4u = 0x0c;
        public const int OP_const4s = 0x0d;
        public const int OP_const8u = 0x0e;
        public const int OP_const8s = 0x0f;
        /// <summary>
        /// constu and consts take an unsigned and a signed LEB128 operand respectively, so their
        /// encoded length varies with the value.
        /// </summary>
        public const int OP_constu = 0x10;
        public const int OP_consts = 0x11;
        public const int OP_dup = 0x12;
        public const int OP_drop = 0x13;
        public const int OP_over = 0x14;
        /// <summary>
        /// pick takes a one-byte index and copies that stack entry to the top; index 0 is the
        /// current top.
        /// </summary>
        public const int OP_pick = 0x15;
        public const int OP_swap = 0x16;
        public const int OP_rot = 0x17;
        public const int OP_xderef = 0x18;
        public const int OP_abs = 0x19;
        public const int OP_and = 0x1a;
        public const int OP_div = 0x1b;
        public const int OP_minus = 0x1c;
        public const int OP_mod = 0x1d;
        public const int OP_mul = 0x1e;
        public const int OP_neg = 0x1f;
        public const int OP_not = 0x20;
        public const int OP_or = 0x21;
        public const int OP_plus = 0x22;
        public const int OP_plus_uconst = 0x23;
        public const int OP_shl = 0x24;
        public const int OP_shr = 0x25;
        public const int OP_shra = 0x26;
        public const int OP_xor = 0x27;
        /// <summary>
        /// bra and skip take a signed two-byte offset counted from the end of that operand. skip
        /// always jumps, while bra jumps only when the value it pops is non-zero.
        /// </summary>
        public const int OP_bra = 0x28;
        public const int OP_eq = 0x29;
        public const int OP_ge = 0x2a;
        public const int OP_gt = 0x2b;
        public const int OP_le = 0x2c;
        public const int OP_lt = 0x2d;
        public const int OP_ne = 0x2e;
        public const int OP_skip = 0x2f;
        /// <summary>
        /// lit0 through lit31 have no operand; the literal pushed is the opcode minus 0x30, so 0x3a
        /// pushes 10.
        /// </summary>
        public const int OP_lit0 = 0x30;
        public const int OP_lit1 = 0x31;
        public const int OP_lit2 = 0x32;
        public const int OP_lit3 = 0x33;
        public const int OP_lit4 = 0x34;
        public const int OP_lit5 = 0x35;
        public const int OP_lit6 = 0x36;
        public const int OP_lit7 = 0x37;
        public const int OP_lit8 = 0x38;
        public const int OP_lit9 = 0x39;
        public const int OP_lit10 = 0x3a;
        public const int OP_lit11 = 0x3b;
        public const int OP_lit12 = 0x3c;
        public const int OP_lit13 = 0x3d;
        public const int OP_lit14 = 0x3e;
        public const int OP_lit15 = 0x3f;
        public const int OP_lit16 = 0x40;
        public const int OP_lit17 = 0x41;
        public const int OP_lit18 = 0x42;
        public const int OP_lit19 = 0x43;
        public const int OP_lit20 = 0x44;
        public const int OP_lit21 = 0x45;
        public const int OP_lit22 = 0x46;
        public const int OP_lit23 = 0x47;
        public const int OP_lit24 = 0x48;
        public const int OP_lit25 = 0x49;
        public const int OP_lit26 = 0x4a;
        public const int OP_lit27 = 0x4b;
        public const int OP_lit28 = 0x4c;
        public const int OP_lit29 = 0x4d;
        public const int OP_lit30 = 0x4e;
        public const int OP_lit31 = 0x4f;
        /// <summary>
        /// reg0 through reg31 say the object lives in a register, numbered opcode minus 0x50, so
        /// 0x5b means register 11. Registers above 31 use regx (0x90) with a ULEB128 register
        /// number.
        /// </summary>
        public const int OP_reg0 = 0x50;
        public const int OP_reg1 = 0x51;
        public const int OP_reg2 = 0x52;
        public const int OP_reg3 = 0x53;
        public const int OP_reg4 = 0x54;
        public const int OP_reg5 = 0x55;
        public const int OP_reg6 = 0x56;
        public const int OP_reg7 = 0x57;
        public const int OP_reg8 = 0x58;
        public const int OP_reg9 = 0x59;
        public const int OP_reg10 = 0x5a;
        public const int OP_reg11 = 0x5b;
        public const int OP_reg12 = 0x5c;
        public const int OP_reg13 = 0x5d;
        public const int OP_reg14 = 0x5e;
        public const int OP_reg15 = 0x5f;
        public const int OP_reg16 = 0x60;
        public const int OP_reg17 = 0x61;
        public const int OP_reg18 = 0x62;
        public const int OP_reg19 = 0x63;
        public const int OP_reg20 = 0x64;
        public const int OP_reg21 = 0x65;
        public const int OP_reg22 = 0x66;
        public const int OP_reg23 = 0x67;
        public const int OP_reg24 = 0x68;
        public const int OP_reg25 = 0x69;
        public const int OP_reg26 = 0x6a;
        public const int OP_reg27 = 0x6b;
        public const int OP_reg28 = 0x6c;
        public const int OP_reg29 = 0x6d;
        public const int OP_reg30 = 0x6e;
        public const int OP_reg31 = 0x6f;
        /// <summary>
        /// breg0 through breg31 push the value of register (opcode minus 0x70) plus a SLEB128
        /// offset. For 0x7d with offset -8 the result is register 13's value minus 8. bregx (0x92)
        /// reads the register number as ULEB128 before the offset.
        /// </summary>
        public const int OP_breg0 = 0x70;
        public const int OP_breg1 = 0x71;
        public const int OP_breg2 = 0x72;
        public const int OP_breg3 = 0x73;
        public const int OP_breg4 = 0x74;
        public const int OP_breg5 = 0x75;
        public const int OP_breg6 = 0x76;
        public const int OP_breg7 = 0x77;
        public const int OP_breg8 = 0x78;
        public const int OP_breg9 = 0x79;
        public const int OP_breg10 = 0x7a;
        public const int OP_breg11 = 0x7b;
        public const int OP_breg12 = 0x7c;
        public const int OP_breg13 = 0x7d;
        public const int OP_breg14 = 0x7e;
        public const int OP_breg15 = 0x7f;
        public const int OP_breg16 = 0x80;
        public const int OP_breg17 = 0x81;
        public const int OP_breg18 = 0x82;
        public const int OP_breg19 = 0x83;
        public const int OP_breg20 = 0x84;
        public const int OP_breg21 = 0x85;
        public const int OP_breg22 = 0x86;
        public const int OP_breg23 = 0x87;
        public const int OP_breg24 = 0x88;
        public const int OP_breg25 = 0x89;
        public const int OP_breg26 = 0x8a;
        public const int OP_breg27 = 0x8b;
        public const int OP_breg28 = 0x8c;
        public const int OP_breg29 = 0x8d;
        public const int OP_breg30 = 0x8e;
        public const int OP_breg31 = 0x8f;
        public const int OP_regx = 0x90;
        /// <summary>
        /// fbreg pushes the enclosing subprogram's frame base plus a SLEB128 offset, so locals can
        /// be located without naming a register.
        /// </summary>
        public const int OP_fbreg = 0x91;
        public const int OP_bregx = 0x92;
        /// <summary>
        /// piece takes a ULEB128 byte count and says the expression so far describes only that many
        /// bytes of the object; bit_piece (0x9d) does the same in bits with a bit offset.
        /// </summary>
        public const int OP_piece = 0x93;
        public const int OP_deref_size = 0x94;
        public const int OP_xderef_size = 0x95;
        public const int OP_nop = 0x96;
        public const int OP_push_object_address = 0x97;
        public const int OP_call2 = 0x98;
        public const int OP_call4 = 0x99;
        public const int OP_call_ref = 0x9a;
        public const int OP_form_tls_address = 0x9b;
        public const int OP_call_frame_cfa = 0x9c;
        public const int OP_bit_piece = 0x9d;
        public const int OP_implicit_value = 0x9e;
        public const int OP_stack_value = 0x9f;
        /// <summary>
        /// The span from 0xe0 to OP_hi_user is reserved for vendors, and the names overlap. 0xe0 is
        /// OP_GNU_push_tls_address, OP_lo_user and OP_HP_unknown at once, and 0xf0 is both
        /// OP_GNU_uninit and OP_APPLE_uninit. A value here alone does not tell which vendor's
        /// meaning applies.
        /// </summary>
        public const int OP_GNU_push_tls_address = 0xe0;
        public const int OP_lo_user = 0xe0;
        public const int OP_GNU_uninit = 0xf0;
        public const int OP_GNU_encoded_addr = 0xf1;
        public const int OP_GNU_implicit_pointer = 0xf2;
        public const int OP_GNU_entry_value = 0xf3;
        public const int OP_HP_unknown = 0xe0;
        public const int OP_HP_is_value = 0xe1;
        public const int OP_HP_fltconst4 = 0xe2;
        public const int OP_HP_fltconst8 = 0xe3;
        public const int OP_HP_mod_range = 0xe4;
        public const int OP_HP_unmod_range = 0xe5;
        public const int OP_HP_tls = 0xe6;
        public const int OP_INTEL_bit_piece = 0xe8;
        public const int OP_APPLE_uninit = 0xf0;
        public const int OP_PGI_omp_thread_num = 0xf8;
        public const int OP_hi_user = 0xff;

        //
        // ATE
        //
        public const int ATE_address = 0x01;
        /// <summary>
        /// Base-type encodings are stored in a type entry's encoding attribute; the standard values
        /// run contiguously from ATE_address 0x01 to ATE_decimal_float 0x0f.
        /// </summary>
        public const int ATE_boolean = 0x02;
        public const int ATE_complex_float = 0x03;
        public const int ATE_float = 0x04;
        public const int ATE_signed = 0x05;
        public const int ATE_signed_char = 0x06;
        public const int ATE_unsigned = 0x07;
        public const int ATE_unsigned_char = 0x08;
        public const int ATE_imaginary_float = 0x09;
        public const int ATE_packed_decimal = 0x0a;
        public const int ATE_numeric_string = 0x0b;
        public const int ATE_edited = 0x0c;
        public const int ATE_signed_fixed = 0x0d;
        public const int ATE_unsigned_fixed = 0x0e;
        public const int ATE_decimal_float = 0x0f;
        /// <summary>
        /// Vendor codes start at ATE_lo_user 0x80 and overlap. 0x80 is both ATE_ALTIUM_fract and
        /// ATE_HP_float80, and 0x81 is both ATE_ALTIUM_accum and ATE_HP_complex_float80.
        /// </summary>
        public const int ATE_ALTIUM_fract = 0x80;
        public const int ATE_lo_user = 0x80;
        public const int ATE_ALTIUM_accum = 0x81;
        public const int ATE_HP_float80 = 0x80;
        public const int ATE_HP_complex_float80 = 0x81;
        public const int ATE_HP_float128 = 0x82;
        public const int ATE_HP_complex_float128 = 0x83;
        public const int ATE_HP_floathpintel = 0x84;
        public const int ATE_HP_imaginary_float80 = 0x85;
        public const int ATE_HP_imaginary_float128 = 0x86;
        public const int ATE_SUN_interval_float = 0x91;
        public const int ATE_SUN_imaginary_float = 0x92;
        public const int ATE_hi_user = 0xff;
        
        //
        // DS
        //
        public const int DS_unsigned = 0x1;
        /// <summary>
        /// Decimal sign codes for numeric-string and packed types. The overpunch variants encode
        /// the sign inside the first or last digit; the separate variants give it its own leading
        /// or trailing character.
        /// </summary>
        public const int DS_leading_overpunch = 0x2;
        public const int DS_trailing_overpunch = 0x3;
        public const int DS_leading_separate = 0x4;
        public const int DS_trailing_separate = 0x5;

        //
        // END
        //
        public const int END_default = 0x00;
        /// <summary>
        /// Endianness codes: END_default (0) keeps the target's usual byte order, and 0x40 through
        /// 0xff are left to vendors.
        /// </summary>
        public const int END_big = 0x01;
        public const int END_little = 0x02;
        public const int END_lo_user = 0x40;
        public const int END_hi_user = 0xff;

        //
        // ATCF
        //
        public const int ATCF_lo_user = 0x40;
        /// <summary>
        /// Only vendor values are defined in this group: the lo/hi bounds and Sun-specific codes
        /// 0x41 through 0x48.
        /// </summary>
        public const int ATCF_SUN_mop_bitfield = 0x41;
        public const int ATCF_SUN_mop_spill = 0x42;
        public const int ATCF_SUN_mop_scopy = 0x43;
        public const int ATCF_SUN_func_start = 0x44;
        public const int ATCF_SUN_end_ctors = 0x45;
        public const int ATCF_SUN_branch_target = 0x46;
        public const int ATCF_SUN_mop_stack_probe = 0x47;
        public const int ATCF_SUN_func_epilog = 0x48;
        public const int ATCF_hi_user = 0xff;

        //
        // ACCESS
        //
        public const int ACCESS_public = 0x01;
        /// <summary>
        /// Access codes run from 1 to 3; no member of this group is 0.
        /// </summary>
        public const int ACCESS_protected = 0x02;
        public const int ACCESS_private = 0x03;

        //
        // VIS
        //
        public const int VIS_local = 0x01;
        /// <summary>
        /// Visibility codes also start at 1: local, exported, qualified.
        /// </summary>
        public const int VIS_exported = 0x02;
        public const int VIS_qualified = 0x03;

        //
        // VIRTUALITY
        //
        public const int VIRTUALITY_none = 0x00;
        /// <summary>
        /// 0 means not virtual. pure_virtual (2) marks a member function that is declared virtual
        /// but has no body in that class.
        /// </summary>
        public const int VIRTUALITY_virtual = 0x01;
        public const int VIRTUALITY_pure_virtual = 0x02;

        //
        // ID
        //
        public const int ID_case_sensitive = 0x00;
        /// <summary>
        /// Identifier-case codes for a compilation unit: names kept as written (0), folded to upper
        /// or lower case, or matched without regard to case (3).
        /// </summary>
        public const int ID_up_case = 0x01;
        public const int ID_down_case = 0x02;
        public const int ID_case_insensitive = 0x03;

        //
        // CC
        //
        public const int CC_normal = 0x01;
        /// <summary>
        /// Calling-convention codes. The vendor range starts at 0x40, and CC_GNU_renesas_sh shares
        /// that value with CC_lo_user.
        /// </summary>
        public const int CC_program = 0x02;
        public const int CC_nocall = 0x03;
        public const int CC_lo_user = 0x40;
        public const int CC_GNU_renesas_sh = 0x40;
        public const int CC_GNU_borland_fastcall_i386 = 0x41;
        public const int CC_ALTIUM_interrupt = 0x65;
        public const int CC_ALTIUM_near_system_stack = 0x66;
        public const int CC_ALTIUM_near_user_stack = 0x67;
        public const int CC_ALTIUM_huge_user_stack = 0x68;
        public const int CC_hi_user = 0xff;

        //
        // INL
        //
        public const int INL_not_inlined = 0x0;
        /// <summary>
        /// The inline codes read as two bits: bit 0 means the subprogram was inlined, bit 1 means
        /// it was declared inline. So 2 is declared but not inlined, and 3 is declared and inlined.
        /// </summary>
        public const int INL_inlined = 0x1;
        public const int INL_declared_not_inlined = 0x2;
        public const int INL_declared_inlined = 0x3;

        //
        // ORD
        //
        public const int ORD_row_major = 0x0;
        /// <summary>
        /// Array ordering: 0 means the rightmost subscript varies fastest, 1 the leftmost.
        /// </summary>
        public const int ORD_col_major = 0x1;

        //
        // DSC
        //
        public const int DSC_label = 0x0;
        /// <summary>
        /// Discriminant list entry kinds: a label holds one value, a range holds a low and a high
        /// bound.
        /// </summary>
        public const int DSC_range = 0x1;

        //
        // LNS
        //
        public const int LNS_copy = 0x01;
        /// <summary>
        /// Standard line-number opcodes 1 through 12; opcode 0 introduces an extended opcode. The
        /// header's opcode base marks where special opcodes begin, and LineNumberSpecial in
        /// LNDef.cs turns those bytes into address and line steps.
        /// </summary>
        public const int LNS_advance_pc = 0x02;
        public const int LNS_advance_line = 0x03;
        public const int LNS_set_file = 0x04;
        public const int LNS_set_column = 0x05;
        public const int LNS_negate_stmt = 0x06;
        public const int LNS_set_basic_block = 0x07;
        /// <summary>
        /// const_add_pc has no operand; it advances the address as special opcode 255 would and
        /// leaves the line alone, which is how LineNumStdConstAddPc implements it.
        /// </summary>
        public const int LNS_const_add_pc = 0x08;
        /// <summary>
        /// fixed_advance_pc is the one standard opcode with a plain two-byte unsigned operand
        /// instead of LEB128, and the operand is not scaled by the minimum instruction length.
        /// </summary>
        public const int LNS_fixed_advance_pc = 0x09;
        public const int LNS_set_prologue_end = 0x0a;
        public const int LNS_set_epilogue_begin = 0x0b;
        public const int LNS_set_isa = 0x0c;

        //
        // LNE
        //
        public const int LNE_end_sequence = 0x01;
        /// <summary>
        /// Extended opcodes follow a zero byte and a ULEB128 length, then this one-byte code. Each
        /// handler in LNDef.cs receives that length.
        /// </summary>
        public const int LNE_set_address = 0x02;
        public const int LNE_define_file = 0x03;
        public const int LNE_set_discriminator = 0x04;
        /// <summary>
        /// HP extended opcodes occupy 0x11 through 0x20, below the user range.
        /// </summary>
        public const int LNE_HP_negate_is_UV_update = 0x11;
        public const int LNE_HP_push_context = 0x12;
        public const int LNE_HP_pop_context = 0x13;
        public const int LNE_HP_set_file_line_column = 0x14;
        public const int LNE_HP_set_routine_name = 0x15;
        public const int LNE_HP_set_sequence = 0x16;
        public const int LNE_HP_negate_post_semantics = 0x17;
        public const int LNE_HP_negate_function_exit = 0x18;
        public const int LNE_HP_negate_front_end_logical = 0x19;
        public const int LNE_HP_define_proc = 0x20;
        /// <summary>
        /// 0x80 is both LNE_HP_source_file_correlation and the start of the user range,
        /// LNE_lo_user.
        /// </summary>
        public const int LNE_HP_source_file_correlation = 0x80;
        public const int LNE_lo_user = 0x80;

        //
        // LNE (Quaneno custom)
        //
        public const int LNE_miviria_user_data_begin = 0x81;
        public const int LNE_miviria_user_data_end = 0x82;
        public const int LNE_miviria_macro_name = 0x83;
        public const int LNE_miviria_macro_enter = 0x84;
        public const int LNE_miviria_macro_leave = 0x85;
        public const int LNE_miviria_addr_tag = 0x86;

        /// <summary>
        /// Top of the extended-opcode user range; each custom code above must stay between
        /// LNE_lo_user and this value.
        /// </summary>
        public const int LNE_hi_user = 0xff;

        
        //
        // ISA
        //
        public const int ISA_UNKNOWN = 0x0;
        /// <summary>
        /// Values of the line program's isa register, set by LNS_set_isa: 0 is unknown, 1 selects
        /// Thumb and 2 selects ARM instructions.
        /// </summary>
        public const int ISA_ARM_thumb = 0x01;
        public const int ISA_ARM_arm = 0x02;

        //
        // MACINFO
        //
        public const int MACINFO_define = 0x01;
        /// <summary>
        /// Macro-information entry types. start_file and end_file nest included files, and
        /// vendor_ext uses the top value 0xff.
        /// </summary>
        public const int MACINFO_undef = 0x02;
        public const int MACINFO_start_file = 0x03;
        public const int MACINFO_end_file = 0x04;
        public const int MACINFO_vendor_ext = 0xff;

        //
        // CFA
        //
        public const int CFA_advance_loc = 0x40;
        /// <summary>
        /// The first three CFA codes sit in the top two bits of the instruction byte, with the low
        /// six bits as their operand. 0x45 is advance_loc by 5 code-alignment units. 0x83 is offset
        /// for register 3, followed by a ULEB128 factored offset. 0xc3 restores register 3. When
        /// the top bits are 0 (CFA_extended), the low six bits choose one of the codes below, which
        /// is why CFA_extended and CFA_nop are both 0.
        /// </summary>
        public const int CFA_offset = 0x80;
        public const int CFA_restore = 0xc0;
        public const int CFA_extended = 0x00;
        public const int CFA_nop = 0x00;
        public const int CFA_set_loc = 0x01;
        public const int CFA_advance_loc1 = 0x02;
        public const int CFA_advance_loc2 = 0x03;
        public const int CFA_advance_loc4 = 0x04;
        public const int CFA_offset_extended = 0x05;
        public const int CFA_restore_extended = 0x06;
        public const int CFA_undefined = 0x07;
        public const int CFA_same_value = 0x08;
        public const int CFA_register = 0x09;
        public const int CFA_remember_state = 0x0a;
        public const int CFA_restore_state = 0x0b;
        public const int CFA_def_cfa = 0x0c;
        public const int CFA_def_cfa_register = 0x0d;
        public const int CFA_def_cfa_offset = 0x0e;
        public const int CFA_def_cfa_expression = 0x0f;
        public const int CFA_expression = 0x10;
        public const int CFA_offset_extended_sf = 0x11;
        public const int CFA_def_cfa_sf = 0x12;
        public const int CFA_def_cfa_offset_sf = 0x13;
        public const int CFA_val_offset = 0x14;
        public const int CFA_val_offset_sf = 0x15;
        public const int CFA_val_expression = 0x16;
        /// <summary>
        /// CFA_lo_user and CFA_low_user are two names for 0x1c. The vendor codes run up to
        /// CFA_high_user 0x3f, the largest value six bits can hold.
        /// </summary>
        public const int CFA_lo_user = 0x1c;
        public const int CFA_low_user = 0x1c;
        public const int CFA_MIPS_advance_loc8 = 0x1d;
        public const int CFA_GNU_window_save = 0x2d;
        public const int CFA_GNU_args_size = 0x2e;
        public const int CFA_GNU_negative_offset_extended = 0x2f;
        public const int CFA_high_user = 0x3f;

        //
        // EH_PE
        //
        public const int EH_PE_absptr = 0x00;
        /// <summary>
        /// Pointer encodings for exception-handling frame data. The low four bits give the value
        /// format and the next bits say what the value is relative to. For example, 0x1b is
        /// EH_PE_pcrel | EH_PE_sdata4: a signed 4-byte value relative to its own location.
        /// EH_PE_omit (0xff) means no value is present at all.
        /// </summary>
        public const int EH_PE_uleb128 = 0x01;
        public const int EH_PE_udata2 = 0x02;
        public const int EH_PE_udata4 = 0x03;
        public const int EH_PE_udata8 = 0x04;
        public const int EH_PE_sleb128 = 0x09;
        public const int EH_PE_sdata2 = 0x0a;
        public const int EH_PE_sdata4 = 0x0b;
        public const int EH_PE_sdata8 = 0x0c;
        /// <summary>
        /// The application values are multiples of 0x10, so OR-ing one with a format code never
        /// disturbs the format nibble.
        /// </summary>
        public const int EH_PE_pcrel = 0x10;
        public const int EH_PE_textrel = 0x20;
        public const int EH_PE_datarel = 0x30;
        public const int EH_PE_funcrel = 0x40;
        public const int EH_PE_aligned = 0x50;
        public const int EH_PE_omit = 0xff;

        //
        // FRAME
        //
        public const int FRAME_CFA_COL = 0;
        /// <summary>
        /// Register-table column numbers. Column 0 is FRAME_CFA_COL, REGn is column n, and FREGn is
        /// column 32 + n, so FREG76 is 108.
        /// </summary>
        public const int FRAME_REG1 = 1;
        public const int FRAME_REG2 = 2;
        public const int FRAME_REG3 = 3;
        public const int FRAME_REG4 = 4;
        public const int FRAME_REG5 = 5;
        public const int FRAME_REG6 = 6;
        public const int FRAME_REG7 = 7;
        public const int FRAME_REG8 = 8;
        public const int FRAME_REG9 = 9;
        public const int FRAME_REG10 = 10;
        public const int FRAME_REG11 = 11;
        public const int FRAME_REG12 = 12;
        public const int FRAME_REG13 = 13;
        public const int FRAME_REG14 = 14;
        public const int FRAME_REG15 = 15;
        public const int FRAME_REG16 = 16;
        public const int FRAME_REG17 = 17;
        public const int FRAME_REG18 = 18;
        public const int FRAME_REG19 = 19;
        public const int FRAME_REG20 = 20;
        public const int FRAME_REG21 = 21;
        public const int FRAME_REG22 = 22;
        public const int FRAME_REG23 = 23;
        public const int FRAME_REG24 = 24;
        public const int FRAME_REG25 = 25;
        public const int FRAME_REG26 = 26;
        public const int FRAME_REG27 = 27;
        public const int FRAME_REG28 = 28;
        public const int FRAME_REG29 = 29;
        public const int FRAME_REG30 = 30;
        public const int FRAME_REG31 = 31;
        public const int FRAME_FREG0 = 32;
        public const int FRAME_FREG1 = 33;
        public const int FRAME_FREG2 = 34;
        public const int FRAME_FREG3 = 35;
        public const int FRAME_FREG4 = 36;
        public const int FRAME_FREG5 = 37;
        public const int FRAME_FREG6 = 38;
        public const int FRAME_FREG7 = 39;
        public const int FRAME_FREG8 = 40;
        public const int FRAME_FREG9 = 41;
        public const int FRAME_FREG10 = 42;
        public const int FRAME_FREG11 = 43;
        public const int FRAME_FREG12 = 44;
        public const int FRAME_FREG13 = 45;
        public const int FRAME_FREG14 = 46;
        public const int FRAME_FREG15 = 47;
        public const int FRAME_FREG16 = 48;
        public const int FRAME_FREG17 = 49;
        public const int FRAME_FREG18 = 50;
        public const int FRAME_FREG19 = 51;
        public const int FRAME_FREG20 = 52;
        public const int FRAME_FREG21 = 53;
        public const int FRAME_FREG22 = 54;
        public const int FRAME_FREG23 = 55;
        public const int FRAME_FREG24 = 56;
        public const int FRAME_FREG25 = 57;
        public const int FRAME_FREG26 = 58;
        public const int FRAME_FREG27 = 59;
        public const int FRAME_FREG28 = 60;
        public const int FRAME_FREG29 = 61;
        public const int FRAME_FREG30 = 62;
        public const int FRAME_FREG31 = 63;
        public const int FRAME_FREG32 = 64;
        public const int FRAME_FREG33 = 65;
        public const int FRAME_FREG34 = 66;
        public const int FRAME_FREG35 = 67;
        public const int FRAME_FREG36 = 68;
        public const int FRAME_FREG37 = 69;
        public const int FRAME_FREG38 = 70;
        public const int FRAME_FREG39 = 71;
        public const int FRAME_FREG40 = 72;
        public const int FRAME_FREG41 = 73;
        public const int FRAME_FREG42 = 74;
        public const int FRAME_FREG43 = 75;
        public const int FRAME_FREG44 = 76;
        public const int FRAME_FREG45 = 77;
        public const int FRAME_FREG46 = 78;
        public const int FRAME_FREG47 = 79;
        public const int FRAME_FREG48 = 80;
        public const int FRAME_FREG49 = 81;
        public const int FRAME_FREG50 = 82;
        public const int FRAME_FREG51 = 83;
        public const int FRAME_FREG52 = 84;
        public const int FRAME_FREG53 = 85;
        public const int FRAME_FREG54 = 86;
        public const int FRAME_FREG55 = 87;
        public const int FRAME_FREG56 = 88;
        public const int FRAME_FREG57 = 89;
        public const int FRAME_FREG58 = 90;
        public const int FRAME_FREG59 = 91;
        public const int FRAME_FREG60 = 92;
        public const int FRAME_FREG61 = 93;
        public const int FRAME_FREG62 = 94;
        public const int FRAME_FREG63 = 95;
        public const int FRAME_FREG64 = 96;
        public const int FRAME_FREG65 = 97;
        public const int FRAME_FREG66 = 98;
        public const int FRAME_FREG67 = 99;
        public const int FRAME_FREG68 = 100;
        public const int FRAME_FREG69 = 101;
        public const int FRAME_FREG70 = 102;
        public const int FRAME_FREG71 = 103;
        public const int FRAME_FREG72 = 104;
        public const int FRAME_FREG73 = 105;
        public const int FRAME_FREG74 = 106;
        public const int FRAME_FREG75 = 107;
        public const int FRAME_FREG76 = 108;
        /// <summary>
        /// The return-address column (189) and static link (190) lie just past the highest normal
        /// register 188 and no higher than FRAME_LAST_REG_NUM 191, so a table with one slot per
        /// column needs 192 entries.
        /// </summary>
        public const int FRAME_HIGHEST_NORMAL_REGISTER = 188;
        public const int FRAME_LAST_REG_NUM = 191;
        public const int FRAME_RA_COL = 189;
        public const int FRAME_STATIC_LINK = 190;

        //
        // CHILDREN
        //
        public const int CHILDREN_no = 0x00;
        /// <summary>
        /// Same values as children_no and children_yes at the top of the class, under a second
        /// spelling.
        /// </summary>
        public const int CHILDREN_yes = 0x01;

        //
        // ADDR
        //
        public const int ADDR_none = 0x00;
    }
}
