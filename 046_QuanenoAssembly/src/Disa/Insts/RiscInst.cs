using System.Collections.Generic;
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Disa.Insts
{
    /// <summary>
    /// An instruction of a RISC instruction set: one or more 16-bit words (low byte first, the
    /// most significant word first), each holding ROM-bus-width bits. It matches when the fixed
    /// opcode bits agree, and its operands are the bit fields of the instruction set.
    /// </summary>
    internal class RiscInst : IInst
    {
        private readonly IRiscInstruction _inst;
        private readonly int _busWidth;
        private readonly List<Operand> _operands;

        public RiscInst(IRiscInstruction inst, IcProfile profile)
        {
            _inst = inst;
            _busWidth = profile.MaskRom.RomBusWidth;
            _operands = inst.GetOperands() ?? new List<Operand>();
            Name = inst.Mnemonic.ToUpperInvariant();
        }

        public string Name { get; set; }

        protected int WordCount
        {
            get { return _inst.GetWordLength(); }
        }

        public virtual int GetLength()
        {
            return WordCount * 2;
        }

        public virtual bool Match(byte[] data, int offset)
        {
            if (offset + WordCount * 2 > data.Length)
            {
                return false;
            }
            var bits = _busWidth * WordCount;
            var used = bits >= 63 ? -1L : (1L << bits) - 1;
            var mask = _inst.GetOpcodeMask() & used;
            return (ReadCode(data, offset) & mask) == (_inst.Opcode & mask);
        }

        public int GetParamCount()
        {
            return _operands.Count;
        }

        public virtual int GetParam(int index, byte[] data, int offset)
        {
            var operand = _operands[index];
            return (int)((ReadCode(data, offset) >> operand.Offset) & ((1L << operand.Width) - 1));
        }

        public OperandType GetParamType(int index)
        {
            return _operands[index].Type;
        }

        public string FormatParam(int idx, int address, int value)
        {
            return string.Format("0x{0:X}", value);
        }

        /// <summary>
        /// The instruction as one number, the first word in the highest bits.
        /// </summary>
        protected long ReadCode(byte[] data, int offset)
        {
            long code = 0;
            var wordMask = (1 << _busWidth) - 1;
            for (var i = 0; i < WordCount; i++)
            {
                var pos = offset + i * 2;
                var word = pos + 1 < data.Length ? data[pos] | (data[pos + 1] << 8) : 0;
                code = (code << _busWidth) | (uint)(word & wordMask);
            }
            return code;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
