/*
 * Lets an existing instruction decoder recognise bitwise-inverted input: Match and GetParam
 * complement up to 8 bytes from the offset into a new buffer and hand it to the wrapped
 * instruction at offset 0, while everything else is forwarded unchanged.
 */
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Disa.Insts
{
    /// <summary>
    /// Extends an IInst to invert the data as it arrives.
    /// </summary>
    class InvertInst : IInst
    {
        /// <summary>
        /// The wrapped instruction; every member defers to it.
        /// </summary>
        readonly IInst _inst;

        public InvertInst(IInst inst)
        {
            this._inst = inst;
           
        }

        public int GetLength()
        {
            return _inst.GetLength();
        }

        public bool Match(byte[] data, int offset)
        {
            // The window is fixed at 8 bytes; with only 3 bytes left in data, d[3..7] stay zero
            // rather than inverted.
            byte[] d = new byte[8];
            for (int p = 0; p < 8 &&(p + offset) < data.Length; p++) {
                // Each byte is complemented, so 0x0F becomes 0xF0.
                d[p] = (byte)~data[offset + p];
            }
            return _inst.Match(d, 0);
        }
        #region IInst Members


        public string Name
        {
            get { return _inst.Name; }
            set { _inst.Name = value; }
        }

        public int GetParamCount()
        {
            return _inst.GetParamCount();
        }
        public int GetParam(int index, byte[] data, int offset)
        {
            // Same inverted window as Match, so operand values come from the complemented bytes.
            byte[] d  = new byte[8];
            for (int p = 0; p < 8 && (p + offset) < data.Length; p++)
            {
               d[p] = (byte)~data[offset +p];
            }
            return _inst.GetParam(index, d, 0);
        }

        public OperandType GetParamType(int index)
        {
            return _inst.GetParamType(index);
        }

        public string FormatParam(int idx, int address, int value)
        {
            return _inst.FormatParam(idx, address, value);
        }
        #endregion
        public override string ToString()
        {
            return _inst.ToString();
        }
    }
}
