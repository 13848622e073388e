/*
 * Assigns a number to a single register: values above 15 are rejected, and the command emitted is
 * Ri_Data with the register's page, its name and the value.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignDataToReg : AbstractSingleOperandAssignCommand
    {
        protected override SymbolType RequiredTargetOpType => SymbolType.Assignment;

        protected override SymbolType RequiredSourceOpType => SymbolType.Number;

        public override void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            // Values up to 15 pass; anything larger is reported under the HexNumberMax255 id.
            if (SourceOp.NumberValue > 15)
                ec.Add(SourceOp.Location, QCodeErrorId.HexNumberMax255);
        }

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var register = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<QCode.Compiler.NY45.Services.IOptionService>();
            var reg = register.GetRegisterByName(TargetOp.RegisterValue);

            // Only the low four bits are emitted, so a value such as 0x1A, which Validate has
            // already flagged, would become 0x0A.
            return new NyasmCommand("Ri_Data", new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(reg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp.NumberValue & 0x0F)
            });
        }
    }
}
