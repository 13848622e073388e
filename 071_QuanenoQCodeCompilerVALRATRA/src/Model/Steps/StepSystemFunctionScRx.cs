using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    // System Function: ScRx(Op0, Op1, Op2, Op3)
    // Format: 0- to 4-operands
    // Syntax: ScRx = X1, X2, X3, X4
    /// <summary>
    /// Reads the serial control receive data into up to four registers; it needs the serial
    /// control mode option.
    /// </summary>
    internal class StepSystemFunctionScRx : StepSystemFunction
    {
        public Operand Op0 { get; set; }
        public Operand Op1 { get; set; }
        public Operand Op2 { get; set; }
        public Operand Op3 { get; set; }

        private IEnumerable<Operand> operands
        {
            get { return new[] { Op0, Op1, Op2, Op3 }.Where(o => o != null); }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var service = provider.GetService<IOperandService>();
            foreach (var op in operands)
            {
                service.findOperand(op);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            if (!options.IsOptionSet(OptionId.SerialControlMode))
            {
                ec.Add(Location, QCodeErrorId.STEP_OPTION_NOT_SET, OptionId.SerialControlMode.QcText());
            }

            // Targets must be H or HL registers of at most 16 bits, as for ReadRx.
            ParameterRules.Apply(
                ParameterRules.BitsMax(
                    ParameterRules.OfType(SymbolType.RegisterH, SymbolType.RegisterHL),
                    16),
                operands
            ).PopulateTo(ec);
        }

        /// <summary>
        /// The targets are passed in order as page and name pairs and padded to four pairs.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var regService = provider.GetService<IRegisterService>();
            var list = new List<INyasmExpression>();
            foreach (var op in operands)
            {
                if (op.Type == SymbolType.RegisterH)
                {
                    var reg = regService.GetRegisterByName(op.RegisterValue);
                    list.Add(reg.Page.AsExpression());
                    list.Add(op.RegisterValue.AsExpression());
                }
                else if (op.Type == SymbolType.RegisterHL)
                {
                    var regH = regService.GetRegisterByName(op.RegisterValue + 'h');
                    var regL = regService.GetRegisterByName(op.RegisterValue + 'l');
                    list.Add(regL.Page.AsExpression());
                    list.Add((op.RegisterValue + 'l').AsExpression());
                    list.Add(regH.Page.AsExpression());
                    list.Add((op.RegisterValue + 'h').AsExpression());
                }
            }
            while (list.Count < 8)
            {
                list.Add(FirmwareApi.RamPageNoUsed);
                list.Add(FirmwareApi.RamNoUsed);
            }

            return new NyasmCommand(FirmwareApi.ScRx, list);
        }
    }
}
