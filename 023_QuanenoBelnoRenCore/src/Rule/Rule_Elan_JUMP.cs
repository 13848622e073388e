/*
 * Passes jump instructions to the body's JumpAddressChange, whose result becomes the rule's
 * result.
 */
using Quaneno.Core;

namespace Quaneno.BelnoRen.Core.Rule
{
    internal class Rule_Elan_JUMP : IConvertRule
    {
        protected AbstractElanBody Body { get; }

        public Rule_Elan_JUMP(AbstractElanBody body)
        {
            Body = body;
        }

        public bool Excuse(Instruction instruction)
        {
            return Body.JumpAddressChange(instruction);
        }
    }
}
