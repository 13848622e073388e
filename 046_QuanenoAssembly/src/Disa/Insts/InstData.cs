/*
 * Captures one decoded instruction at a byte offset for output. Its operands are decoded and its
 * bytes copied once in the constructor, so later formatting never touches the source buffer.
 * GetCommentText turns ROM operands into symbol annotations and widens jump targets with the
 * current address where the chip's short-jump width calls for it.
 */
using Quaneno.Assembly.Chips;
using Quaneno.Core;
using System.Text;

namespace Quaneno.Assembly.Disa.Insts
{
    class InstData : IDisaDataImp
    {
        readonly IInst _inst;
        readonly int _addr;
        readonly ISymbolTable _symtab;
        readonly int[] _param;

        byte[] _data;

        public InstData(IInst inst, byte[] data, int offset, ISymbolTable symtab)
        {
            this._inst = inst;
            this._addr = offset;
            this._symtab = symtab;

            int paramCount = inst.GetParamCount();
            this._param = new int[paramCount];
            for (int i = 0; i < paramCount; ++i)
            {
                this._param[i] = inst.GetParam(i, data, offset);
            }

            int length = inst.GetLength();
            this._data = new byte[length];
            for (int i = 0; i < length; ++i)
            {
                // An instruction that runs past the end of data keeps zeros in its missing bytes
                // instead of throwing.
                if (offset + i >= data.Length)
                {
                    break;
                }
                this._data[i] = data[offset + i];
            }
        }

        public string GetName()
        {
            return _inst.Name;
        }

        public int GetAddress()
        {
            return _addr;
        }

        public byte[] GetByteData()
        {
            return _data;
        }

        public int[] GetParams()
        {
            return _param;
        }

        public string GetCommentText(DisaConfig config)
        {
            if (_param.Length == 0) return "";
            var sb = new StringBuilder();

            for (int i = 0; i < _param.Length; ++i)
            {
                if (_inst.GetParamType(i) == OperandType.Rom)
                {
                    int t = _param[i];
                    // For these jumps in word addressing the operand holds only the low
                    // ShortJumpBit bits, so the high bits come from the current word address; e.g.
                    // with 11 bits, highMask is ~0x7FF, and at byte offset 0x1004 (word 0x802) an
                    // operand 0x10 becomes 0x810.
                    if (_inst.Name == "LGOTO" || _inst.Name == "LCALL" ||
                        _inst.Name == "JMP" || _inst.Name == "CALL")
                    {
                        var highMask = ~((1 << (config.ShortJumpBit)) - 1);
                        if (highMask != 0 && config.IsWordAddressing)
                        {
                            t |= highMask & (_addr >> 1);
                        }
                    }

                    // Only the first symbol name at the target is shown, and only when it is
                    // non-empty; targets without a symbol add nothing.
                    if (this._symtab.TryGetSymbolName(t, out var labels) && labels.Count != 0 && labels[0].Length != 0)
                    {
                        sb.AppendFormat("; {0}=0x{1:x}", labels[0], t);
                    }
                }
            }
            return sb.ToString();
        }

        public string FormatParam(int idx)
        {
            return _inst.FormatParam(idx, _addr, _param[idx]);
        }

        public override string ToString()
        {
            return string.Format("{0:x8} {1}", _addr, _inst.Name);
        }
    }
}
