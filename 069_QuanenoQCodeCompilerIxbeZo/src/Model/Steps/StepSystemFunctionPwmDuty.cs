/*
 * Compiles a PWM duty-change step into one M_QCI_PWMDuty command. collectInformation resolves the
 * pin and the duty variable operands, and it records whether the pin supports hardware pulse
 * output. validate then checks the configuration, the operand types and the duty ceiling. codegen
 * emits the pin address, then a mode code and the duty values. The duty comes from the first
 * source present, in the order duty variables, raw Duty, then Percent, and validate and codegen
 * use that same order. collectInformation must run before validate, because getMaxDuty reads the
 * hardware flag it stores.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.IxbeZo.Services;
    using Quaneno.QCode.Compiler.Validators;

    internal class StepSystemFunctionPwmDuty : StepSystemFunction, IPwmIoStep
    {
        /// <summary>
        /// Filled by AddDutyOperand and AddDutyOperands. When the list is non-empty, it takes
        /// precedence over Duty and Percent in both validate and codegen.
        /// </summary>
        private List<Operand> dutyOps = new List<Operand>();
        /// <summary>
        /// Set in collectInformation from the pin's Pulse support and read by getMaxDuty to pick
        /// the hardware or software frame-rate table. It stays false when Pin is null.
        /// </summary>
        private bool useHwPwm;

        public void AddDutyOperands(IEnumerable<Operand> ops)
        {
            this.dutyOps.AddRange(ops);
        }

        public void AddDutyOperand(Operand op)
        {
            this.dutyOps.Add(op);
        }

        public Operand Pin { get; set; }

        public IEnumerable<Operand> DutyOps
        {
            get { return this.dutyOps; }
        }

        public Operand Duty { get; set; }

        public Operand Percent { get; set; }

        public override void collectInformation(System.IServiceProvider provider)
        {
            var resolver = provider.GetService<IOperandIncludeExpanderService>();

            if (this.dutyOps != null && this.dutyOps.Count > 0)
            {
                // Each duty operand goes through the resolver before validate checks its symbol
                // type and bit width.
                this.dutyOps.ForEach(o => resolver.FindOperand(o));
            }

            if (this.Pin != null)
            {
                resolver.FindOperand(this.Pin);
                // Evaluated only after the pin is resolved, because isHwPwm reads its port and
                // feet.
                this.useHwPwm = this.isHwPwm(provider);
            }
        }

        public override void validate(System.IServiceProvider provider)
        {
            var errors = provider.GetService<IErrorCollect>();
            var progConfig = provider.GetService<IProgramConfigService>();
            var opts = provider.GetService<IOptionService>();
            var pio = provider.GetService<IPioService>();
            // Some PWM output configuration must be set in the program. Without it a
            // ConfigurationRequired error is added, but the remaining checks still run.
            if (!progConfig.IsAnySet(CompositeConfigId.PWMOUT))
            {
                errors.Add(this.Location, QCodeErrorId.ConfigurationRequired, "PWMOut");
            }

            if (this.Pin != null)
            {
                ParameterRules.Apply(ParameterRules.OfType(SymbolType.InstructioInputOutputDeclare), this.Pin).PopulateTo(errors);
                provider.GetService<IOperandIncludeExpanderService>().ValidateOperand(provider, this.Pin);
            }

            if (this.dutyOps.Count > 0)
            {
                // Duty variables must be 8-bit Variable or LogDec symbols. When any are present,
                // the method returns here, so Duty and Percent are never checked.
                ParameterRules.Apply(ParameterRules.Bitwidth(ParameterRules.OfType(SymbolType.Variable, SymbolType.LogDec), 8), this.dutyOps).PopulateTo(errors);
                return;
            }

            if (this.Duty != default(Operand))
            {
                // Example: an expander pin at C7800HZ gives a ceiling of 511, so Duty 600 reports
                // ExceedLimit with 511. An unrecognised frame rate gives 0, so any positive duty
                // fails.
                var maxDuty = this.getMaxDuty(provider);
                if (this.Duty.NumberValue > maxDuty)
                {
                    errors.Add(this.Location, QCodeErrorId.ExceedLimit, maxDuty);
                    return;
                }

                return;
            }

            if (this.Percent != default(Operand))
            {
                // Percent must be exactly one Int operand between 0 and 100.
                ParameterRules.Apply(ParameterRules.Range(ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.Int)), 0, 100, "0% ~ 100%"), this.Percent).PopulateTo(errors);
            }
        }

        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            var codegen = new NyasmExpressionCollection();
            // Expander pins are addressed by 16 plus the bus id and a hardware PWM channel; other
            // pins by port and feet. Either way, two arguments come before the duty part.
            if (IoExpanderHelper.IsExpanderPin(this.Pin.PinValue))
            {
                int busId, devAddr;
                provider.GetService<IIoExpanderService>().TryGetCodegenParam(this.Pin.PinValue.Port, out busId, out devAddr);
                var channel = IoExpanderHelper.GetHwPwmChannel(this.Pin.PinValue);
                codegen.Add(CodegenHelper.AsExpression(16 + busId));
                codegen.Add(CodegenHelper.AsExpression(channel));
            }
            else
            {
                codegen.Add(CodegenHelper.AsExpression(this.Pin.PinValue.Port));
                codegen.Add(CodegenHelper.AsExpression(this.Pin.PinValue.Feet));
            }

            if (this.dutyOps != null && this.dutyOps.Count > 0)
            {
                // Mode code 0 marks variable duty. The operands are emitted in the reverse of the
                // order they were added.
                codegen.Add(CodegenHelper.AsExpression(0));
                var temp = new List<INyasmExpression>();
                foreach (var o in this.DutyOps.Reverse())
                {
                    temp.AddRange(o.ToParameters(provider, false));
                }

                // Whenever the operands yield anything other than two expressions, a 0 is
                // prepended. For one expression this gives exactly two: 0 followed by it.
                if (temp.Count != 2)
                {
                    temp.Insert(0, CodegenHelper.AsExpression(0));
                }

                codegen.Add(temp);
            }
            else if (this.Duty != default(Operand))
            {
                // Mode code 2 carries the raw duty value, and mode 1 below carries the percentage.
                // Both end with FirmwareApi.RamNoUsed.
                codegen.Add(CodegenHelper.AsExpression(2));
                codegen.Add(CodegenHelper.AsExpression(this.Duty.NumberValue));
                codegen.Add(FirmwareApi.RamNoUsed);
            }
            else if (this.Percent != default(Operand))
            {
                codegen.Add(CodegenHelper.AsExpression(1));
                codegen.Add(CodegenHelper.AsExpression(this.Percent.NumberValue));
                codegen.Add(FirmwareApi.RamNoUsed);
            }

            return new NyasmCommand("M_QCI_PWMDuty", codegen);
        }

        /// <summary>
        /// The path types reported to the base class as forbidden for this step. The list is built
        /// once per instance.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths { get; }
            = new List<PathType>
                  {
                      PathType.Bg1TimerEvent,
                      PathType.Bg1MsgEvent,
                      PathType.Bg2TimerEvent,
                      PathType.Bg2MsgEvent,
                      PathType.BgTimerEventCompat,
                      PathType.KeyResponse,
                      PathType.VoiceResponse,
                      PathType.ExtInputResponse,
                      PathType.SerialResponse
                  };

        /// <summary>
        /// True only when the option body is an IMicronMaskRom whose pin with the same port and
        /// feet supports MicronPinFunction.Pulse. Any other body, or no matching pin, gives false.
        /// </summary>
        private bool isHwPwm(IServiceProvider provider)
        {
            var micronConfig = provider.GetService<IOptionService>().Body as IMicronMaskRom;
            var is4819 = false;
            if (micronConfig != null)
            {
                var pin = micronConfig.Pins.FirstOrDefault(o => o.Port == this.Pin.PinValue.Port && o.Feet == this.Pin.PinValue.Feet);
                if (pin != null && pin.Supports(MicronPinFunction.Pulse))
                {
                    is4819 = true;
                }
            }

            return is4819;
        }

        /// <summary>
        /// Returns the largest accepted raw duty for the frame rate that applies to the pin. That
        /// rate is the expander's per-device rate, a hardware rate for port B or D, or the software
        /// rate. Unmatched cases give 0.
        /// </summary>
        private int getMaxDuty(IServiceProvider provider)
        {
            if (IoExpanderHelper.IsExpanderPin(this.Pin))
            {
                var services = provider.GetService<IIoExpanderService>();
                var swId = IoExpanderHelper.GetExpanderSwId(this.Pin.PortValue);
                PWMFrameRate fr;
                // Only expander ids 0 to 3 have a frame rate; any other id gives 0.
                switch (swId)
                {
                    case 0:
                        fr = services.HwFrameRate0;
                        break;
                    case 1:
                        fr = services.HwFrameRate1;
                        break;
                    case 2:
                        fr = services.HwFrameRate2;
                        break;
                    case 3:
                        fr = services.HwFrameRate3;
                        break;
                    default:
                        return 0;
                }

                switch (fr)
                {
                    case PWMFrameRate.C3900HZ:
                        return 1023;
                    case PWMFrameRate.C7800HZ:
                        return 511;
                    case PWMFrameRate.C62500HZ:
                        return 63;
                    default:
                        return 0;
                }
            }

            var pio = provider.GetService<IPioService>();
            PWMFrameRate pioFrameRate;
            // Hardware frame rates are looked up only for ports B and D. A hardware pin on another
            // port gives 0.
            if (this.useHwPwm)
            {
                if (this.Pin.PinValue.Port == MicronPort.PortB)
                {
                    pioFrameRate = pio.HwPwmPBFrameRate;
                }
                else if (this.Pin.PinValue.Port == MicronPort.PortD)
                {
                    pioFrameRate = pio.HwPwmPDFrameRate;
                }
                else
                {
                    return 0;
                }

                switch (pioFrameRate)
                {
                    case PWMFrameRate.C7800HZ:
                        return 255;
                    case PWMFrameRate.C62500HZ:
                        return 31;
                    default:
                        return 0;
                }
            }

            // Software PWM gives a smaller ceiling at higher frame rates: C61HZ allows 63, C122HZ
            // 31 and C244HZ 15.
            pioFrameRate = pio.SwPwmFrameRate;
            switch (pioFrameRate)
            {
                case PWMFrameRate.C61HZ:
                    return 63;
                case PWMFrameRate.C122HZ:
                    return 31;
                case PWMFrameRate.C244HZ:
                    return 15;
                default:
                    return 0;
            }
        }
    }
}
