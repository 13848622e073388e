/*
 * Accepts every instruction by returning true and emits no replacement instructions.
 */
namespace Quaneno.BelnoRen.Core.Rule
{
    internal class NullConvertRule : IConvertRule
    {
        public bool Excuse(Instruction instruction) => true;
    }
}
