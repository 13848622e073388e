/*
 * findOperand maps one Operand to another, and validateOperand reports problems with an operand to
 * the error collector.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IOperandService
    {
        Operand findOperand(Operand op);
        void validateOperand(IErrorCollect ec, Operand operand);
    }
}
