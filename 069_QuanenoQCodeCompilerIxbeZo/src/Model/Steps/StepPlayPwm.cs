/*
 * Step that starts PWM playback from the PIO configuration named by Alias. It plays either on one
 * PWM-capable pin or, when Pin is null, in multi mode over the configuration's output signals.
 * collectInformation records config flags for the step's context, its numeric channel, multi mode
 * and looping. validate checks that the pin exists and supports PWM, that the alias matches a
 * configuration of the right single/multi kind, and that the channel is supported. codegen emits
 * the playback command, preceded in multi mode by PioOff and PioOn commands for the channel.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.IxbeZo.Validators;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    internal class StepPlayPwm : Step
    {
        /// <summary>
        /// When true, codegen emits M_QCI_PlayPWMS instead of M_QCI_PlayPWM; the arguments stay the
        /// same.
        /// </summary>
        public bool SMode { get; set; }
        /// <summary>
        /// One-based channel number; codegen emits NumberValue - 1, so channel 1 becomes 0.
        /// </summary>
        public Operand Channel { get; set; }
        /// <summary>
        /// Null selects multi mode, which drives the configuration's signals instead of a single
        /// port pin.
        /// </summary>
        public PinModel Pin { get; set; }
        public NameModel Alias { get; set; }
        public bool Loop { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var configService = provider.GetService<IProgramConfigService>();
            // Exactly one context flag is set; IsBg1 is tested first, then IsBg2, and anything
            // else counts as FG.
            if (IsBg1)
            {
                configService.Set(ConfigId.BG1_PLAYPWM);
            }
            else if (IsBg2)
            {
                configService.Set(ConfigId.BG2_PLAYPWM);
            }
            else
            {
                configService.Set(ConfigId.FG_PLAYPWM);
            }

            // A per-channel flag is set only when the channel is a literal number from 1 to 4. Any
            // other number, or a non-number operand, sets no channel flag here; validate reports
            // the channel separately.
            if (Channel != null && Channel.Type == SymbolType.NUMBER)
            {
                switch (Channel.NumberValue)
                {
                    case 1:
                        configService.Set(ConfigId.PLAYPWM_CH1);
                        break;
                    case 2:
                        configService.Set(ConfigId.PLAYPWM_CH2);
                        break;
                    case 3:
                        configService.Set(ConfigId.PLAYPWM_CH3);
                        break;
                    case 4:
                        configService.Set(ConfigId.PLAYPWM_CH4);
                        break;
                }
            }

            // Multi mode adds PLAYPWM_MULTI plus a multi flag per channel. For example, a null Pin
            // with channel 2 sets PLAYPWM_CH2, PLAYPWM_MULTI and PLAYPWM_MULTI_CH2.
            if (Pin == null)
            {
                configService.Set(ConfigId.PLAYPWM_MULTI);
                if (Channel != null && Channel.Type == SymbolType.NUMBER)
                {
                    switch (Channel.NumberValue)
                    {
                        case 1:
                            configService.Set(ConfigId.PLAYPWM_MULTI_CH1);
                            break;
                        case 2:
                            configService.Set(ConfigId.PLAYPWM_MULTI_CH2);
                            break;
                        case 3:
                            configService.Set(ConfigId.PLAYPWM_MULTI_CH3);
                            break;
                        case 4:
                            configService.Set(ConfigId.PLAYPWM_MULTI_CH4);
                            break;
                    }
                }
            }

            if (Loop)
            {
                configService.Set(ConfigId.PLAYPWM_LOOP);
            }
        }

        public override void validate(IServiceProvider provider)
        {
            var collect = provider.GetService<IErrorCollect>();
            var pioService = provider.GetService<IPioService>();
            var option = provider.GetService<IOptionService>();

            if (Pin != null)
            {
                // The pin must match on both port and feet in the pin list of the option body,
                // taken as IMicronMaskRom.
                var pin = ((option.Body as IMicronMaskRom).Pins).FirstOrDefault(pin => pin.Port == Pin.Name.Port && pin.Feet == Pin.Name.Feet);
                if (pin == null)
                {
                    // MM00386 when no listed pin matches; MM00063 is checked only for a pin that
                    // was found.
                    collect.Add(Pin.Location, QCodeErrorId.MM00386, Pin.Name);
                }
                else if (pin.Supports(MicronPinFunction.PWM) == false)
                {
                    collect.Add(Pin.Location, QCodeErrorId.MM00063, Pin.Name);
                }
            }

            // Matches the alias against configuration labels, ignoring case; the first match wins.
            var jobPwm = pioService.Configs.FirstOrDefault(c => string.Compare(c.Label, Alias.Text, true) == 0);
            if (jobPwm == null)
            {
                // This else-if chain yields at most one alias error. The single/multi mismatch
                // checks run only when a configuration was found.
                collect.Add(Alias.Location, QCodeErrorId.MM00547, Alias.Text);

            }
            else if (Pin == null && pioService.IsSingle(jobPwm))
            {
                // No pin means multi mode, so a single-kind configuration is rejected with
                // MM00396; the reverse case yields MM00397.
                collect.Add(Alias.Location, QCodeErrorId.MM00396);
            }
            else if (Pin != null && pioService.IsMulti(jobPwm))
            {
                collect.Add(Alias.Location, QCodeErrorId.MM00397);
            }

            // The channel rule runs whatever the pin and alias results were, so several errors can
            // be reported for one step.
            ParameterRules.Apply(
                ParameterRules.IsChannel(
                    Info.SupportedPlayPwmChannels,
                    Info.PlayPwmChannelsText),
                Channel)
                .PopulateTo(collect);
        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] {
                    PathType.PathRealTimeSlow,
                    PathType.PathRealTimeMid,
                    PathType.PathRealTimeFast,
                    PathType.PathDelayable,
                    PathType.PathTimer1ms,
                    PathType.PathTimer100ms,
                    PathType.PathTimer1s,
                    PathType.PathTimer5s,
                    PathType.PathTimer60s,
                };
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            string code = "M_QCI_PlayPWM";
            if (SMode)
            {
                code = "M_QCI_PlayPWMS";
            }

            var pioLabel = this.Alias.Text.AsExpression();
            // In multi mode the port and pin arguments stay Disable.
            INyasmExpression portIndex = FirmwareApi.Disable;
            INyasmExpression pin = FirmwareApi.Disable;
            var extraCode = new NyasmCodeCollection();
            if (this.Pin != null)
            {
                portIndex = ((int)this.Pin.Name.Port).AsExpression();
                // The pin argument is a bit mask, not a number: feet 3 gives 1 << 3 = 8.
                pin = (1 << this.Pin.Name.Feet).AsExpression();
            }
            else
            {
                // In multi mode the channel is first switched off, then PioOn is emitted once per
                // output signal index. Channel 1 and indexes 0 and 2 give PioOff(0), PioOn(0,0)
                // and PioOn(0,2).
                extraCode.AddCode(new NyasmCommand("M_QCI_PioOff", (this.Channel.NumberValue - 1).AsExpression()));
                foreach (var index in this.getUsedSignalIndexes(this.Alias.Text, provider))
                {
                    extraCode.AddCode(new NyasmCommand("M_QCI_PioOn", (this.Channel.NumberValue - 1).AsExpression(), index.AsExpression()));
                }
            }
            // Argument order: FBG, zero-based channel, port, pin mask, Direct, formatted alias
            // label, three Disable slots, then the loop flag.
            extraCode.AddCode(new NyasmCommand(code,
                FBG,
                (this.Channel.NumberValue - 1).AsExpression(),
                portIndex,
                pin,
                FirmwareApi.Direct,
                RenderFormat.FormatPwmLabel(Alias.Text).AsExpression(),
                FirmwareApi.Disable,
                FirmwareApi.Disable,
                FirmwareApi.Disable,
                (Loop ? FirmwareApi.Enable : FirmwareApi.Disable)
                ));
            // In pin mode the collection holds only the playback command.
            return extraCode;
        }

        /// <summary>
        /// Lazily yields the zero-based positions of the items that have an output, in the
        /// configuration whose label matches Alias.Text ignoring case. Items [out, none, out] yield
        /// 0 and 2. If no configuration matches, nothing is yielded.
        /// </summary>
        IEnumerable<int> getUsedSignalIndexes(string label, IServiceProvider provider)
        {
            var jobPwm = provider.GetService<IPioService>().Configs.FirstOrDefault(c => string.Compare(c.Label, Alias.Text, true) == 0);
            if (jobPwm == null)
            {
                yield break;
            }
            else
            {
                // Pairs each item with its position so that the index survives the output filter.
                foreach (var item in jobPwm.Items.Select((o, i) => Tuple.Create(i, o)))
                {
                    if (item.Item2.HasOutput())
                    {
                        yield return item.Item1;
                    }
                }
            }
        }
    }
}
