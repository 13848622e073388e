/*
 * Reads the LVD state into a register. Collection resolves the operand and sets Lvd in the program
 * config. Validation requires the always-run callback in the chip body, the LVD option enabled,
 * and an operand of register type. Code generation emits M_QCI_LVDREAD with the register's page
 * and name.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepOpLvd : StepSystemFunction
    {
        public Operand Operand { get; set; }

        public override void collectInformation(IServiceProvider serviceProvider)
        {
            var operandToc = serviceProvider.GetService<IOperandService>();
            var config = serviceProvider.GetService<IProgramConfig>();

            operandToc.findOperand(Operand);
            config.Lvd = true;
        }

        public override void validate(IErrorCollect ec, IServiceProvider serviceProvider)
        {
            var optionService = serviceProvider.GetService<IOptionService>();
            var operandValidator = serviceProvider.GetService<IOperandService>();
            // BuiltIn validator
            if (!optionService.Body.Supports(HardwareFunction.AlwaysRunCallback))
            {
                // The option check runs only when the body supports the callback, so at most one
                // of these two errors is reported. The operand is validated in either case.
                ec.Add(Location, QCodeErrorId.CallbackNotSupported);
            }
            // Custom job validator
            else if (!OptionSwitch.Enabled.Equals(optionService.GetValue(OptionId.LVD)))
            {
                ec.Add(Location, QCodeErrorId.UseCaseNotMatch, OptionId.LVD.QcText());
            }

            operandValidator.validateOperand(ec, Operand);
            ParameterRules.OfType(SymbolType.VALUE_REG).Apply(Operand).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider serviceProvider)
        {
            // The page comes from looking up the operand's register name in the register service,
            // so the operand must be a plain register, as validation requires.
            var ret = new NyasmCommand("M_QCI_LVDREAD", 
                serviceProvider.GetService<IRegisterService>().GetRegisterByName(Operand.RegisterValue).Page.AsExpression(),
                Operand.RegisterValue.AsExpression());
            return ret;
        }

    }
}
