/*
 * Generates a 4-bit increment of a register. The target must be a register, its page is found
 * through the register service, and M_QCI_IncVar gets the width, the page and the register name.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl {
    class RegInc : AbstractUnaryOperationCommand {
        public override INyasmCode Codegen (IServiceProvider provider)
        {
            var regsvc = provider.GetService<Services.IRegisterService> ();
            var reg = regsvc.GetRegisterByName (TargetOp.RegisterValue);

            // A 4-bit increment looks up the register under its plain name, with no suffix.
            return new NyasmCommand ("M_QCI_IncVar", FirmwareApi.Var4Bit, reg.Page.AsExpression (), TargetOp.RegisterValue.AsExpression ());
        }

        public override SymbolType RequiredTargetType {
            get { return SymbolType.Register; }
        }
    }
}
