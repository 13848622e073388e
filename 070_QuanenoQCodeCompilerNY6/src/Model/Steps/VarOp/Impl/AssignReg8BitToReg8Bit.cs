/*
 * Compiles an assignment from one bit of an 8-bit register to one bit of another into a single
 * M_QCI_VarbToVarb macro call in 8-bit mode. Both operands must have the type Register8BitBit.
 */
using System;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl {
    /// <summary>
    /// 8Bit圧に8Bit圧を代入
    /// </summary>
    class AssignReg8BitToReg8Bit : AbstractSingleOperandAssignCommand {
        protected override SymbolType RequiredTargetOpType {
            get { return SymbolType.Register8BitBit; }
        }

        protected override SymbolType RequiredSourceOpType {
            get { return SymbolType.Register8BitBit; }
        }

        public override IOperandCommand CreateInstance (IExpression ex)
        {
            // Both sides are cast to SingleVariableExpression. Any other shape leaves null and
            // makes the Op access throw.
            return new AssignReg8BitToReg8Bit () {
                TargetOp = ((ex as AssignExpression).Lhs as SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as SingleVariableExpression).Op
            };
        }

        public override INyasmCode Codegen (IServiceProvider provider)
        {
            // Pages for both registers come from looking up the register name plus "l". The call
            // passes page, register name and bit index for the target, then the same three for the
            // source.
            var regsvc = provider.GetService<Services.IRegisterService> ();                        
            var reg1 = regsvc.GetRegisterByName (TargetOp.RegisterValue + "l");
            var reg2 = regsvc.GetRegisterByName (SourceOp.RegisterValue + "l");

            return new NyasmCommand ("M_QCI_VarbToVarb", FirmwareApi.Var8Bit, reg1.Page.AsExpression (),
                    TargetOp.RegisterValue.AsExpression (), TargetOp.RegisterBitValue.AsExpression (), 
                    reg2.Page.AsExpression (), SourceOp.RegisterValue.AsExpression (), SourceOp.RegisterBitValue.AsExpression ()
            );
        }
    }
}
