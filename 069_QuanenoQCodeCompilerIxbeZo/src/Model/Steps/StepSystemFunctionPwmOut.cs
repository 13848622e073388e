/*
 * Compiles a PWM output step into M_QCI_PWMOut or M_QCI_EXPPWMOut, or their S variants when SMode
 * is set. collectInformation records which foreground or background context uses PWM and resolves
 * the pin. It also chooses hardware or software PWM and registers the pin with the PWM IO service.
 * validate checks operand types, the duty ceiling and the time and type ranges. codegen emits the
 * pin address, then the shared duty and time arguments built by collectDutyAndTimeParameters.
 * getMaxDuty depends on useHwPwm, so collectInformation must run before validate.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.IxbeZo.Services;
    using Quaneno.QCode.Compiler.Validators;

    using Quaneno.Core;

    internal class StepSystemFunctionPwmOut : StepSystemFunction, IPwmIoStep
    {
        /// <summary>
        /// Hardware or software choice made in collectInformation. It is emitted as the last
        /// argument of codegenNormal and read by getMaxDuty. Expander pins leave it false.
        /// </summary>
        private bool useHwPwm;

        /// <summary>
        /// Created on the first add, so it can be null; DutyOps returns an empty array in that
        /// case.
        /// </summary>
        private List<Operand> dutyOps;

        /// <summary>
        /// sMode selects the S-suffixed firmware command in both codegen paths.
        /// </summary>
        public StepSystemFunctionPwmOut(bool sMode)
        {
            this.SMode = sMode;
        }

        public bool SMode { get; private set; }

        public Operand Pin { get; set; }

        public void AddDutyOperands(IEnumerable<Operand> ops)
        {
            if (this.dutyOps == null)
            {
                this.dutyOps = new List<Operand>();
            }

            this.dutyOps.AddRange(ops);
        }

        public void AddDutyOperand(Operand op)
        {
            if (this.dutyOps == null)
            {
                this.dutyOps = new List<Operand>();
            }

            this.dutyOps.Add(op);
        }

        public IEnumerable<Operand> DutyOps
        {
            get
            {
                if (this.dutyOps == null)
                {
                    return new Operand[0];
                }

                return this.dutyOps;
            }
        }

        public Operand Duty { get; set; }

        public Operand Percent { get; set; }

        /// <summary>
        /// Duration in microseconds; it is ignored when Loop is set.
        /// </summary>
        public Operand TimeInUs { get; internal set; }

        /// <summary>
        /// When set, the emitted time argument is 0, and the negated value is passed to AddHw and
        /// AddSw.
        /// </summary>
        public bool Loop { get; set; }

        /// <summary>
        /// Optional Int operand. In isHwPwm, 1 requests hardware PWM and any other value forces
        /// software.
        /// </summary>
        public Operand TypeOp { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var programConfigService = provider.GetService<IProgramConfigService>();
            // Only the first matching context flag is recorded.
            if (this.IsFg)
            {
                programConfigService.Set(ConfigId.FG_PWMOUT);
            }
            else if (this.IsBg1)
            {
                programConfigService.Set(ConfigId.BG1_PWMOUT);
            }
            else if (this.IsBg2)
            {
                programConfigService.Set(ConfigId.BG2_PWMOUT);
            }

            var rs = provider.GetService<IOperandIncludeExpanderService>();
            // The pin is resolved before its Type is read, so the check below sees the resolved
            // symbol type.
            rs.FindOperand(this.Pin);
            if (this.Pin.Type == SymbolType.InstructioInputOutputDeclare)
            {
                var p = provider.GetService<IPwmIoService>();
                var o = provider.GetService<IOptionService>();
                // Non-expander pins are registered as hardware or software PWM and set the
                // matching PWM_HW or PWM_SW configuration.
                if (!IoExpanderHelper.IsExpanderPin(this.Pin))
                {
                    this.useHwPwm = this.isHwPwm(provider);
                    if (this.useHwPwm)
                    {
                        p.AddHw(this.Pin.PinValue, !this.Loop); // SplitTask -> Micron IO的PWM實作需要知道 play 與 hold 是否為 Task 方式
                        programConfigService.Set(ConfigId.PWM_HW);
                        this.useHwPwm = true;
                    }
                    else
                    {
                        p.AddSw(this.Pin.PinValue, !this.Loop);// SplitTask -> Micron IO的PWM實作需要知道 play 與 hold 是否為 Task 方式
                        programConfigService.Set(ConfigId.PWM_SW);
                        this.useHwPwm = false;
                    }
                }
                else
                {
                    // Expander pins are always registered as hardware PWM. They set neither PWM_HW
                    // nor PWM_SW, and useHwPwm stays false.
                    p.AddHw(this.Pin.PinValue, !this.Loop); // SplitTask -> Micron IO的PWM實作需要知道 play 與 hold 是否為 Task 方式
                }
            }

            if (this.dutyOps != null && this.dutyOps.Count > 0)
            {
                this.dutyOps.ForEach(o => rs.FindOperand(o));
            }
        }

        public override void validate(IServiceProvider provider)
        {
            var errors = provider.GetService<IErrorCollect>();
            var opts = provider.GetService<IOptionService>();
            var resolver = provider.GetService<IOperandIncludeExpanderService>();
            var pio = provider.GetService<IPioService>();
            if (this.Pin != null)
            {
                ParameterRules.Apply(ParameterRules.OfType(SymbolType.InstructioInputOutputDeclare), this.Pin).PopulateTo(errors);
                resolver.ValidateOperand(provider, this.Pin);
            }

            // Same precedence as collectDutyAndTimeParameters: only the first duty source present
            // is checked.
            if (this.dutyOps != null && this.dutyOps.Count > 0)
            {
                ParameterRules.Apply(ParameterRules.Bitwidth(ParameterRules.OfType(SymbolType.Variable, SymbolType.LogDec), 8), this.dutyOps).PopulateTo(errors);
            }
            else if (this.Duty != default(Operand))
            {
                // Example: software PWM at C122HZ allows up to 31, so Duty 40 reports ExceedLimit
                // with 31.
                var maxDuty = this.getMaxDuty(provider);
                if (this.Duty.NumberValue > maxDuty)
                {
                    errors.Add(this.Location, QCodeErrorId.ExceedLimit, maxDuty);
                }
            }
            else if (this.Percent != default(Operand))
            {
                // Percent must be an Int from 0 to 100; unlike the PwmDuty step, no ExactOne rule
                // is applied here.
                ParameterRules.Apply(ParameterRules.Range(ParameterRules.OfType(SymbolType.Int), 0, 100, "0% ~ 100%"), this.Percent).PopulateTo(errors);
            }

            if (this.TimeInUs != default(Operand))
            {
                // Accepts 16000 to 30000000 microseconds, which becomes 16 to 30000 after the
                // division by 1000 in codegen.
                ParameterRules.Apply(ParameterRules.Range(ParameterRules.OfType(SymbolType.Int), 16000, 30000000, "16ms ~ 30s"), this.TimeInUs).PopulateTo(errors);
            }

            if (this.TypeOp != default(Operand))
            {
                // TypeOp may only be 0 or 1.
                ParameterRules.Apply(ParameterRules.Range(ParameterRules.OfType(SymbolType.Int), 0, 1, "0 (SW) or 1 (HW)"), this.TypeOp).PopulateTo(errors);
            }
        }

        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            // Expander pins use a separate command with a different argument layout.
            if (IoExpanderHelper.IsExpanderPin(this.Pin.PinValue))
            {
                return this.codegenIoExp(provider);
            }

            return this.codegenNormal(provider);
        }

        private INyasmCode codegenIoExp(IServiceProvider provider)
        {
            // Arguments are FBG, the bus id, the hardware channel, an output-level flag, then the
            // duty and time block. Here the bus id is emitted without adding 16.
            var fn = this.SMode ? "M_QCI_EXPPWMOutS" : "M_QCI_EXPPWMOut";
            var codegen = new List<INyasmExpression>();
            codegen.Add(this.FBG);

            var ioexp = provider.GetService<IIoExpanderService>();
            int busId, devAddr;
            ioexp.TryGetCodegenParam(this.Pin.PinValue.Port, out busId, out devAddr);
            var channel = IoExpanderHelper.GetHwPwmChannel(this.Pin.PinValue);

            codegen.Add(CodegenHelper.AsExpression(busId));
            codegen.Add(CodegenHelper.AsExpression(channel));
            // Finds the pin by name in the expander's pin mapping; First throws if no pin matches.
            // OutputBusyLow emits 0, otherwise 1.
            var invert = ioexp.GetPinMapping(IoExpanderHelper.GetExpanderSwId(this.Pin.PinValue.Port)).Pins.First(p => p.Name == this.Pin.PinValue).OutputBusyLow;
            codegen.Add(invert ? CodegenHelper.AsExpression(0) : CodegenHelper.AsExpression(1));

            codegen.AddRange(this.collectDutyAndTimeParameters(provider));
            return new NyasmCommand(fn, codegen);
        }

        private INyasmCode codegenNormal(System.IServiceProvider provider)
        {
            var fn = this.SMode ? "M_QCI_PWMOutS" : "M_QCI_PWMOut";
            var codegen = new List<INyasmExpression>();
            codegen.Add(this.FBG);
            // The port is emitted as its enum name, then the feet as a number expression, then the
            // duty and time block. The hardware flag comes last, which the expander layout lacks.
            codegen.Add(new NyasmIdentifierExpression(this.Pin.PinValue.Port.ToString()));
            codegen.Add(new NyasmNumberExpression(this.Pin.PinValue.Feet, 16, 4));
            codegen.AddRange(this.collectDutyAndTimeParameters(provider));

            // An explicit TypeOp has already narrowed the choice in collectInformation, so the
            // hardware/software choice made there is emitted.
            codegen.Add(CodegenHelper.AsExpression(this.useHwPwm ? 1 : 0));

            return new NyasmCommand(fn, codegen);
        }

        /// <summary>
        /// Builds the block shared by both layouts: a mode code and duty values, then one time
        /// argument. Example: Percent 50 with TimeInUs 250000 gives 1, 50, 0, 250.
        /// </summary>
        private IEnumerable<INyasmExpression> collectDutyAndTimeParameters(IServiceProvider provider)
        {
            var codegen = new List<INyasmExpression>();
            if (this.dutyOps != null && this.dutyOps.Count > 0)
            {
                codegen.Add(CodegenHelper.AsExpression(0));
                var temp = new List<INyasmExpression>();
                foreach (var o in this.DutyOps.Reverse())
                {
                    temp.AddRange(o.ToParameters(provider, false));
                }

                // Whenever the operands yield anything other than two expressions, a 0 is
                // prepended; one expression becomes 0 followed by it.
                if (temp.Count != 2)
                {
                    temp.InsertRange(0, new INyasmExpression[] { CodegenHelper.AsExpression(0) });
                }

                codegen.AddRange(temp);
            }
            else if (this.Duty != default(Operand))
            {
                // Mode 2 is raw duty and mode 1 is percentage, each followed by a trailing 0. With
                // no duty source set, no duty arguments are emitted at all.
                codegen.Add(CodegenHelper.AsExpression(2));
                codegen.Add(CodegenHelper.AsExpression(this.Duty.NumberValue));
                codegen.Add(CodegenHelper.AsExpression(0));
            }
            else if (this.Percent != default(Operand))
            {
                codegen.Add(CodegenHelper.AsExpression(1));
                codegen.Add(CodegenHelper.AsExpression(this.Percent.NumberValue));
                codegen.Add(CodegenHelper.AsExpression(0));
            }

            // Loop emits 0. Otherwise microseconds become milliseconds by integer division, so
            // 16500 gives 16. With no time given, 16 is used.
            if (this.Loop)
            {
                codegen.Add(new NyasmNumberExpression(0, 16, 4));
            }
            else if (this.TimeInUs != default(Operand))
            {
                codegen.Add(CodegenHelper.AsExpression(this.TimeInUs.NumberValue / 1000));
            }
            else
            {
                codegen.Add(CodegenHelper.AsExpression(16));
            }

            return codegen;
        }

        /// <summary>
        /// Builds a new list on each read, with the same nine paths as the other PWM steps.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new List<PathType>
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
            }
        }

        /// <summary>
        /// By default, Pulse support on the IMicronMaskRom pin with a matching port and feet
        /// decides. With TypeOp set, only an Int 1 on a Pulse-capable pin gives hardware. TypeOp 0,
        /// or 1 on an unsupported pin, gives software with no error raised here.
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

            if (this.TypeOp != default(Operand))
            {
                if (this.TypeOp.Type == SymbolType.Int && this.TypeOp.NumberValue == 1 && is4819)
                {
                    return true;
                }

                return false;
            }

            return is4819;
        }

        /// <summary>
        /// Uses the same tables as the PwmDuty step. Expander rates allow 1023, 511 or 63; hardware
        /// rates on ports B and D allow 255 or 31; software rates allow 63, 31 or 15. Anything else
        /// gives 0.
        /// </summary>
        private int getMaxDuty(IServiceProvider provider)
        {
            if (IoExpanderHelper.IsExpanderPin(this.Pin))
            {
                var services = provider.GetService<IIoExpanderService>();
                var swId = IoExpanderHelper.GetExpanderSwId(this.Pin.PinValue.Port);
                PWMFrameRate fr;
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
