/*
 * Emits code that stores the sum of two REGISTER registers into a third, with FirmwareApi.Var4Bit
 * as the width tag. Besides the Required*Type overrides, it overrides Supports to decide from the
 * expression tree whether an assignment fits this command. Codegen then resolves a page for each
 * of the three registers and builds one M_QCI_VarAddVar command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignRegAddRegToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER; }
        }

        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.REGISTER; }
        }

        public override SymbolType RequiredSourceOp2Type
        {
            get { return SymbolType.REGISTER; }
        }

        /// <summary>
        /// Register names are looked up without a suffix. Each operand is emitted as its page
        /// followed by its name, in the order target, source 1, source 2.
        /// </summary>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var reg = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();

            var dstReg = reg.GetRegisterByName(TargetOp.RegisterValue);
            var src1Reg = reg.GetRegisterByName(SourceOp1.RegisterValue);
            var src2Reg = reg.GetRegisterByName(SourceOp2.RegisterValue);

            return new NyasmCommand("M_QCI_VarAddVar",
                FirmwareApi.Var4Bit,
                CodegenHelper.AsExpression(dstReg.Page), // Pointer
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(src1Reg.Page), // Pointer
                CodegenHelper.AsExpression(SourceOp1.RegisterValue),
                CodegenHelper.AsExpression(src2Reg.Page), // Pointer
                CodegenHelper.AsExpression(SourceOp2.RegisterValue)
                );
        }

        /// <summary>
        /// Decides applicability by walking the assignment. Any failed check returns false
        /// immediately.
        /// </summary>
        public override bool Supports(IExpression expr)
        {
            if (!(expr is AssignExpression))
                return false;

            var lhs = ((AssignExpression)expr).Lhs;
            var rhs = ((AssignExpression)expr).Rhs;

            if (!(lhs is SingleVariableExpression))
                return false;

            // The left side must be a single variable whose operand type is REGISTER. A REGISTER8
            // target is rejected here.
            if ((lhs as SingleVariableExpression).Op.Type != SymbolType.REGISTER)
                return false;

            if (!(rhs is IBinaryOperationExpression))
                return false;

            var exp = (rhs as IBinaryOperationExpression);
            // Only the operand types of the binary right side are checked; both must be REGISTER.
            // For example, a right side with a REGISTER and a Number operand gets past every
            // earlier check but fails here, and returns false.
            return exp.Lhs.Type == SymbolType.REGISTER && exp.Rhs.Type == SymbolType.REGISTER;
        }

    }
}
