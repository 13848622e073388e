/*
 * Visitor contract with one method, visit, which takes a Step.
 */
using Quaneno.QCode.Compiler.NY9T.Model.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Model
{
    internal interface StepVisitor
    {
        void visit(Step step);
    }
}
