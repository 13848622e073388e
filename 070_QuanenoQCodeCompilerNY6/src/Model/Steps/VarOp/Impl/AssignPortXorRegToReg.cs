using System;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Assigns XOR result to a register variable (rXy = op1(Pxy) XOR op2(rs)).
    /// </summary>
    class AssignPortXorRegToReg : AbstractCommutativeBinaryOperandAssignCommand
    {
        #region Operand Type Requirements
        /// <summary>
        /// Gets the required target operand type.
        /// </summary>
        public override SymbolType RequiredTargetType { get; } = SymbolType.RegisterVariable;

        /// <summary>
        /// Gets the required source op1 type.
        /// </summary>
        public override SymbolType RequiredSourceOp1Type { get; } = SymbolType.PortVariable;

        /// <summary>
        /// Gets the required source op2 type.
        /// </summary>
        public override SymbolType RequiredSourceOp2Type { get; } = SymbolType.RegisterVariable;
        #endregion

        #region IOperandCommand members
        /// <summary>
        /// Generates the NY assembly code.
        /// </summary>
        /// <param name="provider">ServiceProvider.</param>
        /// <returns>INyasmCode instance that represents the NY assembly code.</returns>
        public override INyasmCode Codegen(IServiceProvider provider)
        {
            // Both register operands need their own page, since the target and the source may sit
            // on different pages.
            IRegisterService registerService = provider.GetService<IRegisterService>();
            Register targetRegister = registerService.GetRegisterByName(this.TargetOp.RegisterValue);
            Register sourceRegister = registerService.GetRegisterByName(this.SourceOp2.RegisterValue);
            // The argument order is target page, target register, source port, source page, source
            // register.
            NyasmCommand command = new NyasmCommand("M_QCI_PxXorVar", new INyasmExpression[]{ 
                targetRegister.Page.AsExpression() //PPr
                , this.TargetOp.RegisterValue.AsExpression() //r
                , this.SourceOp1.PortValue.AsExpression() //Pxy
                , sourceRegister.Page.AsExpression() //QPs
                , this.SourceOp2.RegisterValue.AsExpression() //s
            });

            return command;
        }
        #endregion
    }
}
