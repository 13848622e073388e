using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// Reads the RFC level into a register; it needs the same RFC options as RFC on and off.
    /// </summary>
    class StepSystemFunctionRfcLevel : StepSystemFunction
    {
        public Operand Operand { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            provider.GetService<IOperandService>().findOperand(Operand);
            provider.GetService<IProgramConfig>().Set(ConfigId.RFC);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var option = provider.GetService<IOptionService>();

            if (!option.IsOptionSet(OptionId.FIRMWARE_RFC) ||
                    !option.IsOptionSet(OptionId.PORT_RFC_IN1) ||
                    !option.IsOptionSet(OptionId.PORT_RFC_OUT))
            {
                ec.Add(Location, QCodeErrorId.ERR_NEED_FIRMWARE, "rfc");
            }

            ParameterRules.Apply(ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.REGISTER, SymbolType.REGISTER8)), Operand).PopulateTo(ec);
        }

        /// <summary>
        /// The target register is passed as page and name pairs.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand(FirmwareApi.RfcLevel, OperandHelper.ToParameters(Operand, provider).ToArray());
        }
    }
}
