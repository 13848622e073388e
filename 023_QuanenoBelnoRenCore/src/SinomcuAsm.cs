/*
 * Produces listings and instruction text for a Sinomcu S19File by classifying each IrType name
 * with a small regex table into an operand layout: register, constant, register plus bit, or none.
 * Generate prints every original instruction as address, first code word and formatted operands.
 * GenerateInstructionString returns the mnemonic and comma-separated operands. Both use the first
 * entry, in the table's enumeration order, whose pattern matches.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.BelnoRen.Core.Sinomcu;

namespace Quaneno.BelnoRen.Core
{
    internal class SinomcuAsm : BaseAsm
    {
        /// <summary>
        /// Keys select operand layouts. CLRA ends in RA and would match key 2, so its exact entry,
        /// whose key no case handles, keeps it operand-free. BCLR likewise ends in R. Both rely on
        /// these entries being enumerated before key 2.
        /// </summary>
        private readonly Dictionary<int, Regex> regexs = new Dictionary<int, Regex>
        {
            {-1, new Regex("^CLRA$")},
            {0, new Regex("(CALL|GOTO|AI|DW)$")},
            {1, new Regex("(BSET|BCLR)$")},
            {2, new Regex("(AR|R|RA)$")}
        };

        public SinomcuAsm(IBinFile binFile) : base(binFile)
        {
        }

        public override bool Generate(StreamWriter sw)
        {
            try
            {
                if (!(BinFile is S19File)) return false;

                for (ushort index = 0; index < BinFile.OriginalInstructions.Count; index++)
                {
                    var readInstruction = BinFile.OriginalInstructions[index];

                    // Index 5 with code 0x1234 starts the line as 00005 and 1234, each followed by
                    // two tabs, then a semicolon.
                    var buffer = $"{index:X5}\t\t{readInstruction.Codes[0]:X4}\t\t;";

                    var type = -1;
                    foreach (var regex in regexs.Select(regex => new {regex, match = regex.Value.Match(readInstruction.IrType.ToString())}).Where(e => e.match.Success).Select(e => e.regex))
                    {
                        type = regex.Key;
                        break;
                    }

                    switch (type)
                    {
                        case 2:
                            buffer += $"{readInstruction.IrType}\t0x{readInstruction.Register:X2}";
                            break;
                        case 0:
                            buffer += $"{readInstruction.IrType}\t0x{readInstruction.Constant:X3}";
                            break;
                        case 1:
                            // The bit is padded to two hex digits here but to one digit in
                            // GenerateInstructionString.
                            buffer += $"{readInstruction.IrType}\t0x{readInstruction.Register:X2}\t0x{readInstruction.Bit:X2}";
                            break;
                        default:
                            buffer += readInstruction.IrType.ToString();
                            break;
                    }

                    sw.WriteLine(buffer);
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
            // DW returns empty text here, even though Generate prints it with its constant.
            if (instruction.IrType == IrType.DW)
                return string.Empty;

            var ps = new List<string>();

            var type = -1;
            foreach (var regex in regexs.Select(regex => new {regex, match = regex.Value.Match(instruction.IrType.ToString())}).Where(e => e.match.Success).Select(e => e.regex))
            {
                type = regex.Key;
                break;
            }

            switch (type)
            {
                case 2:
                    ps.Add($"0x{instruction.Register:X2}");
                    break;
                case 0:
                    ps.Add($"0x{instruction.Constant:X3}");
                    break;
                case 1:
                    ps.Add($"0x{instruction.Register:X2}");
                    ps.Add($"0x{instruction.Bit:X1}");
                    break;
            }

            // A register-plus-bit name with register 0x1F and bit 2 returns the name, a space,
            // then 0x1F,0x2.
            return $"{instruction.IrType} {string.Join(",", ps)}";
        }
    }
}
