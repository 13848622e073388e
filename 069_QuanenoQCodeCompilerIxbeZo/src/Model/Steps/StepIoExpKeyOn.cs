/*
 * Emits a key-on command for one IO expander or for all of them. While collecting information, it
 * marks the same per-expander EXPn_KEY_PAUSE configuration flags as the key-off step does. The
 * flag is chosen by hardware id 0 to 3, and any other hardware id leaves the configuration
 * untouched. validate checks that a given ExpId is a number naming an enabled expander. codegen
 * then converts it to a hardware id or emits the all-expander constant.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepIoExpKeyOn : Step
    {
        public Operand ExpId { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            if (ExpId != null)
            {
                provider.GetService<IOperandService>().FindOperand(ExpId);
            }

            IProgramConfigService configService = provider.GetService<IProgramConfigService>();
            IIoExpanderService expService = provider.GetService<IIoExpanderService>();
            // This is a placeholder only. The single-expander branch assigns it before switching
            // on it.
            int expId = -1;
            // Both a null ExpId and a non-numeric one take the all-expanders branch below.
            if (ExpId != null && ExpId.Type == SymbolType.Number)
            {
                expId = expService.GetHwExpId(ExpId.NumberValue);
                // For example, if GetHwExpId maps software id 1 to hardware id 3, EXP3_KEY_PAUSE
                // is set.
                switch (expId)
                {
                    case 0:
                        configService.Set(ConfigId.EXP0_KEY_PAUSE);
                        break;
                    case 1:
                        configService.Set(ConfigId.EXP1_KEY_PAUSE);
                        break;
                    case 2:
                        configService.Set(ConfigId.EXP2_KEY_PAUSE);
                        break;
                    case 3:
                        configService.Set(ConfigId.EXP3_KEY_PAUSE);
                        break;
                }
            }
            else // operation apply to all exp.
            {
                // Walks software ids 0 to 3, skipping any that are not enabled. With expanders 0
                // and 2 enabled, only the flags for their two hardware ids are set.
                for (int i = 0; i < 4; i++) // loop exp id
                {
                    if (!expService.IsEnabled(i))
                    {
                        continue;
                    }

                    switch (expService.GetHwExpId(i))
                    {
                        case 0:
                            configService.Set(ConfigId.EXP0_KEY_PAUSE);
                            break;
                        case 1:
                            configService.Set(ConfigId.EXP1_KEY_PAUSE);
                            break;
                        case 2:
                            configService.Set(ConfigId.EXP2_KEY_PAUSE);
                            break;
                        case 3:
                            configService.Set(ConfigId.EXP3_KEY_PAUSE);
                            break;
                    }
                }
            }
        }

        public override void validate(IServiceProvider serviceProvider)
        {
            if (ExpId != null)
            {
                serviceProvider.GetService<IOperandService>().ValidateOperand(serviceProvider, ExpId);
                IErrorCollect error = serviceProvider.GetService<IErrorCollect>();
                ParameterRules.Apply(
                    ParameterRules.OfType(
                        SymbolType.Number
                        ), ExpId).PopulateTo(error);

                // This guard keeps IsEnabled from seeing a non-numeric operand, which has already
                // been reported by the type rule above.
                if (ExpId.Type == SymbolType.Number)
                {
                    if (!serviceProvider.GetService<IIoExpanderService>().IsEnabled(ExpId.NumberValue))
                    {
                        error.Add(ExpId.Location, QCodeErrorId.OptionValueIsInvalid, $"IO Expander {ExpId.NumberValue}");
                    }
                }
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // AllExpander covers the case with no id. Otherwise this relies on validate having
            // ensured ExpId is a number before it is mapped to a hardware id.
            INyasmExpression expId = FirmwareApi.AllExpander;
            if (ExpId != null)
            {
                expId = CodegenHelper.AsExpression(
                    provider.GetService<IIoExpanderService>().GetHwExpId(ExpId.NumberValue)
                );
            }

            return new NyasmCommand(
                "M_QCI_IoeKeyOn",
                expId
            );
        }
    }
}
