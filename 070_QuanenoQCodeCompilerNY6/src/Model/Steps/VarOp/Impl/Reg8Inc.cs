using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl {
    class Reg8Inc : AbstractUnaryOperationCommand {
        public override INyasmCode Codegen (IServiceProvider provider)
        {
            var regsvc = provider.GetService<Services.IRegisterService> ();
            var reg = regsvc.GetRegisterByName (TargetOp.RegisterValue + "l");

            // Increments the whole 8-bit variable; the page comes from the "l" register and the
            // plain name is passed as the operand.
            return new NyasmCommand ("M_QCI_IncVar", FirmwareApi.Var8Bit, reg.Page.AsExpression (), TargetOp.RegisterValue.AsExpression ());
        }

        public override SymbolType RequiredTargetType {
            get { return SymbolType.Register8Bit; }
        }
    }
} 
