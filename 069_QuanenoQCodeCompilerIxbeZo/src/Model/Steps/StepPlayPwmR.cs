/*
 * Step that starts PWM playback like the direct step, but passes Indirect and up to three byte
 * registers taken from OpsHighToLow instead of a PIO label, plus an increment flag.
 * collectInformation sets the same context, channel, multi and loop flags as the direct step,
 * always sets PLAYPWM_IDX, and passes each operand to the operand service. validate checks the
 * channel, the pin, the operand types and widths, and that some configuration of the needed
 * single/multi kind exists. codegen emits PioOn commands in multi mode, then one playback command
 * whose register arguments run from the low byte upward.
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
    internal class StepPlayPwmR : Step
    {
        /// <summary>
        /// Operands ordered most significant first; codegen reverses this list so that the emitted
        /// registers start with the low byte.
        /// </summary>
        public readonly List<Operand> OpsHighToLow = new List<Operand>();
        public bool SMode { get; set; }
        public Operand Channel { get; set; }
        public PinModel Pin { get; set; }
        /// <summary>
        /// Emitted as Enable or Disable just before the loop flag.
        /// </summary>
        public bool Increment { get; set; }
        public bool Loop { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var configService = provider.GetService<IProgramConfigService>();
            var operandService = provider.GetService<IOperandService>();
            // Unlike the direct step, this flag is set for every indirect playback, with or
            // without a pin.
            configService.Set(ConfigId.PLAYPWM_IDX);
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

            // Every operand is passed to FindOperand in high-to-low order.
            foreach (var op in OpsHighToLow)
            {
                operandService.FindOperand(op);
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

            // Here the channel is checked first, before the pin and operand checks.
            ParameterRules.Apply(
                ParameterRules.IsChannel(
                    Info.SupportedPlayPwmChannels,
                    Info.PlayPwmChannelsText),
                Channel)
                .PopulateTo(collect);

            if (Pin != null)
            {
                var pin = ((option.Body as IMicronMaskRom).Pins).FirstOrDefault(pin => pin.Port == Pin.Name.Port && pin.Feet == Pin.Name.Feet);
                if (pin == null)
                {
                    collect.Add(Pin.Location, QCodeErrorId.MM00386, Pin.Name);
                }
                else if (pin.Supports(MicronPinFunction.PWM) == false)
                {
                    collect.Add(Pin.Location, QCodeErrorId.MM00063, Pin.Name);
                }
            }

            // OpsHighToLow is checked with a rule that combines a BYTE/WORD type check with a
            // 12-bit maximum.
            ParameterRules.Apply(
                ParameterRules.BitsMax(
                    ParameterRules.OfType(
                        SymbolType.BYTE,
                        SymbolType.WORD),
                    12),
                this.OpsHighToLow)
                .PopulateTo(collect);

            // There is no alias here, so multi mode only needs at least one multi-kind
            // configuration anywhere. If none exists, MM00394 is reported and validation stops.
            if (Pin == null)
            {
                if (!pioService.Configs.Any(c => pioService.IsMulti(c)))
                {
                    collect.Add(Location, QCodeErrorId.MM00394);
                    return;
                }
            }
            else
            {
                // Pin mode needs at least one single-kind configuration, or MM00395 is reported.
                if (!pioService.Configs.Any(c => pioService.IsSingle(c)))
                {
                    collect.Add(Location, QCodeErrorId.MM00395);
                }
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            string code = "M_QCI_PlayPWM";
            if (SMode)
            {
                code = "M_QCI_PlayPWMS";
            }

            // No PioOff is emitted here, unlike the direct step; only PioOn commands come before
            // playback.
            var extraCode = new NyasmCodeCollection();
            INyasmExpression portIndex = FirmwareApi.Disable;
            INyasmExpression pin = FirmwareApi.Disable;
            if (this.Pin != null)
            {
                portIndex = ((int)this.Pin.Name.Port).AsExpression();
                pin = (1 << this.Pin.Name.Feet).AsExpression();
            }
            else
            {
                // Uses the union of output indexes across all multi-kind configurations, not just
                // one configuration.
                foreach (var index in this.getUsedSignalIndexes(provider.GetService<IPioService>()))
                {
                    extraCode.AddCode(new NyasmCommand("M_QCI_PioOn", (this.Channel.NumberValue - 1).AsExpression(), index.AsExpression()));
                }
            }

            // Fixed argument order: FBG, zero-based channel, port, pin mask, Indirect, the
            // register slots, increment flag, loop flag.
            var arguments = new List<INyasmExpression>();
            arguments.Add(FBG);
            arguments.Add((this.Channel.NumberValue - 1).AsExpression());
            arguments.Add(portIndex);
            arguments.Add(pin);
            arguments.Add(FirmwareApi.Indirect);

            var rargs = new List<INyasmExpression>();
            // A WORD fills two slots, low then high. OpsHighToLow [WORD in R1, BYTE in R2]
            // reverses to R2, R1L, R1H, which is low byte first.
            foreach (var op in this.OpsHighToLow.Reverse<Operand>())
            {
                if (op.Type == SymbolType.BYTE)
                {
                    rargs.Add(op.RegisterValue.AsExpression());
                }
                else if (op.Type == SymbolType.WORD)
                {
                    rargs.Add((op.RegisterValue + "L").AsExpression());
                    rargs.Add((op.RegisterValue + "H").AsExpression());
                }
            }
            // Pads with RamNoUsed up to three slots. A single BYTE operand R gives R, RamNoUsed,
            // RamNoUsed.
            while (rargs.Count < 3)
            {
                rargs.Add(FirmwareApi.RamNoUsed);
            }
            arguments.AddRange(rargs);


            arguments.Add(this.Increment ? FirmwareApi.Enable : FirmwareApi.Disable);
            arguments.Add(this.Loop ? FirmwareApi.Enable : FirmwareApi.Disable);
            extraCode.AddCode(new NyasmCommand(code,
                arguments.ToArray()));

            return extraCode;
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


        /// <summary>
        /// Collects output indexes from every multi-kind configuration into a set, so duplicates
        /// collapse, and returns them in ascending order. Outputs at 0 and 2 in one configuration
        /// and at 2 and 3 in another give 0, 2, 3.
        /// </summary>
        IEnumerable<int> getUsedSignalIndexes(IPioService service)
        {
            var configs = service.Configs.Where(c => service.IsMulti(c));
            var indexes = new HashSet<int>();
            foreach (var item in configs.SelectMany(c =>
                c.Items.Select((o, i) => Tuple.Create(i, o))))
            {
                if (item.Item2.HasOutput())
                {
                    indexes.Add(item.Item1);
                }
            }
            return indexes.OrderBy(i => i);
        }
    }
}
