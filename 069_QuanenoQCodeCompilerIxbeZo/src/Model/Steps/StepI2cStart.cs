/*
 * Generates an I2C start command for the software I2C mode, optionally carrying a numeric value or
 * register operands plus a read/write flag. collectInformation resolves each operand. validate
 * rejects the hardware master and SMBus modes and checks the operands against a composed parameter
 * rule. codegen then picks one of three command forms from the operand shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepI2cStart : Step
    {
        /// <summary>
        /// Must be set whenever OpsHighToLow is non-empty, because both parameterised codegen paths
        /// read IsRead.Value to choose I2cRead or I2cWrite.
        /// </summary>
        public BooleanModel IsRead { get; set; }
        /// <summary>
        /// Operands are listed from high to low order. codegenVar reverses them so the emitted
        /// arguments run low to high.
        /// </summary>
        public readonly List<Operand> OpsHighToLow = new List<Operand>();

        public override void collectInformation(IServiceProvider provider)
        {
            var io = provider.GetService<IOperandService>();
            foreach (var op in OpsHighToLow)
            {
                io.FindOperand(op);
            }
        }

        public override void validate(IServiceProvider provider)
        {
            var errorCollector = provider.GetService<IErrorCollect>();
            var i2cMode = ((I2cMode)provider.GetService<IOptionService>().GetValue(OptionId.PHC_MODE));
            // Master and SMBus modes report an invalid option. Any mode other than those and
            // PHC_SOFT is reported as an internal data error.
            if (i2cMode == I2cMode.PHC_I2CMASTER || i2cMode == I2cMode.PHC_SMBus)
            {
                errorCollector.Add(Location, QCodeErrorId.OptionValueIsInvalid, OptionId.PHC_MODE.QcText());
            }
            else if (i2cMode != I2cMode.PHC_SOFT)
            {
                errorCollector.Add(Location, QCodeErrorId.InternalDataError);
            }

            if (OpsHighToLow.Any())
            {
                // A lone number must lie in 0 to 127. Otherwise the operands must be RamBit or
                // Data, with BitsMax applied at 8. An empty list skips these rules entirely.
                ParameterRules.Apply(ParameterRules.BitsMax(
                    ParameterRules.OfType(
                        ParameterRules.Or(
                            ParameterRules.Range(ParameterRules.Count(ParameterRules.OfType(SymbolType.Number), 1), 0, 127)
                            ), SymbolType.RamBit, SymbolType.Data
                        ), 8), OpsHighToLow).PopulateTo(errorCollector);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            if (!OpsHighToLow.Any())
            {
                return codegenNoParam(provider);
            }

            // For example, a single Number operand 80 emits M_QCI_I2CStrByDat with 80 and the
            // flag. Two RamBit operands instead go to codegenVar.
            if (OpsHighToLow.Count == 1 && OpsHighToLow[0].Type == SymbolType.Number)
            {
                return codegenData(provider);
            }

            return codegenVar(provider);
        }

        private INyasmCode codegenNoParam(IServiceProvider provider)
        {
            return new NyasmCommand(
                "M_QCI_I2CStr"
            );
        }

        private INyasmCode codegenData(IServiceProvider provider)
        {
            return new NyasmCommand(
                "M_QCI_I2CStrByDat",
                CodegenHelper.AsExpression(OpsHighToLow.First().NumberValue),
                IsRead.Value ? FirmwareApi.I2cRead : FirmwareApi.I2cWrite
            );
        }

        private INyasmCode codegenVar(IServiceProvider provider)
        {
            var exps = new List<INyasmExpression>();
            foreach (var op in Enumerable.Reverse(OpsHighToLow))
            {
                if (op.Type == SymbolType.RamBit)
                {
                    exps.Add(CodegenHelper.AsExpression(op.RegisterValue));
                }
                else if (op.Type == SymbolType.Data)
                {
                    exps.Add(CodegenHelper.AsExpression(op.RegisterValue + "L"));
                    exps.Add(CodegenHelper.AsExpression(op.RegisterValue + "H"));
                }
            }

            // Pads the list to at least two register arguments before the flag. One RamBit operand
            // R gives R, RamNoUsed, flag. One Data operand D gives DL, DH, flag and needs no
            // padding.
            while (exps.Count() < 2)
            {
                exps.Add(FirmwareApi.RamNoUsed);
            }
            exps.Add(IsRead.Value ? FirmwareApi.I2cRead : FirmwareApi.I2cWrite);

            return new NyasmCommand(
                "M_QCI_I2CStrByVar", exps
            );
        }
    }
}
