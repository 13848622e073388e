/*
 * Hooks taking an address before and after section creation, plus a Reset entry point.
 */
namespace Quaneno.Assembly.Asm.Service
{
    internal interface IResetVectorMod
    {
        int SectionCreatingHook(int address);

        void SectionCreatedHook(int address);

        void Reset();
    }
}
