/*
 * Read-only Processed flag of a conditional assembly state.
 */
namespace Quaneno.Assembly.Asm.States
{
    internal interface IConditionalState
    {
        bool Processed { get; }
    }
}
