/*
 * Builds the byte images of DWARF debugging information entries, with one class for each entry
 * kind: compilation unit, pointer, structure, extern symbol, subprogram name, subprogram with
 * address range, and two variable shapes. In each class, CreateAbbrevItem fixes the tag and the
 * ordered attribute and form list. WriteData must emit values in exactly that order so a reader
 * decoding by the abbreviation stays aligned. GetDataLength predicts how many bytes WriteData
 * produces. Symbol-bound values are written as four placeholder bytes right after AddRel records
 * the current stream position and a symbol index, which ties each slot to a relocation.
 */
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.DwarfFormat;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Quaneno.Assembly.Asm.BinFile.DwarfDie {
    /// <summary>
    /// https://dwarfstd.org/doc/DWARF5.pdf
    /// </summary>
    class CompilationUnitDie : DieWriter {
        /// <summary>
        /// Every string starts empty rather than null because Encoding.UTF8.GetByteCount throws on
        /// a null string. An empty string still costs its one terminator byte in GetDataLength.
        /// </summary>
        public CompilationUnitDie() {
            Producer = "";
            CompDir = "";
            Name = "";
            AsmVersion = "";
            HostTool = "";
            BuildDate = "";
        }

        /// <summary>
        /// Only this section's SymIdx is used, as the relocation target of the four-byte
        /// DW_AT_ranges slot, so it must be set before WriteData runs.
        /// </summary>
        public Section DebugRange { set; private get; } //for Die MAIN section  ( Base Address ) 
        public Section DebugLine { set; private get; } //for Die MAIN section    ( file name ) 
        /// <summary>
        /// Written directly as the four-byte DW_AT_stmt_list value in the slot relocated against
        /// DebugLine's symbol, unlike the DW_AT_ranges slot, which always holds zero.
        /// </summary>
        public int StmtListOffset { set; get; } //for Die MAIN section	 ( Prot file address ) 
        public string Name { set; get; } // main function file name.
        public string CompDir { set; get; }
        public string Producer { set; get; }
        public string AsmVersion { get; set; }
        public string HostTool { get; set; }
        public string BuildDate { get; set; }
        public DwarfLang Language { set; get; } //Language

        /// <summary>
        /// Attribute order here is the order WriteData writes values; the last three entries add
        /// the assembler version, host tool and build date strings.
        /// </summary>
        public override AbbrevItem CreateAbbrevItem() {
            var abbrev = new AbbrevItem { Tag = DwarfTag.DW_TAG_compile_unit, HasChildren = true };
            abbrev.Add(DwarfAttrName.DW_AT_ranges, DwarfForm.DW_FORM_sec_offset);   //uhalfword //Range
            abbrev.Add(DwarfAttrName.DW_AT_name, DwarfForm.DW_FORM_string);                //string
            abbrev.Add(DwarfAttrName.DW_AT_comp_dir, DwarfForm.DW_FORM_string);            //string
            abbrev.Add(DwarfAttrName.DW_AT_stmt_list, DwarfForm.DW_FORM_sec_offset);       //uhalfword
            abbrev.Add(DwarfAttrName.DW_AT_producer, DwarfForm.DW_FORM_string);            //string
            abbrev.Add(DwarfAttrName.DW_AT_language, DwarfForm.DW_FORM_data2);             //uhalf
            abbrev.Add(DwarfAttrName.DW_AT_ny_asm_version, DwarfForm.DW_FORM_string);
            abbrev.Add(DwarfAttrName.DW_AT_ny_host_tool, DwarfForm.DW_FORM_string);
            abbrev.Add(DwarfAttrName.DW_AT_ny_build_date, DwarfForm.DW_FORM_string);
            return abbrev;
        }

        protected override int GetDataLength() {
            // Two four-byte section offsets (8), the two-byte language (2) and one terminator for
            // each of the six strings (6) give the fixed 16. With Name "a.s" and every other
            // string empty, the total is 16 + 3 = 19.
            return 4 * 4 + Encoding.UTF8.GetByteCount(Name) + Encoding.UTF8.GetByteCount(CompDir) + Encoding.UTF8.GetByteCount(Producer)
                + Encoding.UTF8.GetByteCount(AsmVersion) + Encoding.UTF8.GetByteCount(HostTool) + Encoding.UTF8.GetByteCount(BuildDate);
        }

        protected override void WriteData(BinaryWriter writer) {
            // AddRel must run before the write because it records the stream position where the
            // four placeholder bytes land.
            AddRel((int)writer.BaseStream.Position, DebugRange.SymIdx); // DIE.MAIN.DW_AT_ranges
            writer.Write(0);
            WriteString(writer, Name);       // file name
            WriteString(writer, CompDir);    // work path
            AddRel((int)writer.BaseStream.Position, DebugLine.SymIdx); // DIE.MAIN.DW_AT_stmt_list
            writer.Write(StmtListOffset);
            WriteString(writer, Producer);
            // The cast to ushort writes exactly two bytes, matching DW_FORM_data2.
            writer.Write((ushort)Language);
            WriteString(writer, AsmVersion);
            WriteString(writer, HostTool);
            WriteString(writer, BuildDate);
        }
    }

    [DebuggerDisplay("CPointerDie {AddressClass}")]
    class CPointerDie : DieWriter {
        /// <summary>
        /// Written as a single byte, so only the low byte of the value reaches the output.
        /// </summary>
        public CPointerType AddressClass;
        public byte ByteSize;

        /// <summary>
        /// The tag is pointer_type and the attributes describe a pointer; both data1 forms match
        /// the two bytes written below.
        /// </summary>
        public override AbbrevItem CreateAbbrevItem() {
            var abbrev = new AbbrevItem { Tag = DwarfTag.pointer_type, HasChildren = true };
            abbrev.Add(DwarfAttrName.DW_AT_address_class, DwarfForm.DW_FORM_data1);      //ubyte              //PointerType
            abbrev.Add(DwarfAttrName.DW_AT_byte_size, DwarfForm.DW_FORM_data1);            //ubyte
            return abbrev;
        }

        protected override int GetDataLength() {
            return 2;
        }

        protected override void WriteData(BinaryWriter writer) {
            writer.Write((byte)AddressClass);
            writer.Write(ByteSize);
        }
    }

    [DebuggerDisplay("CStructDie {Name}")]
    class CStructDie : DieWriter {
        /// <summary>
        /// Must be non-null before GetDataLength runs, since its UTF-8 byte count is taken
        /// directly.
        /// </summary>
        public string Name;

        public override AbbrevItem CreateAbbrevItem() {
            var abbrev = new AbbrevItem { Tag = DwarfTag.DW_TAG_structure_type, HasChildren = true };
            abbrev.Add(DwarfAttrName.DW_AT_name, DwarfForm.DW_FORM_string);            //string
            return abbrev;
        }

        protected override int GetDataLength() {
            // The added 1 is the terminator of the single DW_FORM_string value.
            return Encoding.UTF8.GetByteCount(Name) + 1;
        }

        protected override void WriteData(BinaryWriter writer) {
            WriteString(writer, Name);
        }
    }

    /// <summary>
    /// Reference DIE: extern C Symbol
    /// </summary>
    [DebuggerDisplay("CSymbolDie {Name}")]
    class CSymbolDie : DieWriter {
        public string Name;
        /// <summary>
        /// Written raw as the one-byte DW_FORM_flag value.
        /// </summary>
        public byte External;        // 1:global, 0:local    attribute:external
        /// <summary>
        /// Each entry fills four bytes of the location block. Positive entries are symbol indices
        /// that get a relocation; any other value becomes a literal -1.
        /// </summary>
        public List<int> SymbolIndexList;	//location
        public string LinkageName; //linkage
        public byte Size; // size of variable
        public string DeclFile; //file            
        public int DeclLine; // line number

        public override AbbrevItem CreateAbbrevItem() {
            var abbrev = new AbbrevItem { Tag = DwarfTag.DW_TAG_variable, HasChildren = true };
            abbrev.Add(DwarfAttrName.DW_AT_name, DwarfForm.DW_FORM_string);    //string       //DW_AT_name       
            abbrev.Add(DwarfAttrName.DW_AT_external, DwarfForm.DW_FORM_flag);  //flag        //DW_AT_external
            abbrev.Add(DwarfAttrName.DW_AT_location, DwarfForm.DW_FORM_block1); //block1         
            abbrev.Add(DwarfAttrName.DW_AT_linkage_name, DwarfForm.DW_FORM_string); //string       //linkage
            abbrev.Add(DwarfAttrName.DW_AT_byte_size, DwarfForm.DW_FORM_data1);        // size of variable
            abbrev.Add(DwarfAttrName.DW_AT_decl_file, DwarfForm.DW_FORM_string);          //file
            abbrev.Add(DwarfAttrName.DW_AT_decl_line, DwarfForm.DW_FORM_data4);     //data // line number
            return abbrev;
        }

        protected override int GetDataLength() {
            // The fixed 10 bytes are three string terminators, the External flag, the block length
            // byte, Size and the four-byte DeclLine. For two symbols, Name "x", LinkageName "_x"
            // and an empty DeclFile: 10 + 1 + 8 + 2 + 0 = 21.
            return 10 + Encoding.UTF8.GetByteCount(Name) + SymbolIndexList.Count * 4 + Encoding.UTF8.GetByteCount(LinkageName) + Encoding.UTF8.GetByteCount(DeclFile);
        }

        protected override void WriteData(BinaryWriter writer) {
            WriteString(writer, Name);
            writer.Write(External);
            // DW_FORM_block1 starts with a one-byte length; three entries give 12, and the cast
            // keeps only the low eight bits of larger products.
            writer.Write((byte)(SymbolIndexList.Count * 4));
            foreach (var item in SymbolIndexList) {
                // Zero and negative entries get no relocation, so their slot keeps the -1 written
                // below.
                if (item > 0) {
                    AddRel((int)writer.BaseStream.Position, item);
                    writer.Write(0);
                } else {
                    writer.Write(-1);
                }
            }
            WriteString(writer, LinkageName);
            writer.Write(Size);
            WriteString(writer, DeclFile);
            writer.Write(DeclLine);
        }
    }

    [DebuggerDisplay("SubprogramAttrDie {Name}")]
    class SubprogramAttrDie : DieWriter {
        public string Name;
        public SubprogramAttrDie(string name) {
            Name = name;
        }
        public override AbbrevItem CreateAbbrevItem() {
            var abbrev = new AbbrevItem { Tag = DwarfTag.DW_TAG_subprogram_attr };
            abbrev.Add(DwarfAttrName.DW_AT_name, DwarfForm.DW_FORM_string);  //DW_AT_name    //string 
            return abbrev;
        }

        protected override int GetDataLength() {
            // One name string plus its terminator is the whole payload.
            return Encoding.UTF8.GetByteCount(Name) + 1;
        }

        protected override void WriteData(BinaryWriter writer) {
            WriteString(writer, Name);
        }
    }
    [DebuggerDisplay("SubprogramDie {Name}")]
    class SubprogramDie : DieWriter {
        public string Name;

        /// <summary>
        /// Supplies two symbol indices: SymIdx for DW_AT_low_pc and SymEndIdx for DW_AT_high_pc.
        /// </summary>
        public ISection TextSection;

        public override AbbrevItem CreateAbbrevItem() {
            var abbrev = new AbbrevItem { Tag = DwarfTag.DW_TAG_subprogram, HasChildren = true };
            abbrev.Add(DwarfAttrName.DW_AT_low_pc, DwarfForm.DW_FORM_addr);                  //protAd
            abbrev.Add(DwarfAttrName.DW_AT_high_pc, DwarfForm.DW_FORM_addr);                 //protAd
            abbrev.Add(DwarfAttrName.DW_AT_name, DwarfForm.DW_FORM_string);                //string
            return abbrev;
        }

        protected override int GetDataLength() {
            // Two four-byte address slots plus the name and its terminator; Name "main" gives 8 +
            // 4 + 1 = 13.
            return 4 * 2 + Encoding.UTF8.GetByteCount(Name) + 1;
        }

        protected override void WriteData(BinaryWriter writer) {
            AddRel((int)writer.BaseStream.Position, TextSection.SymIdx);          // DW_AT_low_pc
            writer.Write(0);
            // high_pc is relocated against the section's end symbol, so it is stored as an address
            // (DW_FORM_addr), not as a length from low_pc.
            AddRel((int)writer.BaseStream.Position, TextSection.SymEndIdx);       // DW_AT_high_pc
            writer.Write(0);
            WriteString(writer, Name);
        }
    }

    [DebuggerDisplay("VariableDie {Name}")]
    class VariableDie : DieWriter {
        public string Name;
        public byte Extern;        // 1:global, 0:local    attribute:external
        /// <summary>
        /// Always given a relocation in WriteData, without the zero-or-negative check that
        /// CSymbolDie applies.
        /// </summary>
        public int SymbolIndex;
        public string LinkageName; //linkage
        public byte ByteSize; //buf size
        public byte EncodingType;	//type  TypeOffset of specific type.		
        /// <summary>
        /// Optional; when null, DW_AT_type is written as 0.
        /// </summary>
        public DieWriter TypeDie;

        // 1. LinkageName means "mangling name" in C++
        public override AbbrevItem CreateAbbrevItem() {
            var abbrev = new AbbrevItem { Tag = DwarfTag.DW_TAG_variable };
            abbrev.Add(DwarfAttrName.DW_AT_name, DwarfForm.DW_FORM_string);                //string   //DW_AT_name
            abbrev.Add(DwarfAttrName.DW_AT_external, DwarfForm.DW_FORM_flag);              //flag    //external
            abbrev.Add(DwarfAttrName.DW_AT_location, DwarfForm.DW_FORM_addr);          //addr
            abbrev.Add(DwarfAttrName.DW_AT_linkage_name, DwarfForm.DW_FORM_string);        //string //linkage
            abbrev.Add(DwarfAttrName.DW_AT_byte_size, DwarfForm.DW_FORM_data1);          //size of variable
            abbrev.Add(DwarfAttrName.DW_AT_encoding, DwarfForm.DW_FORM_data1);         //encoding type
            abbrev.Add(DwarfAttrName.DW_AT_type, DwarfForm.DW_FORM_addr);         //type
            return abbrev;
        }

        protected override int GetDataLength() {
            // The fixed 13 bytes are two string terminators, the external flag, the four-byte
            // location slot, ByteSize, EncodingType and the four-byte type offset: 2 + 1 + 4 + 1 +
            // 1 + 4.
            return 13 + Encoding.UTF8.GetByteCount(Name) + Encoding.UTF8.GetByteCount(LinkageName);
        }

        protected override void WriteData(BinaryWriter writer) {
            WriteString(writer, Name);
            writer.Write(Extern);
            AddRel((int)writer.BaseStream.Position, SymbolIndex);
            writer.Write(0);
            WriteString(writer, LinkageName);   //unuseful
            writer.Write(ByteSize);
            writer.Write(EncodingType);
            // TypeDie.Offset is read at write time, so the value written is whatever Offset the
            // referenced DIE holds when this one is written.
            int typeDieOffset = 0;
            if (TypeDie != null) {
                typeDieOffset = TypeDie.Offset;
            }
            writer.Write(typeDieOffset);
        }
    }

    [DebuggerDisplay("VariableNoLocationDie {Name}")]
    class VariableNoLocationDie : DieWriter {
        public string Name;
        public string LinkageName; //linkage

        // 1. LinkageName means "mangling name" in C++
        public override AbbrevItem CreateAbbrevItem() {
            var abbrev = new AbbrevItem { Tag = DwarfTag.DW_TAG_variable };
            abbrev.Add(DwarfAttrName.DW_AT_name, DwarfForm.DW_FORM_string);                //string   //DW_AT_name
            abbrev.Add(DwarfAttrName.DW_AT_external, DwarfForm.DW_FORM_flag);              //flag    //external
            abbrev.Add(DwarfAttrName.DW_AT_linkage_name, DwarfForm.DW_FORM_string);        //string //linkage
            return abbrev;
        }

        protected override int GetDataLength() {
            // The three fixed bytes are two string terminators and the one-byte external flag.
            return 3 + Encoding.UTF8.GetByteCount(Name) + Encoding.UTF8.GetByteCount(LinkageName);
        }

        protected override void WriteData(BinaryWriter writer) {
            WriteString(writer, Name);
            // DW_AT_external is always written as 0 here, since this type has no field to set it.
            writer.Write((byte)0);
            WriteString(writer, LinkageName);   //unuseful
        }
    }
}
