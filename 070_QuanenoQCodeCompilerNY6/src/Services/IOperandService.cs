/*
 * Resolves an Operand with FindOperand and checks it with ValidateOperand.
 */
namespace Quaneno.QCode.Compiler.NY6.Services {
    interface IOperandService {
        void FindOperand(Operand op);
        void ValidateOperand(Operand op);
    }
}
