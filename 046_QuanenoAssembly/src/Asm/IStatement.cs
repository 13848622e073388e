/*
 * A parsed statement that processes itself against the state stack and the assembling context.
 */
using System;
using Quaneno.Assembly.Asm.States;
using Quaneno.Assembly.Asm.Parser;

namespace Quaneno.Assembly.Asm
{
    interface IStatement : INode, IElement
    {
        Boolean ForceProcess { get; }
        void Process(StateStack stack, IAssemblingContext context);
    }
}
