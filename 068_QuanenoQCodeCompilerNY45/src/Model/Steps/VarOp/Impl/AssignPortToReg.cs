/*
 * Reads a whole port into a register and picks one of three commands from the target register's
 * name. All three share the same page, name and port operands, passed through AppendPrecharge.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps.VarOp.Impl
{
    internal class AssignPortToReg : AbstractSingleOperandAssignCommand
    {
        protected override SymbolType RequiredTargetOpType => SymbolType.Register;

        protected override SymbolType RequiredSourceOpType => SymbolType.Port;

        public override INyasmCode Codegen(IServiceProvider provider)
        {
            var register = provider.GetService<IRegisterService>();
            var optionService = provider.GetService<QCode.Compiler.NY45.Services.IOptionService>();
            // Case-insensitive patterns for an x, then digits, then a final h or l, as in X3h or
            // x12L; a name that matches neither falls through to Ri_Px.
            var H = new Regex(@"^x[0-9]+h$", RegexOptions.IgnoreCase);
            var L = new Regex(@"^x[0-9]+l$", RegexOptions.IgnoreCase);

            var nec = new NyasmExpressionCollection();
            var reg = register.GetRegisterByName(TargetOp.RegisterValue);
            nec.Add(new INyasmExpression[]
            {
                CodegenHelper.AsPageExpression(reg.Page),
                CodegenHelper.AsExpression(TargetOp.RegisterValue),
                CodegenHelper.AsExpression(SourceOp.PortValue)
            });

            // A name ends in only one letter, so the two checks never both match: x4h gives XiH_Px
            // and x4l gives XiL_Px.
            if (H.IsMatch(TargetOp.RegisterValue))
                return new NyasmCommand("XiH_Px", AppendPrecharge(nec, provider));

            if (L.IsMatch(TargetOp.RegisterValue))
                return new NyasmCommand("XiL_Px", AppendPrecharge(nec, provider));

            return new NyasmCommand("Ri_Px", AppendPrecharge(nec, provider));
        }
    }
}
