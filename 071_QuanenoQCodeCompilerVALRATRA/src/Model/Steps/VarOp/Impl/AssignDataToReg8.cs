/*
 * Assigns a numeric constant to an 8-bit register by emitting a data-to-variable command in 8-bit
 * mode. Validate reports constants too large for the register, and Codegen emits the value as
 * given.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps.VarOp.Impl
{
    class AssignDataToReg8 : AbstractAssignCommand
    {
        public override SymbolType RequiredTargetType
        {
            get { return SymbolType.REGISTER8; }
        }
        public override SymbolType RequiredSourceType
        {
            get { return SymbolType.NUMBER; }
        }

        public override void Validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            // 255 passes and 256 is reported at the source operand's location; the error is added
            // to the collection, not thrown.
            if (SourceOp.NumberValue > 255)
            {
                ec.Add(SourceOp.Location, QCodeErrorId.REGISTER_VALUE_EXCEED_SIZE);
            }
        }
        public override INyasmCode Codegen(System.IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            var _regSvr = provider.GetService<IRegisterService>();
            // The page is looked up under the register name with an l suffix, so r1 is looked up
            // as r1l, while the command receives the plain name.
            var reg = _regSvr.GetRegisterByName(TargetOp.RegisterValue + "l");
            return new NyasmCommand("M_QCI_DatToVar", FirmwareApi.Var8Bit, reg.Page.AsExpression(), TargetOp.RegisterValue.AsExpression(), SourceOp.NumberValue.AsExpression());
        }
    }
}
