using System;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Assigns XOR result to a register variable (Rr = op1(Rs) XOR op2(data)).
    /// </summary>
    class AssignRegXorDataToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        #region Operand Type Requirements
        /// <summary>
        /// Gets the required target operand type.
        /// </summary>
        public override SymbolType RequiredTargetType { get; } = SymbolType.RegisterVariable;

        /// <summary>
        /// Gets the required source op1 type.
        /// </summary>
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.RegisterVariable;

        /// <summary>
        /// Gets the required source op2 type.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type { get; }
        #endregion

        #region IOperandCommand members
        /// <summary>
        /// Generates the NY assembly code.
        /// </summary>
        /// <param name="provider">ServiceProvider.</param>
        /// <returns>INyasmCode instance that represents the NY assembly code.</returns>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // For 4-bit registers the name is looked up as it stands, with no "l" suffix, unlike
            // the 8-bit variants.
            IRegisterService registerService = provider.GetService<IRegisterService>();
            Register targetRegister = registerService.GetRegisterByName(this.TargetOp.RegisterValue);
            Register sourceRegister = registerService.GetRegisterByName(this.SourceOp1.RegisterValue);
            // The Var4Bit size argument tells M_QCI_VarXorDat to operate on a 4-bit variable. The
            // remaining arguments are ordered target, source, constant.
            NyasmCommand command = new NyasmCommand("M_QCI_VarXorDat", new INyasmExpression[]{ 
                  FirmwareApi.Var4Bit //Size
                , targetRegister.Page.AsExpression() //QPr
                , this.TargetOp.RegisterValue.AsExpression() //r
                , sourceRegister.Page.AsExpression() //QPs
                , this.SourceOp1.RegisterValue.AsExpression() //s
                , this.SourceOp2.NumberValue.AsExpression() //op3
            });

            return command;
        }
        #endregion
    }
}
