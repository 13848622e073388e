using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Disa.Insts
{
    /// <summary>
    /// NY9UP02A: its MPG instruction may carry a stop count in a word put before it (0x340 plus
    /// the count, as NY9UP08A_MpgFix encodes it); such a pair is one MPG whose operand has the
    /// count above the 6-bit address. The mask code alone does not show this, so the chip id
    /// selects this form.
    /// </summary>
    internal class RiscInstNY9UP02A : RiscInst
    {
        private const int StopPrefixMask = 0x3F8;
        private const int StopPrefix = 0x340;

        public RiscInstNY9UP02A(IRiscInstruction inst, IcProfile profile)
            : base(inst, profile)
        {
        }

        private bool IsMpg
        {
            get { return Name == "MPG"; }
        }

        public override int GetLength()
        {
            return base.GetLength() + (_prefixed ? 2 : 0);
        }

        public override bool Match(byte[] data, int offset)
        {
            _prefixed = false;
            if (IsMpg && HasPrefix(data, offset) && base.Match(data, offset + 2))
            {
                _prefixed = true;
                return true;
            }
            return base.Match(data, offset);
        }

        public override int GetParam(int index, byte[] data, int offset)
        {
            if (IsMpg && index == 0 && HasPrefix(data, offset))
            {
                var count = data[offset] & 0x7;
                return (base.GetParam(index, data, offset + 2) & 0x3F) | (count << 6);
            }
            return base.GetParam(index, data, offset);
        }

        private static bool HasPrefix(byte[] data, int offset)
        {
            if (offset + 1 >= data.Length)
            {
                return false;
            }
            var word = data[offset] | (data[offset + 1] << 8);
            return (word & StopPrefixMask) == StopPrefix;
        }

        /// <summary>
        /// Whether the last match took the prefixed form; GetLength follows the last Match.
        /// </summary>
        private bool _prefixed;
    }
}
