using System.Collections.Generic;
using System.IO;

namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// Base of the vendor listings: holds the source image and writes its decoded program, one
    /// line per word in the form "address code ;instruction".
    /// </summary>
    internal abstract class BaseAsm : IAsm
    {
        protected IBinFile BinFile { get; }

        protected BaseAsm(IBinFile binFile)
        {
            BinFile = binFile;
        }

        public abstract bool Generate(StreamWriter sw);

        /// <summary>
        /// The mnemonic followed by its register, constant and bit operands, for example
        /// "BTFSC 0x03,0x2", or just "SLEEP". A DW data word has no instruction text.
        /// </summary>
        public virtual string GenerateInstructionString(Instruction instruction)
        {
            if (instruction.IrType == IrType.DW)
                return string.Empty;

            var operands = new List<string>();
            if (instruction.Register != null) operands.Add($"0x{instruction.Register:X2}");
            if (instruction.Constant != null) operands.Add($"0x{instruction.Constant:X3}");
            if (instruction.Bit != null) operands.Add($"0x{instruction.Bit:X1}");
            return $"{instruction.IrType} {string.Join(",", operands)}".TrimEnd();
        }

        /// <summary>
        /// Writes every source word, for example "0001A\t\t0C2F\t\t;MOVLW 0x02F"; a data word is
        /// shown as DW with its value.
        /// </summary>
        protected bool GenerateBaseAsm(StreamWriter sw)
        {
            for (var pc = 0; pc < BinFile.OriginalInstructions.Count; pc++)
            {
                var instruction = BinFile.OriginalInstructions[pc];
                var text = instruction.IrType == IrType.DW
                    ? $"DW\t0x{instruction.Constant:X4}"
                    : GenerateInstructionString(instruction);
                sw.WriteLine($"{pc:X5}\t\t{instruction.Codes[0]:X4}\t\t;{text}");
            }
            return true;
        }
    }
}
