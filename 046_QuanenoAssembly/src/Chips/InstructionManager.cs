/*
 * Builds the instruction set for a chip from an instruction-set name and an IcProfile.
 * GetInstructionSetByName picks one of three loaders by the exact file name. The TelteNix loader
 * reads an embedded XML resource itself and turns each <instruction> element into an
 * addressing-mode object, which it passes through one TelteNixInstructionFixer. The NY816 and
 * generic RISC loaders take macros from XmlChipLoader and pass every instruction through
 * RiscInstructionFixFactory.Wrapper with the mask ROM. The TelteNix path reads the profile's Sfrs
 * group, and the other two read its MaskRom.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Quaneno.Core;
using Quaneno.Assembly.Chips.Instructions.Fixer;
using QUT;
using Quaneno.Audio.Core;
using Quaneno.ElfFormat;
using Quaneno.Tools;
using Quaneno.Assembly.Asm;

namespace Quaneno.Assembly.Chips
{
    static class InstructionManager
    {
        /// <summary>
        /// Names are compared exactly and case-sensitively. Any name other than the two listed goes
        /// to the generic RISC loader, so an unknown name is not rejected here.
        /// </summary>
        public static IInstructionSet GetInstructionSetByName(string name, IcProfile profile)
        {
            if (name == "ISA-TELTENIX.xml")
            {
                return LoadTelteNixInstructionSet(name, profile.Sfrs);
            }
            if(name == "ISA-NY816.xml")
            {
                return LoadNY816InstructionSet(name, profile.MaskRom);
            }
            return LoadRiscFixedInstructionSet(name, profile.MaskRom);
        }

        /// <summary>
        /// Every macro first becomes an NY816Instruction. The list is then wrapped one entry at a
        /// time in the same order, and only this second pass uses body.
        /// </summary>
        private static IInstructionSet LoadNY816InstructionSet(string name, IMaskRom body)
        {
            List<InstructionMacro> insts = XmlChipLoader.LoadInstructionSet(name);
            List<IRiscInstImpl> lstInst = new List<IRiscInstImpl>();
            foreach (InstructionMacro macro in insts)
            {
                IRiscInstImpl ny816 = new NY816Instruction(macro);
                lstInst.Add(ny816);
            }
            RiscInstructionSet riscSet = new RiscInstructionSet(name);

            RiscInstructionFixFactory fixFactory = new RiscInstructionFixFactory();
            foreach(IRiscInstImpl inst in lstInst)
            {
                IRiscInstImpl ny816 = fixFactory.Wrapper(body, inst);
                riscSet.Add(ny816);
            }
            return riscSet;
        }

        /// <summary>
        /// Public, so callers can get the bare instructions before any wrapping. A macro holding
        /// exactly one instruction becomes a RiscInstruction; any other count, zero included,
        /// becomes a RiscInstructionMacro.
        /// </summary>
        public static List<IRiscInstImpl> LoadRiscInstList(string name)
        {
            List<InstructionMacro> insts = XmlChipLoader.LoadInstructionSet(name);
            List<IRiscInstImpl> lstInst = new List<IRiscInstImpl>();
            foreach (InstructionMacro macro in insts)
            {
                IRiscInstImpl inst;
                if (macro.InstList.Count == 1)
                {
                    inst = new RiscInstruction(macro);
                }
                else
                {
                    inst = new RiscInstructionMacro(macro);
                }
                lstInst.Add(inst);
            }
            return lstInst;
        }

        private static IInstructionSet LoadTelteNixInstructionSet(string xmlFileName, MemGroup memGroup)
        {
            XDocument doc;
            // The resource name is the file name with a prefix, so ISA-TELTENIX.xml is read as
            // Quaneno.Assembly.Resource.ISA-TELTENIX.xml. A missing resource throws
            // FileNotFoundException.
            using (Stream fs = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Quaneno.Assembly.Resource." + xmlFileName))
            {
                if (fs == null)
                {
                    throw new FileNotFoundException("instruction set miss " + xmlFileName);
                }
                doc = XDocument.Load(fs);
            }

            // Element names are qualified with the root's namespace, so lookups match whether or
            // not the document declares a default namespace.
            XNamespace ns = doc.Root.Name.Namespace;
            // Only an instruction_set element whose name and type are both "teltenix" is used, and
            // only the first one found. Null is returned when none exists.
            var instructionSetNodeList = doc.Descendants(ns + "instruction_set").Where(
                el => el.Attribute("name") != null && el.Attribute("name").Value == "teltenix"
                    && el.Attribute("type") != null && el.Attribute("type").Value == "teltenix").ToList();
            if (instructionSetNodeList.Count == 0)
            {
                return null;
            }

            XElement instruction_set_node = instructionSetNodeList[0];
            TelteNixInstructionSet teltenix_inst_set = new TelteNixInstructionSet(instruction_set_node.Attribute("name").Value);
            // Descendants also finds <instruction> elements nested at any depth below the set, in
            // document order.
            IEnumerable<XElement> instructions = instruction_set_node.Descendants(ns + "instruction");
            var instFix = new TelteNixInstructionFixer();
            foreach (XElement instruction in instructions)
            {
                // A malformed instruction throws out of this loop, so the whole set fails to load
                // instead of loading in part.
                teltenix_inst_set.Add(ParseTelteNixInstructions(instruction, memGroup, instFix));
            }

            return teltenix_inst_set;
        }

        private static IInstructionSet LoadRiscFixedInstructionSet(string name,IMaskRom body)
        {
            RiscInstructionSet riscSet = new RiscInstructionSet(name);
            List<IRiscInstImpl> lstInst = LoadRiscInstList(name);
            RiscInstructionFixFactory fixFactory = new RiscInstructionFixFactory();
            foreach (IRiscInstImpl inst in lstInst)
            {
                IRiscInstImpl teltenix = fixFactory.Wrapper(body, inst);
                riscSet.Add(teltenix);
            }
            return riscSet;
        }

        /// <summary>
        /// All three attributes, mnemonic, addressing and opcode, are required; a missing one
        /// throws a plain Exception.
        /// </summary>
        static ITelteNixInstruction ParseTelteNixInstructions(XElement instructionNode, MemGroup memGroup,
            Quaneno.Assembly.Chips.Instructions.Fixer.TelteNixInstructionFixer fixer)
        {
            var mnemonicNode = instructionNode.Attribute("mnemonic");
            var addressingNode = instructionNode.Attribute("addressing");
            var opcodeNode = instructionNode.Attribute("opcode");

            if (mnemonicNode == null || addressingNode == null || opcodeNode == null)
            {
                throw new Exception("teltenix <instruction> error");
            }

            string mnemonic = mnemonicNode.Value;
            string addressingMode = addressingNode.Value;
            int opcode = ParseInt(opcodeNode.Value);

            var inst = CreateInstruction(memGroup, mnemonic, addressingMode, opcode);
            // The null check runs on what Fix returns, so any null coming out of Fix is reported
            // as an invalid addressing mode for this mnemonic.
            inst = fixer.Fix(inst);
            if (inst == null)
            {
                throw new Exception(string.Format("instruction {0} has invalid addressing mode: {1}", mnemonic, addressingMode));
            }
            return inst;
        }

        /// <summary>
        /// Text starting with 0x or 0X is trimmed, has the prefix removed and is read as hex, so
        /// "0x1A" gives 26. Any other text is read as decimal, so "26" gives 26. int.Parse throws
        /// FormatException on text that fits neither form.
        /// </summary>
        static int ParseInt(string str)
        {
            if (str.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return int.Parse(str.Trim().ToLower().Replace("0x", ""), System.Globalization.NumberStyles.HexNumber);
            }
            return int.Parse(str);
        }

        /// <summary>
        /// The addressing-mode string is matched exactly and case-sensitively. Only ABSOLUTE,
        /// ABSOLUTE_INDIRECT and ZEROPAGE receive memGroup. An unrecognized mode returns null.
        /// </summary>
        static ITelteNixInstruction CreateInstruction(MemGroup memGroup, string mnemonic, string addressing, int opcode)
        {
            switch (addressing)
            {
                case "ACCUMULATOR": return new TelteNixAccumulatorInstruction(mnemonic, opcode);
                case "ABSOLUTE": return new TelteNixAbsoluteInstruction(mnemonic, opcode, memGroup);
                case "ABSOLUTE_INDIRECT": return new TelteNixAbsoluteIndirectInstruction(mnemonic, opcode, memGroup);
                case "ABSOLUTE_X_INDEXED": return new TelteNixAbsoluteXIndexedInstruction(mnemonic, opcode);
                case "ABSOLUTE_X_INDEXED_INDIRECT": return new TelteNixAbsoluteXIndexedIndirectInstruction(mnemonic, opcode);
                case "ABSOLUTE_Y_INDEXED": return new TelteNixAbsoluteYIndexedInstruction(mnemonic, opcode);
                case "IMMEDIATE": return new TelteNixImmediateInstruction(mnemonic, opcode);
                case "IMPLIED": return new TelteNixImpliedInstruction(mnemonic, opcode);
                case "ZEROPAGE": return new TelteNixZeropageInstruction(mnemonic, opcode, memGroup);
                case "ZEROPAGE_INDIRECT": return new TelteNixZeropageIndirectInstruction(mnemonic, opcode);
                case "ZEROPAGE_X_INDEXED": return new TelteNixZeropageXIndexedInstruction(mnemonic, opcode);
                case "ZEROPAGE_Y_INDEXED": return new TelteNixZeropageYIndexedInstruction(mnemonic, opcode);
                case "ZEROPAGE_X_INDEXED_INDIRECT": return new TelteNixZeropageXIndexedIndirectInstruction(mnemonic, opcode);
                case "ZEROPAGE_INDIRECT_Y_INDEXED": return new TelteNixZeropageIndirectYIndexedInstruction(mnemonic, opcode);
                // INDIRECT_Y_INDEXED builds the same type as ZEROPAGE_INDIRECT_Y_INDEXED.
                case "INDIRECT_Y_INDEXED": return new TelteNixZeropageIndirectYIndexedInstruction(mnemonic, opcode);
                case "RELATIVE": return new TelteNixRelativeInstruction(mnemonic, opcode);
            }
            return null;
        }
    }
}
