/*
 * Compiles writing an immediate 0 or 1 into one bit of an 8-bit register. Validation reports
 * InvalidBitMask for any other value. Code generation resolves the register's high and low halves
 * to get their pages, then passes both halves and the bit index to the bit-write command.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignDataToReg8Bit : AbstractSingleOperandAssignCommand
    {
        protected override SymbolType RequiredTargetOpType => SymbolType.Register8Bit;

        protected override SymbolType RequiredSourceOpType => SymbolType.Immediate;

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (SourceOp.NumberValue != 0 && SourceOp.NumberValue != 1)
                ec.Add(SourceOp.Location, QCodeErrorId.InvalidBitMask);
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var registerService = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<IOptionService>();

            // The halves are looked up by appending h and l to the register name, so a register
            // named R gives Rh and Rl.
            var registerH = registerService.GetRegisterByName(TargetOp.RegisterValue + "h");
            var registerL = registerService.GetRegisterByName(TargetOp.RegisterValue + "l");

            var command = "Xi@n_1";

            // Bit 0 of the value chooses the command: an even value switches to Xi@n_0, and an odd
            // value keeps Xi@n_1.
            if ((SourceOp.NumberValue & 1) == 0)
                command = "Xi@n_0";

            return new NyasmCommand(
                command,
                CodegenHelper.AsPageExpression(registerH.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(registerL.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "L"),
                CodegenHelper.AsExpression(TargetOp.RegisterBitValue));

        }
    }
}
