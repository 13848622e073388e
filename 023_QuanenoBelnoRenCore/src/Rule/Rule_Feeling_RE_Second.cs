/*
 * Narrows Rule_Feeling_RE_First to a single mask and flag pair chosen at construction, defaulting
 * to 0b11111111 and false. MASK_ACTION reads Mask and ComplementSet each time it is accessed, so
 * the inherited Excuse uses them.
 */
using System.Collections.Generic;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Feeling_RE_Second : Rule_Feeling_RE_First
    {
        protected override List<System.Tuple<byte, bool>> MASK_ACTION => new List<System.Tuple<byte, bool>>
        {
            System.Tuple.Create(this.Mask, this.ComplementSet)
        };

        protected byte Mask { get; }

        protected bool ComplementSet { get; }

        public Rule_Feeling_RE_Second(Dictionary<RegisterTypes, List<bool>> registerStatus, ConvertConfig config, byte mask = 0b11111111, bool complementSet = false)
            : base(registerStatus, config)
        {
            this.Mask = mask;
            this.ComplementSet = complementSet;
        }
    }
}
