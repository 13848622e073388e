/*
 * Compiles an unconditional PWM pause command. Its target is chosen from Pin, Channel or AllPio,
 * in that order of priority. collectInformation registers Pin when it is present and marks the
 * PAUSEPWM configuration as used. validate accepts the step when either PWMOUT or PWMPLAY is set,
 * and checks Pin and Channel independently. codegen returns a single M_QCI_PausePWM command with
 * exactly two arguments and no branch paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepSystemFunctionPausePWM : StepSystemFunction, IPwmIoStep
    {
        public Operand Pin
        {
            get;
            set;
        }

        public Operand Channel
        {
            get;
            set;
        }

        public Boolean AllPio
        {
            get;
            set;
        }

        public override void collectInformation(IServiceProvider provider)
        {
            if (this.Pin != null)
            {
                // Pin is looked up only when it is present; Channel and AllPio need no operand
                // lookup.
                provider.GetService<IOperandIncludeExpanderService>().FindOperand(Pin);
            }

            // PAUSEPWM is set every time the step is collected, whatever the selected target is.
            provider.GetService<IProgramConfigService>().Set(ConfigId.PAUSEPWM);
        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect m_svcError = provider.GetService<IErrorCollect>();
            IProgramConfigService m_svcPgmCfg = provider.GetService<IProgramConfigService>();

            // Either of the two composite configurations is enough. The error text names both
            // commands, because only one of them has to be in use.
            if (!m_svcPgmCfg.IsAnySet(CompositeConfigId.PWMOUT, CompositeConfigId.PWMPLAY))
            {
                m_svcError.Add(this.Location, QCodeErrorId.CommandNotUsed, "PlayPWM / PWMOut");
            }

            if (this.Pin != null)
            {
                ParameterRules.Apply(
                        ParameterRules.OfType(SymbolType.Pin), Pin).PopulateTo(m_svcError);

                provider.GetService<IOperandIncludeExpanderService>().ValidateOperand(provider, Pin);
            }

            // The channel must belong to Info.SupportedPlayPwmChannels. Pin and Channel are
            // checked separately, so a step that has both gets both sets of checks.
            if (this.Channel != null)
            {
                ParameterRules.Apply(
                    ParameterRules.IsChannel(Info.SupportedPlayPwmChannels, Info.PlayPwmChannelsText), Channel).PopulateTo(m_svcError);
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // callasm M_QCI_PausePWM pin, channel

            List<INyasmExpression> parameters = new List<INyasmExpression>();

            // Pin takes priority. When Pin is set, Channel and AllPio are ignored even if they are
            // present.
            if (Pin != null)
            {
                if (IoExpanderHelper.IsExpanderPin(Pin.PinValue))
                {
                    Int32 groupIndex;
                    Int32 groupTopIndex;
                    Int32 groupId;

                    provider.GetService<IIoExpanderService>().TryGetCodegenParam(Pin.PinValue.Port, out groupIndex, out groupId);

                    groupTopIndex = IoExpanderHelper.GetHwPwmChannel(Pin.PinValue);

                    // An expander pin becomes 16 plus its group index, followed by its hardware
                    // PWM channel; for example, group index 1 gives 17.
                    parameters.Add(CodegenHelper.AsExpression(16 + groupIndex));
                    parameters.Add(CodegenHelper.AsExpression(groupTopIndex));
                }
                else
                {
                    parameters.Add(CodegenHelper.AsExpression(Pin.PinValue.Port));
                    parameters.Add(CodegenHelper.AsExpression(Pin.PinValue.Feet));
                }
            }
            else if (Channel != null)
            {
                // Channels are numbered from one in the source but emitted from zero, so channel 1
                // becomes 0 and channel 4 becomes 3. FirmwareApi.RamNoUsed fills the second slot.
                parameters.Add(CodegenHelper.AsExpression(Channel.NumberValue - 1));
                parameters.Add(FirmwareApi.RamNoUsed);
            }
            else if (AllPio)
            {
                // AllPio targets every pin through FirmwareApi.AllPio, with RamNoUsed in the
                // second slot.
                parameters.Add(FirmwareApi.AllPio);
                parameters.Add(FirmwareApi.RamNoUsed);
            }
            else
            {
                // With no target at all, the fixed pair 0x0FFF and 0x0 is emitted.
                parameters.Add(CodegenHelper.AsExpression(0x0FFF));
                parameters.Add(CodegenHelper.AsExpression(0x0));
            }

            return new NyasmCommand("M_QCI_PausePWM", parameters);
        }

        // Property ForbiddenInPaths
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[]
                {
                    PathType.EndOfPlayFG, PathType.EndOfPlayBG1, PathType.EndOfPlayBG2, PathType.EndOfPlayBG3,
                    PathType.InterruptTimer0, PathType.InterruptTimer1, PathType.InterruptTimer2,
                    PathType.InterruptRtc, PathType.InterruptWakeUp
                };
            }
        }
    }
}
