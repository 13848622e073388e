/*
 * Compiles an assignment of the special register randomh into a 4-bit register. Supports decides
 * whether an expression has this shape, and CreateInstance copies its two operands into a new
 * object. CollectInformation then records the configuration the operands need. Validate checks the
 * analog input option, and Codegen emits one firmware variable copy from the random system
 * register.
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
    class AssignRandomHToReg : IOperandCommand, INY4plusOperandCommand
    {
        public Operand TargetOp { get; set; }
        public Operand SourceOp { get; set; }

        /// <summary>
        /// Accepts only lhs = rhs where both sides are single variables, the target is a 4-bit
        /// register and the source is the special register named randomh, compared ignoring case,
        /// so RandomH or RANDOMH also match.
        /// </summary>
        public bool Supports(IExpression expr)
        {
            if (expr is AssignExpression == false) { return false; }

            var lhs = (expr as AssignExpression).Lhs;
            var rhs = (expr as AssignExpression).Rhs;
            if (lhs is SingleVariableExpression == false) { return false; }
            if ((lhs as SingleVariableExpression).Op.Type != SymbolType.RegisterBit4) { return false; }

            if (rhs is SingleVariableExpression == false) { return false; }
            Operand fromOp = (rhs as SingleVariableExpression).Op;

            if (fromOp.Type != SymbolType.SpecialRegister) { return false; }

            return string.Compare("randomh", fromOp.RegisterValue, true) == 0;

        }

        /// <summary>
        /// Expects an expression that Supports accepted; for any other shape an as cast yields null
        /// and the .Op access throws.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new AssignRandomHToReg()
            {
                TargetOp = ((ex as AssignExpression).Lhs as Quaneno.QCode.Compiler.Model.SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as Quaneno.QCode.Compiler.Model.SingleVariableExpression).Op,
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            IProgramConfigService pcs = provider.GetService<IProgramConfigService>();

            // Both operands are mapped to their config ids, possibly several each, and every one
            // is marked as set in the program configuration.
            foreach (ConfigId confId in new[] { SourceOp, TargetOp }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                pcs.Set(confId);

            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService os = provider.GetService<IOptionService>();
            IOperandService operandService = provider.GetService<IOperandService>();

            // Two separate errors are possible: the analog input option is missing, or it is set
            // to 15 or less. Each check returns on failure, so at most one error is reported.
            if (os.IsOptionSet(OptionId.AnalogInput) == false)
            {
                ec.Add(SourceOp.Location, QCodeErrorId.SFX_AnalogInpurNotDeclared5);
                return;
            }

            if ((int)os.GetValue(OptionId.AnalogInput) <= 15)
            {
                ec.Add(SourceOp.Location, QCodeErrorId.SFX_AnalogInpurNotDeclared6);
                return;
            }
        }
        public INyasmCode Codegen(IServiceProvider provider)
        {
            var os = provider.GetService<IOptionService>();
            // Copies one 4-bit unit from the address R_SYS_RANDOM plus 1 into the target register.
            return new NyasmCommand("M_QCI_VarToVar", FirmwareApi.Var4Bit, CodegenHelper.AsExpression(TargetOp.RegisterValue), new NyasmAddExpression(CodegenHelper.AsExpression("R_SYS_RANDOM"), CodegenHelper.AsExpression(1)), CodegenHelper.AsExpression(1));
        }
    }
}
