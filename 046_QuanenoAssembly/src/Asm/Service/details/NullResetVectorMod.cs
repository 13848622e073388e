/*
 * Leaves reset vectors alone: sections keep their requested address and no code is added.
 */
using Quaneno.Assembly.Chips;

#nullable enable
namespace Quaneno.Assembly.Asm.Service.details
{
    class NullResetVectorMod : IResetVectorMod
    {
        public void Reset()
        {
        }

        public void SectionCreatedHook(int address)
        {
        }

        public int SectionCreatingHook(int address)
        {
            return address;
        }
    }
}
