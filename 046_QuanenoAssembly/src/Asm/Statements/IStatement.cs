/*
 * Parsed statement node that acts on the state stack and the assembling context when processed,
 * and carries a ForceProcess flag.
 */
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.Statements
{
    internal interface IStatement : INode
    {
        bool ForceProcess { get; }

        void Process(StateStack stack, IAssemblingContext context);
    }
}
