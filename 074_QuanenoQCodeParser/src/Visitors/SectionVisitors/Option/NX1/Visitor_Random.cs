/*
 * Reads the Random option as an integer and stores it when it lies between 0 and the current
 * chip's MaximumRandom, inclusive. Any other number is reported as invalid and leaves
 * Options.Random unchanged.
 */
#region

using System;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core.Token;

#endregion

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
    internal class Visitor_Random : OptionItemVisitor
    {
        public Visitor_Random(OptionAndIOPinSectionsVisitor visitor) : base(visitor)
        {
            this.Service.TokenTable.AddRange(new[]
                                              {
                                                  Tokens_Random.Random,

                                              });
        }

        public override void Visit()
        {
            Visit(Random, Tokens_Random.Random);
        }

        private void Random(CodeVariableAssignStatement stmt)
        {
            int val;
            if (GetValue(stmt, out val))
            {
                // The upper bound comes from ParseInfo.CurrentChip, so the same number can be
                // valid on one chip and rejected on another.
                if (val >= 0 && val <= ParseInfo.CurrentChip.MaximumRandom)
                {
                    ParseInfo.Options.Random = val;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }
    }
}
