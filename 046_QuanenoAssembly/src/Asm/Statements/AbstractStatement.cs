/*
 * Base for assembler statements. It stores the source location and a child list that starts empty,
 * and leaves Process to subclasses, which act on the state stack and the assembling context.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Asm.Internals;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.Statements
{
    internal abstract class AbstractStatement : IStatement
    {
        protected AbstractStatement(ISrcLoc location)
        {
            Location = location;
            // The list is created here so AppendChildren never meets null, and the private setter
            // means the list instance is never replaced.
            Children = new List<IElement>();
        }


        public abstract void Process(StateStack stack, IAssemblingContext context);


        public virtual bool ForceProcess => false;

        public ISrcLoc Location { get; set; }

        public IList<IElement> Children { get; private set; }


        public void AppendChildren(IElement element)
        {
            Children.Add(element);
        }
    }
}
