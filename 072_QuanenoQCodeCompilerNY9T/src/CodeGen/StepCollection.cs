/*
 * Gathers every StepPortOutput step in a program into a public list, in the order the model walker
 * visits the steps, by running a walker over the program at construction.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;

namespace Quaneno.QCode.Compiler.NY9T.CodeGen
{
    class StepCollection
    {
        class CollectStepVisitor : QCodeModelWalker
        {
            StepCollection c;

            public CollectStepVisitor(StepCollection c)
            {
                this.c = c;
            }

            /// <summary>
            /// All other step types are ignored.
            /// </summary>
            public override void VisitStep(IQCodeStep step)
            {
                if (step is StepPortOutput)
                {
                    c.portOutputList.Add((StepPortOutput)step);
                }
            }
        }

        /// <summary>
        /// The constructor fills this list once, and the code shown never adds to it again.
        /// </summary>
        public List<StepPortOutput> portOutputList = new List<StepPortOutput>();

        public StepCollection(QCodeProgram prog)
        {
            CollectStepVisitor visitor = new CollectStepVisitor(this);
            prog.Accept(visitor);
        }

    }
}
