/*
 * Emits a key-off command for one IO expander or for all of them. During information collection it
 * also marks the matching per-expander key-pause configuration flags. Hardware ids 0 to 3 each map
 * to one EXPn_KEY_PAUSE flag, and any other id sets nothing. validate requires a given id to be a
 * number naming an enabled expander, and codegen emits either the hardware id or the all-expander
 * constant.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepIoExpKeyOff : Step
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

            // -1 is only an initial value. The single-expander branch overwrites it before the
            // switch reads it.
            int expId = -1;
            // A non-null ExpId that is not a number also falls into the else branch, so it marks
            // flags for every enabled expander.
            if (ExpId != null && ExpId.Type == SymbolType.Number)
            {
                expId = expService.GetHwExpId(ExpId.NumberValue);
                // For example, if software id 2 maps to hardware id 0, EXP0_KEY_PAUSE is set. A
                // hardware id of 4 matches no case and sets nothing.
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
                // Scans software ids 0 to 3 and skips disabled ones. Each enabled id sets the flag
                // for its hardware id, so two ids mapping to the same hardware id set one flag
                // twice.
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

                // The type test guards IsEnabled, so only numeric ids are checked.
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
            // Uses the same selection as the collection phase: null means all expanders, and
            // otherwise GetHwExpId converts the validated software id.
            INyasmExpression expId = FirmwareApi.AllExpander;
            if (ExpId != null)
            {
                expId = CodegenHelper.AsExpression(
                    provider.GetService<IIoExpanderService>().GetHwExpId(ExpId.NumberValue)
                );
            }

            return new NyasmCommand(
                "M_QCI_IoeKeyOff",
                expId
            );
        }
    }
}
