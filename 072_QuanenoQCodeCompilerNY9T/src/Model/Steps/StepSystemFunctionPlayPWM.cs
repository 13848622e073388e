using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Model.Files;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    /// <summary>
    /// Plays the PWM-IO data of an action file on the PWM output pins: PlayPWM, or PlayPWMS when
    /// SMode is set. A label names the action file; registers instead hold the index of the file
    /// in the PWM index table (the register form).
    /// </summary>
    internal class StepSystemFunctionPlayPWM : StepSystemFunctionPlayBase
    {
        public bool SMode { get; set; }

        /// <summary>
        /// The PWM pins to play on: an @ bit pattern, X, one register or a register pair.
        /// </summary>
        public NY9TOperand Pin { get; set; }

        /// <summary>
        /// The action label, or the register or registers that hold the file index.
        /// </summary>
        public NY9TOperand Label { get; set; }

        /// <summary>
        /// Optional: a number from 1 to 15, a register, or X.
        /// </summary>
        public NY9TOperand Extension { get; set; }

        private bool RegisterMode
        {
            get { return Label != null && Label.NY9TType != NY9TSymbolType.LABEL; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var operandService = provider.GetService<IOperandService>();
            PwmStepUtil.Find(operandService, Pin);
            PwmStepUtil.Find(operandService, Label);
            PwmStepUtil.Find(operandService, Extension);

            var config = provider.GetService<IProgramConfig>();
            var fg = RegisterMode ? ConfigId.FG_PLAYPWMR : SMode ? ConfigId.FG_PLAYPWMS : ConfigId.FG_PLAYPWM;
            var bg1 = RegisterMode ? ConfigId.BG1_PLAYPWMR : SMode ? ConfigId.BG1_PLAYPWMS : ConfigId.BG1_PLAYPWM;
            var bg2 = RegisterMode ? ConfigId.BG2_PLAYPWMR : SMode ? ConfigId.BG2_PLAYPWMS : ConfigId.BG2_PLAYPWM;
            PwmStepUtil.SetForContexts(this, config, fg, bg1, bg2);

            // The played files get their PWM-IO data; in the register form any file may be chosen.
            var useExtension = Extension != null
                && ((Extension.NY9TType == NY9TSymbolType.NUMBER && Extension.NumberValue > 1)
                    || Extension.NY9TType == NY9TSymbolType.REGISTER);
            foreach (var file in targetFiles(provider))
            {
                file.UsePwmFunction = true;
                if (useExtension)
                {
                    file.UsesPwmExtension = true;
                }
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            var operandService = provider.GetService<IOperandService>();

            if (InInterrupt)
            {
                ec.Add(Location, QCodeErrorId.InterruptFobiddenStatement, SMode ? "PlayPWMS" : "PlayPWM");
            }
            if (provider.GetService<IPwmIoService>().PwmIoPinCount == 0)
            {
                ec.Add(Location, QCodeErrorId.INVALID_PLAYPWM_WITHOUT_PWM_PIN);
            }
            PwmStepUtil.Validate(ec, operandService, Pin);
            PwmStepUtil.Validate(ec, operandService, Label);
            if (Label != null && !RegisterMode && !targetFiles(provider).Any())
            {
                ec.Add(Label.Location, QCodeErrorId.PlayAnTargetNotFound, Label.LabelValue);
            }
            if (Extension != null && Extension.NY9TType != NY9TSymbolType.DONT_CARE)
            {
                // Allows a number from 1 to 15 or any register.
                ParameterRules.Apply(
                       NY9TParameterRules.OfNY9TType(ParameterRules.Or(ParameterRules.Range(NY9TParameterRules.OfNY9TType(NY9TSymbolType.NUMBER), 1, 15, "")),
                                                       NY9TSymbolType.REGISTER), Extension).PopulateTo(ec);
            }
        }

        /// <summary>
        /// Operands: the pin selection, then the file (its PWM label, or the index registers), then
        /// the extension pair as PlayA emits it (15 and a number, or page and register).
        /// </summary>
        protected override INyasmCode codegenCore(IServiceProvider provider)
        {
            var name = RegisterMode ? "PlayPWMR" : SMode ? "PlayPWMS" : "PlayPWM";
            var operands = new List<INyasmExpression>();
            operands.AddRange(PwmStepUtil.PinSelection(provider, Pin));
            if (RegisterMode)
            {
                operands.AddRange(PwmStepUtil.Registers(provider, Label));
            }
            else
            {
                operands.Add((RenderFormat.PWM_PREFIX + Label.LabelValue).AsExpression());
            }
            operands.AddRange(PwmStepUtil.ExtensionPair(provider, Extension));
            return new NyasmCommand(PwmStepUtil.ContextPrefix(this) + name, operands);
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new PathType[] { PathType.AbnormalMonitor, PathType.FgRoutine, PathType.BgRoutine_1, PathType.BgRoutine_2, PathType.MonitorRoutine }; }
        }

        private IEnumerable<NY9TQCodeActionFile> targetFiles(IServiceProvider provider)
        {
            var files = provider.GetService<IVioFileService>().AllVioFiles;
            if (RegisterMode)
            {
                return files.Select(o => o.Item2);
            }
            return files.Where(o => string.Compare(o.Item1, Label.LabelValue, true) == 0).Select(o => o.Item2);
        }
    }

    /// <summary>
    /// Sets PWM pins to a level or a percent duty, at once or over a time (PWMOut, or PWMOutS when
    /// SMode is set). The pins come from an @ bit pattern or from registers; the level from a
    /// number, a percent or registers.
    /// </summary>
    internal class StepSystemFunctionPWMOut : StepSystemFunction
    {
        public bool SMode { get; set; }

        /// <summary>
        /// The pins of the @ bit pattern, first pin first; HIGH selects a pin.
        /// </summary>
        public List<QCodeOutputStateValueType> OutputList { get; } = new List<QCodeOutputStateValueType>();
        public NY9TOperand PinOpH { get; set; }
        public NY9TOperand PinOpL { get; set; }
        public NY9TOperand Level { get; set; }
        public NY9TOperand Percent { get; set; }
        public NY9TOperand LevelOpH { get; set; }
        public NY9TOperand LevelOpL { get; set; }
        public NY9TOperand TimeInMs { get; set; }

        private PWMOutTableEntry tableEntry;
        private PWMOutRegisterEntry registerEntry;

        public override void collectInformation(IServiceProvider provider)
        {
            var operandService = provider.GetService<IOperandService>();
            foreach (var op in new[] { PinOpH, PinOpL, LevelOpH, LevelOpL, TimeInMs })
            {
                PwmStepUtil.Find(operandService, op);
            }

            var config = provider.GetService<IProgramConfig>();
            var time = TimeInMs == null ? 0 : TimeInMs.NumberValue;
            if (LevelOpL != null)
            {
                // A level held in registers is looked up at run time in the register table.
                registerEntry = config.TryAddPWMOutRegisterEntry(PWMOutRegisterEntry.Create(time));
            }
            else
            {
                // A constant level gives one duty value for every PWM pin; the pin selection
                // tells the kernel which pins take it.
                var entry = PWMOutTableEntry.Create(time);
                var type = Percent != null ? PWMOutValueType.PERCENT : PWMOutValueType.LEVEL;
                var value = Percent != null ? Percent.NumberValue : Level == null ? 0 : Level.NumberValue;
                for (int i = 0; i < provider.GetService<IPwmIoService>().PwmIoPinCount; i++)
                {
                    entry.Add(type, value);
                }
                entry.Calc();
                tableEntry = config.TryAddPWMOutTableEntry(entry);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var operandService = provider.GetService<IOperandService>();
            if (provider.GetService<IPwmIoService>().PwmIoPinCount == 0)
            {
                ec.Add(Location, QCodeErrorId.NO_PWMIO_AVAILABLE);
            }
            foreach (var op in new[] { PinOpH, PinOpL, LevelOpH, LevelOpL })
            {
                PwmStepUtil.Validate(ec, operandService, op);
            }
            if (Level != null)
            {
                ParameterRules.Apply(ParameterRules.Range(NY9TParameterRules.OfNY9TType(NY9TSymbolType.NUMBER), 0, 255), Level).PopulateTo(ec);
            }
            if (Percent != null)
            {
                ParameterRules.Apply(ParameterRules.Range(NY9TParameterRules.OfNY9TType(NY9TSymbolType.NUMBER), 0, 100), Percent).PopulateTo(ec);
            }
        }

        /// <summary>
        /// Operands: the pin selection, the table entry label, and for a register level the level
        /// registers.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var operands = new List<INyasmExpression>();
            if (PinOpL != null)
            {
                operands.AddRange(PwmStepUtil.Registers(provider, PinOpH, PinOpL));
            }
            else
            {
                operands.Add(PwmUtil.GetPwmEnMask(provider, OutputList).AsExpression());
            }
            if (registerEntry != null)
            {
                operands.Add(registerEntry.CodeLabel.AsExpression());
                operands.AddRange(PwmStepUtil.Registers(provider, LevelOpH, LevelOpL));
            }
            else
            {
                operands.Add(tableEntry.CodeLabel.AsExpression());
            }
            return new NyasmCommand(SMode ? "PWMOutS" : "PWMOut", operands);
        }
    }

    /// <summary>
    /// Sets every PWM pin at once: one level or percent per pin, in pin order, at once or over a
    /// time.
    /// </summary>
    internal class StepSystemFunctionPWMOutAllPin : StepSystemFunction
    {
        private readonly List<Tuple<PWMOutValueType, int>> values = new List<Tuple<PWMOutValueType, int>>();
        private PWMOutTableEntry tableEntry;

        public bool SMode { get; set; }
        public NY9TOperand TimeInMs { get; set; }

        public void AddValue(PWMOutValueType type, int value)
        {
            values.Add(new Tuple<PWMOutValueType, int>(type, value));
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var entry = PWMOutTableEntry.Create(TimeInMs == null ? 0 : TimeInMs.NumberValue);
            foreach (var value in values)
            {
                entry.Add(value.Item1, value.Item2);
            }
            entry.Calc();
            tableEntry = provider.GetService<IProgramConfig>().TryAddPWMOutTableEntry(entry);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var count = provider.GetService<IPwmIoService>().PwmIoPinCount;
            if (count == 0)
            {
                ec.Add(Location, QCodeErrorId.NO_PWMIO_AVAILABLE);
            }
            else if (values.Count != count)
            {
                // One value is needed for each PWM pin.
                ec.Add(Location, QCodeErrorId.INVALID_PARAMETER_VALUE);
            }
        }

        /// <summary>
        /// All PWM pins are selected; the table entry holds the value of each.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var pins = provider.GetService<IPwmIoService>().PwmIoPinCount;
            var all = Enumerable.Repeat(QCodeOutputStateValueType.HIGH, pins);
            return new NyasmCommand(SMode ? "PWMOutS" : "PWMOut",
                PwmUtil.GetPwmEnMask(provider, all).AsExpression(),
                tableEntry.CodeLabel.AsExpression());
        }
    }

    /// <summary>
    /// PWM control: sets the extension value of the selected PWM outputs. The outputs come from an
    /// @ bit pattern or registers, the extension from a number or a register; X leaves either
    /// unset.
    /// </summary>
    internal class StepSystemFunctionPwmCtrl : StepSystemFunction
    {
        public List<QCodeOutputStateValueType> OutputList { get; } = new List<QCodeOutputStateValueType>();
        public NY9TOperand OutputOpH { get; set; }
        public NY9TOperand OutputOpL { get; set; }
        public NY9TOperand ExtensionOp { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            var operandService = provider.GetService<IOperandService>();
            foreach (var op in new[] { OutputOpH, OutputOpL, ExtensionOp })
            {
                PwmStepUtil.Find(operandService, op);
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var operandService = provider.GetService<IOperandService>();
            if (provider.GetService<IPwmIoService>().PwmIoPinCount == 0)
            {
                ec.Add(Location, QCodeErrorId.NO_PWMIO_AVAILABLE);
            }
            foreach (var op in new[] { OutputOpH, OutputOpL, ExtensionOp })
            {
                PwmStepUtil.Validate(ec, operandService, op);
            }
            if (ExtensionOp != null && ExtensionOp.NY9TType == NY9TSymbolType.NUMBER)
            {
                ParameterRules.Apply(ParameterRules.Range(NY9TParameterRules.OfNY9TType(NY9TSymbolType.NUMBER), 1, 15), ExtensionOp).PopulateTo(ec);
            }
        }

        /// <summary>
        /// Operands: the output selection, then the extension pair as PlayA emits it; an unset
        /// extension gives 15 and 1.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var operands = new List<INyasmExpression>();
            if (OutputOpL != null)
            {
                operands.AddRange(PwmStepUtil.Registers(provider, OutputOpH, OutputOpL));
            }
            else
            {
                operands.Add(PwmUtil.GetPwmEnMask(provider, OutputList).AsExpression());
            }
            operands.AddRange(PwmStepUtil.ExtensionPair(provider, ExtensionOp));
            return new NyasmCommand("PWMCtrl", operands);
        }
    }

    /// <summary>
    /// Operand handling shared by the PWM steps.
    /// </summary>
    internal static class PwmStepUtil
    {
        /// <summary>
        /// Resolves an operand and each member of an identifier set; null operands are skipped.
        /// </summary>
        public static void Find(IOperandService service, NY9TOperand op)
        {
            if (op == null)
            {
                return;
            }
            if (op.NY9TType == NY9TSymbolType.UNKNOWN_SET)
            {
                foreach (var o in op.IdentifiersHighToLow)
                {
                    service.findOperand(o);
                }
                return;
            }
            service.findOperand(op);
        }

        public static void Validate(IErrorCollect ec, IOperandService service, NY9TOperand op)
        {
            if (op == null)
            {
                return;
            }
            if (op.NY9TType == NY9TSymbolType.UNKNOWN_SET)
            {
                foreach (var o in op.IdentifiersHighToLow)
                {
                    service.validateOperand(ec, o);
                }
                return;
            }
            service.validateOperand(ec, op);
        }

        /// <summary>
        /// Sets the flag of each context the step runs in, including every context that calls
        /// its subroutine.
        /// </summary>
        public static void SetForContexts(Step step, IProgramConfig config, ConfigId fg, ConfigId bg1, ConfigId bg2)
        {
            if (step.InSubroutine)
            {
                if (step.Subroutine.UsedInFg) config.Set(fg);
                if (step.Subroutine.UsedInBg1) config.Set(bg1);
                if (step.Subroutine.UsedInBg2) config.Set(bg2);
            }
            if (step.FgPath != null) config.Set(fg);
            if (step.BgPath is Paths.NY9TQCodeBgPath1) config.Set(bg1);
            if (step.BgPath is Paths.NY9TQCodeBgPath2) config.Set(bg2);
        }

        public static string ContextPrefix(Step step)
        {
            if (step.BgPath is Paths.NY9TQCodeBgPath1) return "BG1_";
            if (step.BgPath is Paths.NY9TQCodeBgPath2) return "BG2_";
            return "FG_";
        }

        /// <summary>
        /// An @ bit pattern gives the enable mask of the PWM pins; X gives no operand; a register or
        /// register set gives its page and name pairs.
        /// </summary>
        public static IEnumerable<INyasmExpression> PinSelection(IServiceProvider provider, NY9TOperand op)
        {
            if (op == null || op.NY9TType == NY9TSymbolType.DONT_CARE)
            {
                return Enumerable.Empty<INyasmExpression>();
            }
            if (op.NY9TType == NY9TSymbolType.NY9T_PWM_PXEN)
            {
                return new[] { PwmUtil.GetPwmEnMask(provider, op.PwmPxEn).AsExpression() };
            }
            return Registers(provider, op);
        }

        /// <summary>
        /// Page and name of each register, high part first; null operands are left out.
        /// </summary>
        public static IEnumerable<INyasmExpression> Registers(IServiceProvider provider, params NY9TOperand[] ops)
        {
            var registerService = provider.GetService<IRegisterService>();
            var result = new List<INyasmExpression>();
            foreach (var op in ops.Where(o => o != null))
            {
                var regs = op.NY9TType == NY9TSymbolType.UNKNOWN_SET ? op.IdentifiersHighToLow : new[] { op };
                foreach (var reg in regs)
                {
                    result.Add(registerService.GetRegisterByName(reg.RegisterValue).Page.AsExpression());
                    result.Add(reg.RegisterValue.AsExpression());
                }
            }
            return result;
        }

        /// <summary>
        /// A register gives its page and name, a number gives 15 and the value, and no extension
        /// or X gives 15 and 1.
        /// </summary>
        public static IEnumerable<INyasmExpression> ExtensionPair(IServiceProvider provider, NY9TOperand ext)
        {
            if (ext != null && ext.NY9TType == NY9TSymbolType.REGISTER)
            {
                return Registers(provider, ext);
            }
            if (ext != null && ext.NY9TType == NY9TSymbolType.NUMBER)
            {
                return new[] { 15.AsExpression(), ext.NumberValue.AsExpression() };
            }
            return new[] { 15.AsExpression(), 1.AsExpression() };
        }
    }
}
