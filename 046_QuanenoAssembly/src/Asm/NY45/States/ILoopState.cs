/*
 * A loop state that is expanded against an assembling context.
 */
namespace Quaneno.Assembly.Asm.NY45.States
{
    interface ILoopState
    {
        void Expand(IAssemblingContext context);
    }
}
