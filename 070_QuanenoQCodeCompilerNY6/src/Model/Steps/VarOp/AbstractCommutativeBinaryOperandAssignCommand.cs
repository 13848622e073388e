/*
 * Variant of the binary assignment base for operations whose operands may appear in either order.
 * Supports accepts the required source types written in either order. Once Supports has accepted,
 * CreateInstance normalises the pair so SourceOp1 holds the operand of RequiredSourceOp1Type. The
 * subclass Codegen can then place each operand by its type.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp
{
    abstract class AbstractCommutativeBinaryOperandAssignCommand : AbstractBinaryOperandAssignCommand
    {
        public abstract override SymbolType RequiredSourceOp1Type { get; }
        public abstract override SymbolType RequiredSourceOp2Type { get; }
        public abstract override SymbolType RequiredTargetType { get; }
        public abstract override INyasmCode Codegen(IServiceProvider provider);

        public override bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
            {
                return false;
            }

            var lhs = (expr as AssignExpression).Lhs;
            var rhs = (expr as AssignExpression).Rhs;

            if (!(lhs is SingleVariableExpression))
            {
                return false;
            }
            if ((lhs as SingleVariableExpression).Op.Type != RequiredTargetType)
            {
                return false;
            }

            var biExp = rhs as IBinaryOperationExpression;
            if (biExp == null)
            {
                return false;
            }

            // Accepts both orders: with Port and Reg24 required, both port + reg and reg + port
            // pass.
            return (biExp.Lhs.Type == RequiredSourceOp1Type && biExp.Rhs.Type == RequiredSourceOp2Type)
                || (biExp.Lhs.Type == RequiredSourceOp2Type && biExp.Rhs.Type == RequiredSourceOp1Type);
        }

        public override IOperandCommand CreateInstance(IExpression ex)
        {
            var cmd = (AbstractBinaryOperandAssignCommand)Activator.CreateInstance(this.GetType());
            cmd.TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op;

            var binExp = (ex as AssignExpression).Rhs as IBinaryOperationExpression;
            // Swaps when the written order does not match. For r = reg + port with Op1 Port and
            // Op2 Reg24, Lhs is Reg24, so SourceOp1 takes the port from Rhs. With equal required
            // types the first branch always wins.
            if (binExp.Lhs.Type == RequiredSourceOp1Type && binExp.Rhs.Type == RequiredSourceOp2Type)
            {
                cmd.SourceOp1 = binExp.Lhs;
                cmd.SourceOp2 = binExp.Rhs;
            }
            else
            {
                cmd.SourceOp1 = binExp.Rhs;
                cmd.SourceOp2 = binExp.Lhs;
            }

            return cmd;
        }
    }
}
