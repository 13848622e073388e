/*
 * findOperand looks up an Operand from a given one, and validateOperand reports problems into an
 * IErrorCollect.
 */
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY45.Services
{
    interface IOperandService
    {
        Operand findOperand(Operand op);
        void validateOperand(IErrorCollect ec, Operand operand);
    }
}
