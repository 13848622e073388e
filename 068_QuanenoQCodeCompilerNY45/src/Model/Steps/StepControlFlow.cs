/*
 * Defines steps that generate NY45-family assembly: a decorator that repeats another step, IR
 * receive on and off steps, and an IR transmit step. Each step implements collectInformation,
 * which records used features into IProgramConfig, and validate, which reports problems into
 * IErrorCollect based on IOptionService settings. Each step's codegen builds Nyasm code. The
 * output depends on the chip group or family and on whether the step sits in the foreground, BG1
 * or BG2 path, which selects different macro names or loop-counter registers. The repeat decorator
 * forwards path assignments and each pass to the step it wraps.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    /// <summary>
    /// 为Step添加重复执行功能的装饰器
    /// </summary>
    class StepRepeatDecorator : Step
    {
        /// <summary>
        /// The wrapped step; every pass and both path setters delegate to it.
        /// </summary>
        Step targetStep;

        /// <summary>
        /// Replacing the target also copies its Type onto the decorator, so the decorator reports
        /// the same step kind as the step it wraps.
        /// </summary>
        internal Step TargetStep
        {
            get { return targetStep; }
            set
            {
                targetStep = value;
                Type = value.Type;
            }
        }

        public override QCodePath FgPath
        {
            get
            {
                return base.FgPath;
            }
            set
            {
                base.FgPath = value;

                //在赋值的时候需要传递，确保target的Path和该路径一致
                if (targetStep != null)
                {
                    targetStep.FgPath = value;
                }
            }
        }

        public override QCodeBgPath BgPath
        {
            get
            {
                return base.BgPath;
            }
            set
            {
                base.BgPath = value;

                //在赋值的时候需要传递，确保target的Path和该路径一致
                if (targetStep != null)
                {
                    targetStep.BgPath = value;
                }
            }
        }

        /// <summary>
        /// Number of times the target runs; validate accepts only values from 1 to 15.
        /// </summary>
        int repeat;

        /// <summary>
        /// The constructor assigns the field directly rather than through TargetStep, so Type is
        /// copied explicitly here; paths reach the target only through later FgPath/BgPath
        /// assignments.
        /// </summary>
        public StepRepeatDecorator(Step target, int repeat)
        {
            this.targetStep = target;
            this.repeat = repeat;

            this.Type = target.Type;
        }

        /// <summary>
        /// Only the target is resolved; the decorator's own base resolve is not called.
        /// </summary>
        public override void resolve(System.IServiceProvider provider)
        {
            this.targetStep.resolve(provider);
        }

        /// <summary>
        /// Unlike resolve, this counts references for the decorator itself through base before
        /// doing the same for the target.
        /// </summary>
        public override void calcRefCount(IServiceProvider provider)
        {
            base.calcRefCount(provider);
            if (targetStep != null)
            {
                targetStep.calcRefCount(provider);
            }
        }

        /// <summary>
        /// Zero, negative values and values above 15 are reported, but the target is validated
        /// regardless, so its own errors still surface.
        /// </summary>
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            if (this.repeat > 15 || this.repeat <= 0)
            {
                ec.Add(this.Location, QCodeErrorId.StepRepeatValueInvalid);
            }

            targetStep.validate(ec, provider);
        }

        /// <summary>
        /// Chooses among three shapes: a single copy when repeat is 1, an unrolled sequence inside
        /// a macro, or a counted loop that uses a counter register specific to the path.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();

            //如果重复次数为1
            if (this.repeat == 1)
            {
                //直接生成目标指令
                var rslt = new NyasmCodeCollection();
                {
                    // A repeat of 1 needs no counter, so the target code is emitted once inside a
                    // collection.
                    rslt.AddCode(this.targetStep.codegen(provider));
                }
                return rslt;
            }
            else
            {
                //一般情况应该创建一个循环
                if (InMacro)
                {
                    //宏内如果需要重复生成，没有办法使用循环
                    var rslt = new NyasmCodeCollection();
                    // Unrolled form: a repeat of 3 emits the target's code three times, each from
                    // a fresh codegen call.
                    for (int i = 0; i < this.repeat; i++)
                    {
                        rslt.AddCode(this.targetStep.codegen(provider));
                    }
                    return rslt;
                }
                else
                {
                    var page = default(RegisterPage);
                    var reg = default(RegisterName);
                    
                    //选择要使用的重复计数RAM,不允许使用主程序的计数RAM，因为主程序要用到，
                    //也不允许使用另外一个Bg，因为不知道前台是否在使用。
                    if (this.IsBg1)
                    {
                        page = RegisterPage.BG1_LOOP_PAGE;
                        reg = RegisterName.BG1_LOOP;
                    }
                    else if (this.IsBg2)
                    {
                        page = RegisterPage.BG2_LOOP_PAGE;
                        reg = RegisterName.BG2_LOOP;
                    }
                    else
                    {
                        page = RegisterPage.FG_LOOP_PAGE;
                        reg = RegisterName.FG_LOOP;
                    }

                    // A fresh id from StepIdCounter keeps this loop's label distinct from the
                    // labels of other loops.
                    var loopId = StepIdCounter.GetId();
                    var labelLoop = RenderFormat.FormatPathLabel("STEP_LOOP" + loopId);
                    var rslt = new NyasmCodeCollection();
                    // Loop prologue: select the counter's page, load repeat into the accumulator
                    // and store it in the counter, then place the loop label before the body.
                    // Begin and end group markers bracket the whole loop and, separately, the
                    // body.
                    rslt.
                    AddCode(new NyasmComment("repeat=" + this.repeat)).
                    AddCode(NyasmBeginGroupCode.Instance).
                    AddCode(new NyasmCommand(AsmCommandNY45.MPG,page.AsExpression())).
                    AddCode(new NyasmCommand(AsmCommandNY45.MVLA, new NyasmLow0Expression(repeat.AsExpression()))).
                    AddCode(new NyasmCommand(AsmCommandNY45.MVAM, reg.AsExpression())).
                    AddCode(new NyasmLabel(labelLoop)).
                    AddCode(NyasmBeginGroupCode.Instance);

                    rslt.
                    AddCode(this.targetStep.codegen(provider));

                    // The page is selected again after the body because the body's own code may
                    // leave a different page selected; only then is the counter decremented.
                    rslt.
                    AddCode(NyasmEndGroupCode.Instance).
                    AddCode(new NyasmCommand(AsmCommandNY45.MPG,page.AsExpression())).
                    AddCode(new NyasmCommand(AsmCommandNY45.DECM, reg.AsExpression()));

                    // The EM78F6xxN family copies the counter back to the accumulator and compares
                    // it with 0 to jump back, while other families use a single JMNZ on the
                    // register. With a repeat of 3, the body runs with the counter at 3, 2 and 1,
                    // and control falls through once it reaches 0.
                    if (optionService.ChipFamily == Quaneno.Core.ChipFamily.EM78F6xxN)
                    {
                        rslt.
                        AddCode(new NyasmCommand(AsmCommandNY45.MVMA, reg.AsExpression())).
                        AddCode(new NyasmCommand(AsmCommandNY45.CAJNE, 0.AsExpression(), labelLoop.AsExpression()));
                    }
                    else
                    {
                        rslt.
                        AddCode(new NyasmCommand(AsmCommandNY45.JMNZ, reg.AsExpression(), labelLoop.AsExpression()));                    
                    }
                    rslt.AddCode(NyasmEndGroupCode.Instance);
                    return rslt;
                }
            }
        }


        /// <summary>
        /// Sets the loop flag for the step's path whenever repeat exceeds 1, including the unrolled
        /// macro case; a repeat of 1 sets no flag. The target's information is collected in every
        /// case.
        /// </summary>
        public override void collectInformation(System.IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            if (this.repeat > 1)
            {
                if (IsBg1)
                {
                    config.hasBg1Loop = true;
                }
                else if (IsBg2)
                {
                    config.hasBg2Loop = true;
                }
                else
                {
                    config.hasFgLoop = true;
                }
            }

            targetStep.collectInformation(provider);
        }
    }


    /// <summary>
    /// Emits the IR receive-on call and lists FgLoop and Macro as forbidden paths.
    /// </summary>
    class StepSystemFunctionRxOn : StepSystemFunction, IUsageRestrictedStep
    {
        public StepSystemFunctionRxOn()
        {
        }

        public override void collectInformation(System.IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            // Marks that the program uses IR receive, whatever the step's path.
            config.hasIrRx = true;
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();

            // When the IR option is not set, the setting is treated as 自动, which is reported the
            // same way as TXOnly.
            var _ir = IR.自动;
            if (optionService.IsOptionSet(OptionId.IR))
            {
                _ir = (IR)optionService.GetValue(OptionId.IR);
            }

            if (_ir == IR.自动 || _ir == IR.TXOnly)
            {
                ec.Add(this.Location, QCodeErrorId.IRConfigurationTXRxOps);
            }
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new[] { PathType.FgLoop, PathType.Macro };
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            // NY5AA chips call Rx_ON; every other chip group uses the M_QCI_RxOn macro.
            if (optionService.ChipGroup == ChipGroup.NY5AA)
            {
                return new NyasmCommand("Rx_ON");
            }
            else
            {
                return new NyasmCommand("M_QCI_RxOn");
            }
        }
    }

    /// <summary>
    /// Counterpart of the receive-on step, with the same flag, validation and path restrictions;
    /// only the emitted names differ.
    /// </summary>
    class StepSystemFunctionRxOff : StepSystemFunction, IUsageRestrictedStep
    {
        public StepSystemFunctionRxOff()
        {
        }

        public override void collectInformation(System.IServiceProvider provider)
        {

            var config = provider.GetService<IProgramConfig>();
            config.hasIrRx = true;
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();

            var _ir = IR.自动;
            if (optionService.IsOptionSet(OptionId.IR))
            {
                _ir = (IR)optionService.GetValue(OptionId.IR);
            }

            if (_ir == IR.自动 || _ir == IR.TXOnly)
            {
                ec.Add(this.Location, QCodeErrorId.IRConfigurationTXRxOps);
            }
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new[] { PathType.FgLoop, PathType.Macro};
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            // NY5AA uses Rx_OFF, and other chip groups use M_QCI_RxOff.
            if (optionService.ChipGroup == ChipGroup.NY5AA)
            {
                return new NyasmCommand("Rx_OFF");
            }
            else
            {
                return new NyasmCommand("M_QCI_RxOff");
            }
        }
    }

    /// <summary>
    /// Transmits IR data from either a byte constant or a list of register operands. Operands are
    /// collected with Add, and the emitted macro depends on the operand kind, the chip group and
    /// the path.
    /// </summary>
    class StepIrTxOps : StepSystemFunction, IUsageRestrictedStep
    {
        List<Operand> ops = new List<Operand>();

        /// <summary>
        /// Appends the operands in order and returns this so calls can be chained; the order
        /// matters because codegen emits register arguments in the same order.
        /// </summary>
        public StepIrTxOps Add(params Operand[] ops)
        {
            this.ops.AddRange(ops);
            return this;
        }

        public StepIrTxOps Add(IEnumerable<Operand> ops)
        {
            return this.Add(ops.ToArray());
        }

        public IEnumerable<Operand> Operands
        {
            get { return ops; }
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var operandService = provider.GetService<IOperandService>();

            var config = provider.GetService<IProgramConfig>();

            // Every operand is looked up in the operand service before the path flags are set.
            ops.ForEach(o => operandService.findOperand(o));

            if (this.IsBg1)
            {
                config.hasBg1IrTx = true;
            }
            else if (this.IsBg2)
            {
                config.hasBg2IrTx = true;
            }
            else if (this.FgPath is QCodeSubroutine)
            {
                var sub = this.FgPath as QCodeSubroutine;
                if (sub.UsedInBg1)
                {
                    config.hasBg1IrTx = true;
                }
                if (sub.UsedInBg2)
                {
                    config.hasBg2IrTx = true;
                }
                if (sub.UsedInFg)
                {
                    config.hasFgIrTx = true;
                }
            }
            else
            {
                config.hasFgIrTx = true;
            }
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            var operandService = provider.GetService<IOperandService>();

            var _ir = IR.自动;
            if (optionService.IsOptionSet(OptionId.IR))
            {
                _ir = (IR)optionService.GetValue(OptionId.IR);
            }

            // IR_BIT is read without an IsOptionSet check, unlike the IR option.
            var _bit = (IrBit)optionService.GetValue(OptionId.IR_BIT);

            ops.ForEach(o => operandService.validateOperand(ec, o));

            // Transmit requires the IR option to be TXOnly or IO; an unset option counts as 自动 and
            // is reported.
            if (_ir != IR.TXOnly && _ir != IR.IO)
            {
                ec.Add(this.Location, QCodeErrorId.IRConfigurationTXOps);
            }

            //每个点的bit数,根据IR BIT设置
            var bitWidth = 16;

            //最大值，根据IR BIT设置
            var maxValue = 65535;

            // An IR_BIT value outside the four listed cases keeps the 16-bit defaults.
            switch (_bit)
            {
                case IrBit.BIT4:
                    bitWidth = 4;
                    maxValue = 15;
                    break;
                case IrBit.BIT8:
                    bitWidth = 8;
                    maxValue = 255;
                    break;
                case IrBit.BIT12:
                    bitWidth = 12;
                    maxValue = 4095;
                    break;
                case IrBit.BIT16:
                    bitWidth = 16;
                    maxValue = 65535;
                    break;
                default:
                    break;
            }

            // The rule accepts a Byte constant checked against the range 0 to maxValue through
            // ExactOne, or a Reg or DoubleReg register. For example, with BIT8 a constant of 300
            // falls outside 0..255.
            var rule =
                ParameterRules.OfType(
                    ParameterRules.Or(ParameterRules.Range(ParameterRules.ExactOne(ParameterRules.OfType(SymbolType.Byte)), 0, maxValue, "")),
                    SymbolType.Reg, SymbolType.DoubleReg);

            // BitsMax adds the bitWidth limit to the rule, the rule is applied to the operand
            // list, and the resulting errors are copied into ec.
            ParameterRules.Apply(
                ParameterRules.BitsMax(
                    rule,
                    bitWidth
                )
                , ops).PopulateTo(ec);
        }

        public override INyasmCode codegen(IServiceProvider provider)        
        {
            var optionService = provider.GetService<IOptionService>();

            // Any Byte operand selects the data form, which uses only the first Byte operand;
            // otherwise the operands are treated as registers.
            if (ops.Any(o => o.Type == SymbolType.Byte))
            {
                if (optionService.ChipGroup == ChipGroup.NY5AA)
                {
                    return codegenDataNY5AA(provider);
                }
                else
                {
                    return codegenDataOther(provider);
                }
            }
            else
            {
                if (optionService.ChipGroup == ChipGroup.NY5AA)
                {
                    return codegenNY5AA(provider);
                }
                else
                {
                    return codegenOther(provider);
                }
            }
        }


        private INyasmCode codegenDataOther(IServiceProvider provider)
        {
            return new NyasmCommand("M_QCI_TxByDat",
                ops.First(o => o.Type == SymbolType.Byte).NumberValue.AsExpression());
        }

        /// <summary>
        /// NY5AA picks the data entry by path: BG1, BG2, or FG for anything else, including
        /// subroutines.
        /// </summary>
        private INyasmCode codegenDataNY5AA(IServiceProvider provider)
        {
            var v = ops.First(o => o.Type == SymbolType.Byte).NumberValue;

            if (this.IsBg1)
            {
                return new NyasmCommand("BG1_Tx_Data", v.AsExpression());
            }
            else if (this.IsBg2)
            {
                return new NyasmCommand("BG2_Tx_Data", v.AsExpression());
            }
            else
            {
                return new NyasmCommand("FG_Tx_Data", v.AsExpression());
            }
        }

        /// <summary>
        /// Builds page and name argument pairs: a Reg adds one pair, and a DoubleReg adds two pairs
        /// for its H and L halves, which are looked up separately because each half has its own
        /// page.
        /// </summary>
        private INyasmCode codegenOther(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            var registerService = provider.GetService<IRegisterService>();


            var args = new List<INyasmExpression>();
            foreach(var o in ops)
            {
                if (o.Type == SymbolType.Reg)
                {
                    var r = registerService.GetRegisterByName(o.RegisterValue);
                    args.Add(r.Page.AsExpression());
                    args.Add(o.RegisterValue.AsExpression());
                }
                else if( o.Type == SymbolType.DoubleReg)
                {
                    var r1 = registerService.GetRegisterByName(o.RegisterValue + "H");
                    var r2 = registerService.GetRegisterByName(o.RegisterValue + "L");
                    args.Add(r1.Page.AsExpression());
                    args.Add((o.RegisterValue + "H").AsExpression());
                    args.Add(r2.Page.AsExpression());
                    args.Add((o.RegisterValue + "L").AsExpression());
                }
            }
            // Pads at the front with (2 or 4, 0) pairs until there are exactly eight arguments;
            // the first value is 2 on EM78F6xxN and 4 otherwise. For example, one Reg gives 2
            // arguments, so three pairs are prepended and the real pair ends up last.
            while(args.Count != 8)
            {
                args.Insert(0, 0.AsExpression());
                args.Insert(0, optionService.ChipFamily == Quaneno.Core.ChipFamily.EM78F6xxN ? 2.AsExpression() : 4.AsExpression());
            }
            return new NyasmCommand("M_QCI_TxByVar", args);
        }

        /// <summary>
        /// Same argument layout as codegenOther, but pages are rendered with AsPageExpression and
        /// the macro is chosen per path.
        /// </summary>
        private INyasmCode codegenNY5AA(IServiceProvider provider)
        {
            var optionService = provider.GetService<IOptionService>();
            var registerService = provider.GetService<IRegisterService>();


            var args = new List<INyasmExpression>();
            foreach (var o in ops)
            {
                if (o.Type == SymbolType.Reg)
                {
                    var r = registerService.GetRegisterByName(o.RegisterValue);
                    args.Add(r.Page.AsPageExpression());
                    args.Add(o.RegisterValue.AsExpression());
                }
                else if (o.Type == SymbolType.DoubleReg)
                {
                    var r1 = registerService.GetRegisterByName(o.RegisterValue + "H");
                    var r2 = registerService.GetRegisterByName(o.RegisterValue + "L");
                    args.Add(r1.Page.AsPageExpression());
                    args.Add((o.RegisterValue + "H").AsExpression());
                    args.Add(r2.Page.AsPageExpression());
                    args.Add((o.RegisterValue + "L").AsExpression());
                }
            }
            // While there are fewer than eight arguments, PageNoUsed/RamNoUsed pairs are
            // prepended. A single DoubleReg (4 arguments) therefore gets two filler pairs before
            // its H and L pairs.
            while (args.Count < 8)
            {
                args.Insert(0, FirmwareApi.RamNoUsed);
                args.Insert(0, FirmwareApi.PageNoUsed);
            }
            if (this.IsBg1)
            {
                return new NyasmCommand("BG1_Tx_Xi", args);
            }
            else if (this.IsBg2)
            {
                return new NyasmCommand("BG2_Tx_Xi", args);
            }
            else
            {
                return new NyasmCommand("FG_Tx_Xi", args);
            }
        }

        /// <summary>
        /// Like the IR receive steps, the transmit step lists FgLoop and Macro as forbidden paths.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new[] { PathType.FgLoop, PathType.Macro };
            }
        }
    }
}
