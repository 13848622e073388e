/*
 * Compiles a whole-register copy between two 8-bit registers into one M_QCI_VarToVar macro call in
 * 8-bit mode, ending with FirmwareApi.NotRandom.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl {
    /// <summary>
    ///  8Bit圧に8Bit圧全体を代入
    /// </summary>
    class AssignReg8ToReg8 : AbstractSingleOperandAssignCommand {
        public AssignReg8ToReg8 ()
        {
        }

        protected override SymbolType RequiredSourceOpType {
            get { return SymbolType.Register8Bit; }
        }

        protected override SymbolType RequiredTargetOpType {
            get { return SymbolType.Register8Bit; }
        }

        public override IOperandCommand CreateInstance (IExpression ex)
        {
            // Both sides must be SingleVariableExpression, or the casts leave null and the Op
            // access throws.
            return new AssignReg8ToReg8 () {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        public override INyasmCode Codegen (IServiceProvider provider)
        {
            // Both registers are looked up under name plus "l" just to obtain their pages. The
            // macro gets the target page and name, then the source page and name, then the
            // NotRandom flag.
            var regsvc = provider.GetService<Services.IRegisterService> ();            
            var reg1 = regsvc.GetRegisterByName (TargetOp.RegisterValue + "l");
            var reg2 = regsvc.GetRegisterByName (SourceOp.RegisterValue + "l");

            return new NyasmCommand ("M_QCI_VarToVar", FirmwareApi.Var8Bit, reg1.Page.AsExpression (),
                    TargetOp.RegisterValue.AsExpression (), reg2.Page.AsExpression (), SourceOp.RegisterValue.AsExpression (), FirmwareApi.NotRandom
            );
        }
    }
}
