/*
 * Assigns a number to an 8-bit variable, which is addressed as a high register and a low register;
 * values above 0xFF are reported, and an Xi_Data command is emitted.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignDataToReg8 : AbstractSingleOperandAssignCommand
    {
        protected override SymbolType RequiredTargetOpType => SymbolType.Assinment8Bit;

        protected override SymbolType RequiredSourceOpType => SymbolType.Number;

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (SourceOp.NumberValue > 0xFF)
                ec.Add(SourceOp.Location, QCodeErrorId.HexNumberMax255);
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var register = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<QCode.Compiler.NY45.Services.IOptionService>();
            // The halves are looked up with lowercase h and l but emitted with uppercase H and L,
            // each after its own page.
            var regh = register.GetRegisterByName(TargetOp.RegisterValue + "h");
            var regl = register.GetRegisterByName(TargetOp.RegisterValue + "l");

            // Masking with 0xFF keeps the low byte, so an out-of-range 0x1F3 that Validate already
            // reported would emit 0xF3.
            return new NyasmCommand("Xi_Data", new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(regh.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "H"),
                CodegenHelper.AsPageExpression(regl.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue + "L"),
                CodegenHelper.AsExpression(SourceOp.NumberValue & 0xFF)
            });
        }
    }
}
