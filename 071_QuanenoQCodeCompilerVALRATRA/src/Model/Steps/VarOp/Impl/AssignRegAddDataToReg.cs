/*
 * Emits code that stores the sum of a REGISTER and a number into a REGISTER. Codegen looks up
 * pages for the target and the source under their plain names. It then builds an M_QCI_VarAddDat
 * command whose first argument is FirmwareApi.Var4Bit.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    internal class AssignRegAddDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        public override SymbolType RequiredSourceOp1Type
        {
            get { return SymbolType.REGISTER; }
        }

        public override SymbolType RequiredSourceOp2Type
        {
            get { return SymbolType.Number; }
        }

        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER; }
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var reg = provider.GetService<IRegisterService>();
            var opt = provider.GetService<IOptionService>();

            // Unlike the REGISTER8 variants, no "l" suffix is appended, so the plain register name
            // is the lookup key.
            var dstReg = reg.GetRegisterByName(TargetOp.RegisterValue);
            var srcReg = reg.GetRegisterByName(SourceOp1.RegisterValue);

            // The argument layout matches AssignReg8AddDataToReg8 except for the width tag and the
            // unsuffixed lookups.
            return new NyasmCommand("M_QCI_VarAddDat",    
                FirmwareApi.Var4Bit, 
                CodegenHelper.AsExpression(dstReg.Page), // Pointer
                CodegenHelper.AsExpression(TargetOp.RegisterValue), 
                CodegenHelper.AsExpression(srcReg.Page), // Pointer
                CodegenHelper.AsExpression(SourceOp1.RegisterValue), 
                CodegenHelper.AsExpression(SourceOp2.NumberValue));

        }

    }
}
