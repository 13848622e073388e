/*
 * Collects operands from the command's parameter with a RegTupleVisitor and adds them to a new
 * StepSystemFunctionCompRead. Parameter is used without a null check.
 */
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Builders.StepCreators
{
    class CompReadCreator : ICommandStepCreator {
        public Quaneno.QCode.Compiler.IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node) {
            RegTupleVisitor v = new RegTupleVisitor();
            node.Parameter.Accept(v);
            return new StepSystemFunctionCompRead().AddOperands(v.Operands);
        }
    }
}
