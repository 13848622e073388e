/*
 * Supplies default pins for special usages. The factory returns a new NY6SpecialPinPolicy whatever
 * body it is given, and that policy maps only RESET to PORT4 pin 0.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T.IOPinMappings
{
    internal static class SpecialPinPolicyFactory
    {
        public static ISpecialPinPolicy GetBy(IMaskRom body)
        {
            return new NY6SpecialPinPolicy();
        }
    }

    internal class NY6SpecialPinPolicy : ISpecialPinPolicy
    {
        public PinName DefaultPinFor(Quaneno.QCode.SpecialUsage usage)
        {
            if (usage == NY9TSpecialUsage.RESET)
            {
                return PinName.Get(MicronPort.PORT4, 0);
            }
            else
            {
                // Null means this usage has no default pin.
                return null;
            }
        }
    }
}
