/*
 * Turns an Elan CdsFile into an assembly listing and into single-instruction text. Generate writes
 * each titled configuration entry as a ";Title : Value" line, then one line per original
 * instruction. Each such line holds the address, the first code word, and the mnemonic with
 * operands rebuilt from the underscore-separated parts of the IrType name.
 * GenerateInstructionString splits the name the same way. Another file type or any exception makes
 * Generate return false, and lines already written stay in the writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.BelnoRen.Core.Elan;

namespace Quaneno.BelnoRen.Core
{
    internal class ElanAsm : BaseAsm
    {
        public ElanAsm(IBinFile binFile) : base(binFile) { }

        public override bool Generate(StreamWriter sw)
        {
            try
            {
                var cdsFile = BinFile as CdsFile;
                if (cdsFile == null) return false;

                foreach (ConfigTypes cType in Enum.GetValues(typeof(ConfigTypes)))
                {
                    if (!string.IsNullOrEmpty(cdsFile.ConfigString(cType).Title))
                    {
                        sw.WriteLine(";" + cdsFile.ConfigString(cType).Title + " : " + cdsFile.ConfigString(cType).Value);
                    }
                }

                for (ushort pc = 0; pc < BinFile.OriginalInstructions.Count; pc++)
                {
                    var instruction = BinFile.OriginalInstructions[pc];

                    // The first part is the mnemonic. BANK, K, R and B parts are filled from the
                    // instruction, and any other part is copied as text.
                    var types = $"{instruction.IrType}".Split('_');

                    // Index 0x1A with code 0x2F3 starts the line as 0001A and 02F3, each followed
                    // by two tabs, then a semicolon.
                    var asmCode = string.Format("{0:X5}\t\t{1:X4}\t\t;", pc, instruction.Codes[0]);
                    for (int i = 0; i < types.Length; i++)
                    {
                        switch (types[i])
                        {
                            case "BANK":
                                // A null operand writes nothing, but the separators added after
                                // the switch still appear.
                                if (instruction.Constant == null) break;
                                asmCode += $"{types[i]}\t0x{instruction.Constant:X3}";
                                break;
                            case "K":
                                if (instruction.Constant == null) break;
                                asmCode += $"0x{instruction.Constant:X3}";
                                break;
                            case "R":
                                if (instruction.Register == null) break;
                                asmCode += $"R{instruction.Register:X2}";
                                break;
                            case "B":
                                if (instruction.Bit == null) break;
                                asmCode += $"0x{instruction.Bit:X1}";
                                break;
                            default:
                                asmCode += types[i];
                                if (types[i].Length > 0 && types[i].Length < 3 && types[i] != "A")
                                    asmCode += "\t";
                                break;
                        }
                        // For parts OP, R, B with register 5 and bit 3, the line ends with OP, two
                        // tabs, R05, two tabs, a comma and 0x3.
                        if (i == 0)
                        {
                            asmCode += "\t";
                            // IrType.DW has the single part DW, so its constant is written here
                            // right after the tab.
                            if (types[i] == "DW")
                            {
                                if (instruction.Constant != null)
                                    asmCode += $"0x{instruction.Constant:X3}";
                            }
                        }
                        else
                        {
                            if (i != types.Length - 1)
                            {
                                asmCode += "\t\t,";
                            }
                        }
                    }
                    sw.WriteLine(asmCode);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        public override string GenerateInstructionString(Instruction instruction)
        {
            if (instruction.IrType == IrType.DW)
                return string.Empty;

            var params2 = new List<string>();
            var types = $"{instruction.IrType}".Split('_').ToList();
            // Starts at 1 because part 0 is the mnemonic. Later parts become comma-separated
            // operands, null operands are dropped rather than left empty, and BANK is copied as
            // plain text.
            for (int i = 1; i < types.Count; i++)
            {
                switch (types[i])
                {
                    case "K":
                        if (instruction.Constant == null) continue;
                        params2.Add($"0x{instruction.Constant:X3}");
                        break;
                    case "R":
                        if (instruction.Register == null) continue;
                        params2.Add($"0x{instruction.Register:X2}");
                        break;
                    case "B":
                        if (instruction.Bit == null) continue;
                        params2.Add($"0x{instruction.Bit:X1}");
                        break;
                    default:
                        params2.Add(types[i]);
                        break;
                }
            }
            // Parts OP, R, B with register 5 and bit 3 give "OP 0x05,0x3", while a one-part name
            // gives the mnemonic followed by a trailing space.
            return types[0] + " " + string.Join(",", params2);
        }
    }
}
