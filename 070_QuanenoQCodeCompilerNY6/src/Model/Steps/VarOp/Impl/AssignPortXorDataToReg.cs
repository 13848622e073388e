using System;

using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps.VarOp.Impl
{
    /// <summary>
    /// Assigns XOR result to a register variable (rXy = op1(Pxy) XOR op2(data)).
    /// </summary>
    class AssignPortXorDataToReg : AbstractCommutativeBinaryOperandAssignCommand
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
            // The target register is looked up only to obtain its page. The macro receives the
            // page first and then the register name.
            IRegisterService registerService = provider.GetService<IRegisterService>();
            Register targetRegister = registerService.GetRegisterByName(this.TargetOp.RegisterValue);
            // The argument order is target page, target register, source port, constant. The
            // source port needs no page argument.
            NyasmCommand command = new NyasmCommand("M_QCI_PxXorDat", new INyasmExpression[]{ 
                targetRegister.Page.AsExpression() // PPr 
                , this.TargetOp.RegisterValue.AsExpression() //r
                , this.SourceOp1.PortValue.AsExpression() //Pxy
                , this.SourceOp2.NumberValue.AsExpression() //op3
            });

            return command;
        }
        #endregion
    }
}
