/*
 * Compiles an assignment of the special register random into an 8-bit register. Supports and
 * CreateInstance select the expression and capture its two operands. CollectInformation sets the
 * config ids those operands require, Validate demands the analog input option, and Codegen emits
 * an 8-bit variable copy from R_SYS_Random.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.IOPinMappings;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps.VarOp.Impl
{
    class AssignRandomToReg8 : IOperandCommand, INY4plusOperandCommand
    {
        public Operand TargetOp { get; set; }
        public Operand SourceOp { get; set; }

        /// <summary>
        /// Works like the 4-bit random forms, except that the target must be an 8-bit register and
        /// the source name must equal random ignoring case; randomh and randoml do not match this
        /// command.
        /// </summary>
        public bool Supports(IExpression expr)
        {
            if (expr is AssignExpression == false) { return false; }

            var lhs = (expr as AssignExpression).Lhs;
            var rhs = (expr as AssignExpression).Rhs;
            if (lhs is SingleVariableExpression == false) { return false; }
            if ((lhs as SingleVariableExpression).Op.Type != SymbolType.RegisterBit8) { return false; }

            if (rhs is SingleVariableExpression == false) { return false; }
            Operand fromOp = (rhs as SingleVariableExpression).Op;

            if (fromOp.Type != SymbolType.SpecialRegister) { return false; }

            return string.Compare("random", fromOp.RegisterValue, true) == 0;

        }

        /// <summary>
        /// Relies on Supports having passed; the casts are not checked.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new AssignRandomToReg8()
            {
                TargetOp = ((ex as AssignExpression).Lhs as Quaneno.QCode.Compiler.Model.SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as Quaneno.QCode.Compiler.Model.SingleVariableExpression).Op,
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            IProgramConfigService pcs = provider.GetService<IProgramConfigService>();

            // Each config id derived from the source or the target operand is marked as set.
            foreach (ConfigId confId in new[] { SourceOp, TargetOp }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                pcs.Set(confId);

            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService os = provider.GetService<IOptionService>();
            IOperandService operandService = provider.GetService<IOperandService>();

            // Reports an undeclared analog input at the source operand's location; no other
            // condition is checked.
            if (os.IsOptionSet(OptionId.AnalogInput) == false)
            {
                ec.Add(SourceOp.Location, QCodeErrorId.SFX_AnalogInpurNotDeclared5);
                return;
            }
        }
        public INyasmCode Codegen(IServiceProvider provider)
        {
            // Uses the 8-bit variant and passes FirmwareApi.IsRandom as the final argument, where
            // the 4-bit random forms pass a count of 1.
            return new NyasmCommand("M_QCI_VarToVar", FirmwareApi.Var8Bit,
                new NyasmIdentifierExpression(TargetOp.RegisterValue),
                new NyasmIdentifierExpression("R_SYS_Random"), FirmwareApi.IsRandom);
        }
    }
}
