using System.Collections.Generic;
using System.IO;

namespace Quaneno.ElfFormat.DwarfFormat
{
    /// <summary>
    /// Little-endian base 128 numbers of the debug sections, signed (Encode, Decode) and unsigned
    /// (EncodeUnsigned, DecodeUnsigned).
    /// </summary>
    public static class LEB128
    {
        public static List<byte> Encode(int value)
        {
            var bytes = new List<byte>();
            bool more = true;
            while (more)
            {
                byte b = (byte)(value & 0x7f);
                value >>= 7;
                // Done when the rest is all sign bits and the sign bit of this byte agrees.
                if ((value == 0 && (b & 0x40) == 0) || (value == -1 && (b & 0x40) != 0))
                    more = false;
                else
                    b |= 0x80;
                bytes.Add(b);
            }
            return bytes;
        }

        public static List<byte> EncodeUnsigned(int value)
        {
            var bytes = new List<byte>();
            EncodeUnsigned(value, bytes);
            return bytes;
        }

        public static void EncodeUnsigned(int value, List<byte> bytes)
        {
            uint v = (uint)value;
            do
            {
                byte b = (byte)(v & 0x7f);
                v >>= 7;
                if (v != 0)
                    b |= 0x80;
                bytes.Add(b);
            } while (v != 0);
        }

        public static int Decode(BinaryReader reader)
        {
            int result = 0;
            int shift = 0;
            byte b;
            do
            {
                b = reader.ReadByte();
                result |= (b & 0x7f) << shift;
                shift += 7;
            } while ((b & 0x80) != 0);
            if (shift < 32 && (b & 0x40) != 0)
                result |= -1 << shift;
            return result;
        }

        public static int DecodeUnsigned(BinaryReader reader)
        {
            int result = 0;
            int shift = 0;
            byte b;
            do
            {
                b = reader.ReadByte();
                if (shift < 32)
                    result |= (b & 0x7f) << shift;
                shift += 7;
            } while ((b & 0x80) != 0);
            return result;
        }

        public static int DecodeUnsigned(byte[] data, int offset)
        {
            int result = 0;
            int shift = 0;
            byte b;
            do
            {
                b = data[offset++];
                if (shift < 32)
                    result |= (b & 0x7f) << shift;
                shift += 7;
            } while ((b & 0x80) != 0);
            return result;
        }

        /// <summary>
        /// Number of bytes of the number that starts at offset.
        /// </summary>
        public static int GetLength(byte[] data, int offset)
        {
            int length = 1;
            while ((data[offset] & 0x80) != 0)
            {
                offset++;
                length++;
            }
            return length;
        }
    }

    /// <summary>
    /// Single codes of the abbreviation table.
    /// </summary>
    public static class DwarfConst
    {
        public const byte DW_children_no = 0;
        public const byte DW_children_yes = 1;
        public const byte DW_AT_null = 0;
        public const byte DW_FORM_null = 0;
    }

    /// <summary>
    /// Standard opcodes of the line number program.
    /// </summary>
    public enum DwarfStandardOpecode : byte
    {
        DW_LNS_copy = 1,
        DW_LNS_advance_pc = 2,
        DW_LNS_advance_line = 3,
        DW_LNS_set_file = 4,
        DW_LNS_set_column = 5,
        DW_LNS_negate_stmt = 6,
        DW_LNS_set_basic_block = 7,
        DW_LNS_const_add_pc = 8,
        DW_LNS_fixed_advance_pc = 9,
        DW_LNS_set_prologue_end = 10,
        DW_LNS_set_epilogue_begin = 11,
        DW_LNS_set_isa = 12,
    }

    /// <summary>
    /// The standard opcodes under the names the decoder uses.
    /// </summary>
    public enum LNS : byte
    {
        Copy = 1,
        AdvancePC = 2,
        AdvanceLine = 3,
        SetFile = 4,
        SetColumn = 5,
        NegateStmt = 6,
        SetBasicBlock = 7,
        ConstAddPC = 8,
        FixedAdvancePC = 9,
        SetPrologueEnd = 10,
        SetEpilogueBegin = 11,
        SetISA = 12,
    }

    /// <summary>
    /// Extended opcodes of the line number program.
    /// </summary>
    public enum DwarfExtendedOpecode : byte
    {
        DW_LNE_end_sequence = 1,
        DW_LNE_set_address = 2,
        DW_LNE_define_file = 3,
        DW_LNE_set_discriminator = 4,
    }

    /// <summary>
    /// This suite's extended opcodes, in the user range of the line number program.
    /// </summary>
    public enum NyasmDwarfExtendedOpecode : byte
    {
        DW_LNE_miviria_user_data_begin = 0x81,
        DW_LNE_miviria_user_data_end = 0x82,
        DW_LNE_miviria_macro_name = 0x83,
        DW_LNE_miviria_macro_enter = 0x84,
        DW_LNE_miviria_macro_leave = 0x85,
        DW_LNE_miviria_add_tag = 0x86,
    }

    /// <summary>
    /// The extended opcodes, standard and this suite's, under the names the decoder uses.
    /// </summary>
    public enum LEX : byte
    {
        EndSequence = 1,
        SetAddress = 2,
        DefineFile = 3,
        SetDescriminator = 4,
        MiviriaUserDataBegin = 0x81,
        MiviriaUserDataEndV2 = 0x82,
        MiviriaMacroName = 0x83,
        MiviriaMacroEnter = 0x84,
        MiviriaMacroLeave = 0x85,
        MiviriaAddrTag = 0x86,
    }
}

namespace Quaneno.ElfFormat.LibDwarf
{
    /// <summary>
    /// DW_ATE encodings of a base type.
    /// </summary>
    public enum ATEType : uint
    {
        DW_ATE_address = 0x1,
        DW_ATE_boolean = 0x2,
        DW_ATE_complex_float = 0x3,
        DW_ATE_float = 0x4,
        DW_ATE_signed = 0x5,
        DW_ATE_signed_char = 0x6,
        DW_ATE_unsigned = 0x7,
        DW_ATE_unsigned_char = 0x8,
        DW_ATE_signed_fixed = 0xd,
        DW_ATE_unsigned_fixed = 0xe,
    }
}
