/*
 * Compiles an assignment of the special register randoml into a 4-bit register, through the same
 * Supports, CreateInstance, CollectInformation, Validate and Codegen sequence as the randomh
 * command. It differs from that form in two ways: it reads the random system register with no
 * offset, and it only requires that the analog input option be declared, with no minimum value.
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
    class AssignRandomLToReg : IOperandCommand, INY4plusOperandCommand
    {
        public Operand TargetOp { get; set; }
        public Operand SourceOp { get; set; }

        /// <summary>
        /// Matches lhs = rhs with a 4-bit register target and a special register source named
        /// randoml, compared ignoring case.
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

            return string.Compare("randoml", fromOp.RegisterValue, true) == 0;

        }

        /// <summary>
        /// Relies on Supports having passed; the as casts are not checked, so any other expression
        /// shape throws on .Op.
        /// </summary>
        public IOperandCommand CreateInstance(IExpression ex)
        {
            return new AssignRandomLToReg()
            {
                TargetOp = ((ex as AssignExpression).Lhs as Quaneno.QCode.Compiler.Model.SingleVariableExpression).Op,
                SourceOp = ((ex as AssignExpression).Rhs as Quaneno.QCode.Compiler.Model.SingleVariableExpression).Op,
            };
        }

        public void CollectInformation(IServiceProvider provider)
        {
            IProgramConfigService pcs = provider.GetService<IProgramConfigService>();

            // Every config id derived from either operand is set in the program configuration.
            foreach (ConfigId confId in new[] { SourceOp, TargetOp }.SelectMany(o => TempRegisterHelper.GetConfigId(o)))
            {
                pcs.Set(confId);

            }
        }

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            IOperandService operandService = provider.GetService<IOperandService>();
            IOptionService os = provider.GetService<IOptionService>();
            // Only the presence of the analog input option is checked here; its value is not
            // compared.
            if (os.IsOptionSet(OptionId.AnalogInput) == false)
            {
                ec.Add(SourceOp.Location, QCodeErrorId.SFX_AnalogInpurNotDeclared5);
            }
        }
        public INyasmCode Codegen(IServiceProvider provider)
        {
            // Emits a one-unit 4-bit copy from r_sys_random itself, with no address offset, into
            // the target register.
            return new NyasmCommand("M_QCI_VarToVar", FirmwareApi.Var4Bit, new NyasmIdentifierExpression(TargetOp.RegisterValue), new NyasmIdentifierExpression("r_sys_random"), CodegenHelper.AsExpression(1));
        }
    }
}
