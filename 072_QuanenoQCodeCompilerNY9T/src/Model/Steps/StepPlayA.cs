/*
 * Models one PlayA or PlayAS statement and carries it through three passes: collectInformation,
 * validate and codegenCore. collectInformation turns the action name into an IPlayATarget and
 * derives vdxMode from whether that target is single. It then sets IProgramConfig flags and
 * VIO-file channel state for the routines (FG, BG1, BG2) the step runs in or is called from.
 * validate checks the operands against vdxMode and the resolved target, and codegenCore builds one
 * NyasmCommand whose name and operands depend on routine, sMode and vdxMode. target and vdxMode
 * are filled in only by collectInformation, so that pass must run before the other two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.Validators;
using Quaneno.QCode.Compiler.Validators;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    /// <summary>
    /// represent a PlayA or PlayAS
    /// </summary>
    class StepPlayA : StepSystemFunctionPlayBase
    {
        /// <summary>
        /// True for PlayAS and false for PlayA. It is fixed by the constructor and picks between
        /// the _PLAYAS and _PLAYA config flags and command names.
        /// </summary>
        private bool sMode;
        /// <summary>
        /// Set in collectInformation to the negation of target.IsSingle, and stays false when no
        /// target is resolved. It decides whether a pin is required, which operands codegen emits
        /// and which VIO flag variants are set.
        /// </summary>
        public bool vdxMode = false;

        /// <summary>
        /// Resolved from ActionName during collectInformation and read again by validate (the
        /// existence check) and codegenCore (the assembly label). It is null until
        /// collectInformation has run.
        /// </summary>
        private IPlayATarget target;

        public StepPlayA(bool sMode)
        {
            this.sMode = sMode;
        }

        public bool SMode
        {
            get
            {
                return this.sMode;
            }
        }

        /// <summary>
        /// Pin operand that supplies port and feet. It is used only when vdxMode is false, where it
        /// is required and emitted as the first two command operands.
        /// </summary>
        public NY9TOperand PinOp
        {
            get;
            set;
        }

        /// <summary>
        /// Name as written in the statement. resolve parses it to choose a VIX, AIO or vdx-or-vix
        /// target, and validate quotes it in error messages.
        /// </summary>
        public String ActionName
        {
            get;
            set;
        }

        /// <summary>
        /// Channel number. validate accepts 1 to 8, and collectInformation sets per-channel flags
        /// only for those values.
        /// </summary>
        public NY9TOperand Channel
        {
            get;
            set;
        }

        /// <summary>
        /// Optional extension, either a number in 1 to 15 or a register. codegen emits a pair of
        /// operands for it, defaulting to 15 and 1 when it is absent.
        /// </summary>
        public NY9TOperand Extension
        {
            get;
            set;
        }

        /// <summary>
        /// Emitted as the last command operand, 1 or 0. With a channel of 1 to 8 it also sets the
        /// VIO loop flag for that channel.
        /// </summary>
        public bool Loop
        {
            get;
            set;
        }

        // determine the target action
        // then use it to generate the code

        public override void collectInformation(IServiceProvider provider)
        {
            // The base pass runs first. Everything after the target is resolved reads vdxMode, so
            // resolution has to come before the flag setting below.
            base.collectInformation(provider);

            IVioFileService vioService = provider.GetService<IVioFileService>();
            IOperandService operandService = provider.GetService<IOperandService>();

            if (this.Extension != null)
            {
                // Looked up through the operand service in this pass, as PinOp is below, so that
                // validate can later check its type and range.
                operandService.findOperand(this.Extension);
            }

            // currently we have to find action-target while collectInformation phase
            // since it affect many things
            var actionService = provider.GetService<IActionService>();

            this.target = this.resolve(actionService);

            if (this.target != null)
            {
                // IsSingle is read only after TryFind has run with the full provider. A null
                // target skips both calls and leaves vdxMode false.
                this.target.TryFind(provider);

                this.vdxMode = !this.target.IsSingle;
            }

            // The pin is looked up whatever vdxMode turned out to be; validate later decides
            // whether a pin is wanted at all.
            if (this.PinOp != null)
            {
                operandService.findOperand(this.PinOp);
            }

            IProgramConfig config = provider.GetService<IProgramConfig>();

            if (this.Channel != null)
            {
                // Marks the channel as used for actions. Numbers outside 1 to 8 match no case and
                // set nothing here, and validate reports them as errors.
                switch (this.Channel.NumberValue)
                {
                    case 1:
                        {
                            config.Set(ConfigId.ACTION_MARK_CH1);
                        }
                        break;
                    case 2:
                        {
                            config.Set(ConfigId.ACTION_MARK_CH2);
                        }
                        break;
                    case 3:
                        {
                            config.Set(ConfigId.ACTION_MARK_CH3);
                        }
                        break;
                    case 4:
                        {
                            config.Set(ConfigId.ACTION_MARK_CH4);
                        }
                        break;
                    case 5:
                        {
                            config.Set(ConfigId.ACTION_MARK_CH5);
                        }
                        break;
                    case 6:
                        {
                            config.Set(ConfigId.ACTION_MARK_CH6);
                        }
                        break;
                    case 7:
                        {
                            config.Set(ConfigId.ACTION_MARK_CH7);
                        }
                        break;
                    case 8:
                        {
                            config.Set(ConfigId.ACTION_MARK_CH8);
                        }
                        break;
                }

                // The VIO service takes a zero-based index, so channel 1 maps to 0 and channel 8
                // to 7. The range check keeps any other number from reaching it.
                if (this.Loop && this.Channel.NumberValue >= 1 && this.Channel.NumberValue <= 8)
                {
                    vioService.SetLoopFlag(this.Channel.NumberValue - 1);
                }
            }

            // A subroutine can be called from several routines, so flags are set independently for
            // each of FG, BG1 and BG2 that uses it.
            if (this.InSubroutine)
            {
                if (this.Subroutine.UsedInFg)
                {
                    if (this.sMode)
                    {
                        config.Set(ConfigId.FG_PLAYAS);

                        if (this.vdxMode)
                        {
                            config.Set(ConfigId.FG_PLAYAS_VIO);
                        }
                    }
                    else
                    {
                        config.Set(ConfigId.FG_PLAYA);
                        if (this.vdxMode)
                        {
                            config.Set(ConfigId.FG_PLAYA_VIO);
                        }

                        // Plain PlayA also sets the PLAYAS flag when any WAIT*_N flag for this
                        // routine is already set. The check sees only flags present at the moment
                        // this step is collected, so the outcome depends on the order in which
                        // steps are visited.
                        if (config.IsSet(ConfigId.FG_WAITA_N) || config.IsSet(ConfigId.FG_WAITD_N) || config.IsSet(ConfigId.FG_WAITM_N) || config.IsSet(ConfigId.FG_WAITT_N) || config.IsSet(ConfigId.FG_WAITV_N))
                        {
                            config.Set(ConfigId.FG_PLAYAS);
                        }
                    }
                }

                if (this.Subroutine.UsedInBg1)
                {
                    if (this.sMode)
                    {
                        config.Set(ConfigId.BG1_PLAYAS);
                        if (this.vdxMode)
                        {
                            config.Set(ConfigId.BG1_PLAYAS_VIO);
                        }
                    }
                    else
                    {
                        config.Set(ConfigId.BG1_PLAYA);
                        if (this.vdxMode)
                        {
                            config.Set(ConfigId.BG1_PLAYA_VIO);
                        }

                        if (config.IsSet(ConfigId.BG1_WAITA_N) || config.IsSet(ConfigId.BG1_WAITD_N) || config.IsSet(ConfigId.BG1_WAITM_N) || config.IsSet(ConfigId.BG1_WAITT_N) || config.IsSet(ConfigId.BG1_WAITV_N))
                        {
                            config.Set(ConfigId.BG1_PLAYAS);
                        }
                    }
                }

                if (this.Subroutine.UsedInBg2)
                {
                    if (this.sMode)
                    {
                        config.Set(ConfigId.BG2_PLAYAS);
                        if (this.vdxMode)
                        {
                            config.Set(ConfigId.BG2_PLAYAS_VIO);
                        }
                    }
                    else
                    {
                        config.Set(ConfigId.BG2_PLAYA);
                        // As in FG and BG1, plain PlayA mode sets the PLAYA_VIO flag.
                        if (this.vdxMode)
                        {
                            config.Set(ConfigId.BG2_PLAYA_VIO);
                        }

                        if (config.IsSet(ConfigId.BG2_WAITA_N) || config.IsSet(ConfigId.BG2_WAITD_N) || config.IsSet(ConfigId.BG2_WAITM_N) || config.IsSet(ConfigId.BG2_WAITT_N) || config.IsSet(ConfigId.BG2_WAITV_N))
                        {
                            config.Set(ConfigId.BG2_PLAYAS);
                        }
                    }
                }
            }

            // Placement directly in a routine sets the same flags as the subroutine case above,
            // for the routine this step itself belongs to.
            if (this.IsFg)
            {
                if (this.sMode)
                {
                    config.Set(ConfigId.FG_PLAYAS);
                    if (this.vdxMode)
                    {
                        config.Set(ConfigId.FG_PLAYAS_VIO);
                    }
                }
                else
                {
                    config.Set(ConfigId.FG_PLAYA);
                    if (this.vdxMode)
                    {
                        config.Set(ConfigId.FG_PLAYA_VIO);
                    }

                    if (config.IsSet(ConfigId.FG_WAITA_N) || config.IsSet(ConfigId.FG_WAITD_N) || config.IsSet(ConfigId.FG_WAITM_N) || config.IsSet(ConfigId.FG_WAITT_N) || config.IsSet(ConfigId.FG_WAITV_N))
                    {
                        config.Set(ConfigId.FG_PLAYAS);
                    }
                }
            }

            if (this.IsBg1)
            {
                if (this.sMode)
                {
                    config.Set(ConfigId.BG1_PLAYAS);
                    if (this.vdxMode)
                    {
                        config.Set(ConfigId.BG1_PLAYAS_VIO);
                    }
                }
                else
                {
                    config.Set(ConfigId.BG1_PLAYA);
                    if (this.vdxMode)
                    {
                        config.Set(ConfigId.BG1_PLAYA_VIO);
                    }

                    if (config.IsSet(ConfigId.BG1_WAITA_N) || config.IsSet(ConfigId.BG1_WAITD_N) || config.IsSet(ConfigId.BG1_WAITM_N) || config.IsSet(ConfigId.BG1_WAITT_N) || config.IsSet(ConfigId.BG1_WAITV_N))
                    {
                        config.Set(ConfigId.BG1_PLAYAS);
                    }
                }
            }
            
            if (this.IsBg2)
            {
                if (this.sMode)
                {
                    config.Set(ConfigId.BG2_PLAYAS);
                    if (this.vdxMode)
                    {
                        config.Set(ConfigId.BG2_PLAYAS_VIO);
                    }
                }
                else
                {
                    config.Set(ConfigId.BG2_PLAYA);
                    if (this.vdxMode)
                    {
                        // As in the subroutine block, BG2 in plain PlayA mode sets the PLAYA_VIO
                        // flag.
                        config.Set(ConfigId.BG2_PLAYA_VIO);
                    }

                    if (config.IsSet(ConfigId.BG2_WAITA_N) || config.IsSet(ConfigId.BG2_WAITD_N) || config.IsSet(ConfigId.BG2_WAITM_N) || config.IsSet(ConfigId.BG2_WAITT_N) || config.IsSet(ConfigId.BG2_WAITV_N))
                    {
                        config.Set(ConfigId.BG2_PLAYAS);
                    }
                }
            }

            // The channel bookkeeping below applies only when a channel is given; a step without a
            // Channel sets none of these flags.
            if (this.Channel != null)
            {
                // Marks the channel as used the first time it is seen. Later steps on the same
                // channel skip the call.
                if (!vioService.IsChannelUsed(this.Channel.NumberValue))
                {
                    vioService.SetChannelUsed(this.Channel.NumberValue);
                }

                // vdxMode chooses between two per-channel ConfigId families. Only channels 1 to 8
                // set anything.
                if (this.vdxMode)
                {
                    switch (this.Channel.NumberValue)
                    {
                        case 1:
                            {
                                config.Set(ConfigId.ACTION_TYPE_VIO_CH1);
                                break;
                            }

                        case 2:
                            {
                                config.Set(ConfigId.ACTION_TYPE_VIO_CH2);
                                break;
                            }

                        case 3:
                            {
                                config.Set(ConfigId.ACTION_TYPE_VIO_CH3);
                                break;
                            }

                        case 4:
                            {
                                config.Set(ConfigId.ACTION_TYPE_VIO_CH4);
                                break;
                            }

                        case 5:
                            {
                                config.Set(ConfigId.ACTION_TYPE_VIO_CH5);
                                break;
                            }

                        case 6:
                            {
                                config.Set(ConfigId.ACTION_TYPE_VIO_CH6);
                                break;
                            }

                        case 7:
                            {
                                config.Set(ConfigId.ACTION_TYPE_VIO_CH7);
                                break;
                            }

                        case 8:
                            {
                                config.Set(ConfigId.ACTION_TYPE_VIO_CH8);
                                break;
                            }
                    }
                }
                else
                {
                    switch (this.Channel.NumberValue)
                    {
                        case 1:
                            {
                                config.Set(ConfigId.ACTION_TYPE_VDX_CH1);
                                break;
                            }

                        case 2:
                            {
                                config.Set(ConfigId.ACTION_TYPE_VDX_CH2);
                                break;
                            }

                        case 3:
                            {
                                config.Set(ConfigId.ACTION_TYPE_VDX_CH3);
                                break;
                            }

                        case 4:
                            {
                                config.Set(ConfigId.ACTION_TYPE_VDX_CH4);
                                break;
                            }

                        case 5:
                            {
                                config.Set(ConfigId.ACTION_TYPE_VDX_CH5);
                                break;
                            }

                        case 6:
                            {
                                config.Set(ConfigId.ACTION_TYPE_VDX_CH6);
                                break;
                            }

                        case 7:
                            {
                                config.Set(ConfigId.ACTION_TYPE_VDX_CH7);
                                break;
                            }

                        case 8:
                            {
                                config.Set(ConfigId.ACTION_TYPE_VDX_CH8);
                                break;
                            }
                    }
                }

                if (this.Extension != null)
                {
                    // An extension flag is set only when the extension differs from the default
                    // pair codegen emits: a number above 1, or any register. For example,
                    // Extension 1 sets nothing, while Extension 4 or a register sets the flag for
                    // the channel.
                    if ((this.Extension.NY9TType == NY9TSymbolType.NUMBER && (this.Extension.NumberValue > 1)) || (this.Extension.NY9TType == NY9TSymbolType.REGISTER))
                    {
                        if (this.vdxMode)
                        {
                            switch (this.Channel.NumberValue)
                            {
                                case 1:
                                    {
                                        config.Set(ConfigId.ACTION_VDX_EXTENSION_CH1);
                                    }
                                    break;
                                case 2:
                                    {
                                        config.Set(ConfigId.ACTION_VDX_EXTENSION_CH2);
                                    }
                                    break;
                                case 3:
                                    {
                                        config.Set(ConfigId.ACTION_VDX_EXTENSION_CH3);
                                    }
                                    break;
                                case 4:
                                    {
                                        config.Set(ConfigId.ACTION_VDX_EXTENSION_CH4);
                                    }
                                    break;
                                case 5:
                                    {
                                        config.Set(ConfigId.ACTION_VDX_EXTENSION_CH5);
                                    }
                                    break;
                                case 6:
                                    {
                                        config.Set(ConfigId.ACTION_VDX_EXTENSION_CH6);
                                    }
                                    break;
                                case 7:
                                    {
                                        config.Set(ConfigId.ACTION_VDX_EXTENSION_CH7);
                                    }
                                    break;
                                case 8:
                                    {
                                        config.Set(ConfigId.ACTION_VDX_EXTENSION_CH8);
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            switch (this.Channel.NumberValue)
                            {
                                case 1:
                                    {
                                        config.Set(ConfigId.ACTION_VIX_EXTENSION_CH1);
                                    }
                                    break;
                                case 2:
                                    {
                                        config.Set(ConfigId.ACTION_VIX_EXTENSION_CH2);
                                    }
                                    break;
                                case 3:
                                    {
                                        config.Set(ConfigId.ACTION_VIX_EXTENSION_CH3);
                                    }
                                    break;
                                case 4:
                                    {
                                        config.Set(ConfigId.ACTION_VIX_EXTENSION_CH4);
                                    }
                                    break;
                                case 5:
                                    {
                                        config.Set(ConfigId.ACTION_VIX_EXTENSION_CH5);
                                    }
                                    break;
                                case 6:
                                    {
                                        config.Set(ConfigId.ACTION_VIX_EXTENSION_CH6);
                                    }
                                    break;
                                case 7:
                                    {
                                        config.Set(ConfigId.ACTION_VIX_EXTENSION_CH7);
                                    }
                                    break;
                                case 8:
                                    {
                                        config.Set(ConfigId.ACTION_VIX_EXTENSION_CH8);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds every problem to ec rather than stopping at the first, so one step can report
        /// several errors. It reads vdxMode and target, which only collectInformation sets.
        /// </summary>
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var operandService = provider.GetService<IOperandService>();

            base.validate(ec, provider);

            // Both PlayA and PlayAS are rejected inside an interrupt; the statement name in the
            // message follows sMode.
            if (this.InInterrupt)
            {
                if (sMode)
                {
                    ec.Add(this.Location, QCodeErrorId.InterruptFobiddenStatement, "PlayAS");
                }
                else
                {
                    ec.Add(this.Location, QCodeErrorId.InterruptFobiddenStatement, "PlayA");
                }
            }

            if (this.PinOp != null)
            {
                // The operand service checks the pin first, before the mode-specific rules below
                // add their own errors.
                operandService.validateOperand(ec, this.PinOp);
            }

            // in vdx mode, pin is no need
            if (this.vdxMode)
            {
                if (this.PinOp != null)
                {
                    // Supplying a pin for a vdx target is an error even when the pin itself passed
                    // the check above.
                    ec.Add(this.PinOp.Location, QCodeErrorId.PlayAnWithVdxActionNoNeedPin, this.ActionName);
                }
            }
            else
            {
                if (this.PinOp != null)
                {
                    // Without vdx, the pin must have the PIN symbol type; a missing pin is a
                    // separate error that names the action.
                    ParameterRules.Apply(NY9TParameterRules.OfNY9TType(NY9TSymbolType.PIN), this.PinOp).PopulateTo(ec);
                }
                else
                {
                    ec.Add(this.Location, QCodeErrorId.PlayAnWithPulseActionNeedPin, this.ActionName);
                }
            }
            var vioService = provider.GetService<IVioFileService>();
            // Any PlayA needs at least one video asset in the program. This is checked
            // independently of whether the target is found.
            if (!vioService.AllVioFiles.Any())
            {
                ec.Add(this.Location, QCodeErrorId.NoVideoAssetIncluded);
            }

            // A null target and a target whose Exists is false produce the same error.
            if (this.target == null || !target.Exists)
            {
                ec.Add(this.Location, QCodeErrorId.PlayAnTargetNotFound, this.ActionName);
            }

            if (Channel != null)
            {
                // Channel is range-checked only when it is present; an absent channel passes this
                // step.
                ParameterRules.Apply(NY9TParameterRules.IsChannel(Enumerable.Range(1, 8), "Ch1 ~ Ch8"), Channel).PopulateTo(ec);
            }

            if (Extension != null)
            {
                // Extension is checked against a rule built from a 1 to 15 range on NUMBER
                // together with the REGISTER type. These are the two kinds collectInformation and
                // codegenCore handle.
                ParameterRules.Apply(
                       NY9TParameterRules.OfNY9TType(ParameterRules.Or(ParameterRules.Range(NY9TParameterRules.OfNY9TType(NY9TSymbolType.NUMBER), 1, 15, "")),
                                                       NY9TSymbolType.REGISTER), Extension).PopulateTo(ec);
            }
        }

        /// <summary>
        /// The command name is the routine prefix (FG, BG1 or BG2), then PLAYAS or PLAYA by sMode,
        /// then _VIO when vdxMode is true. These are the same names as the config flags set in
        /// collectInformation. For example, a PlayAS in BG1 with vdxMode true gives BG1_PLAYAS_VIO.
        /// </summary>
        protected override INyasmCode codegenCore(IServiceProvider provider)
        {
            String name = String.Empty;
            if (this.IsFg)
            {
                if (this.sMode)
                {
                    if (this.vdxMode)
                    {
                        name = "FG_PLAYAS_VIO";
                    }
                    else
                    {
                        name = "FG_PLAYAS";
                    }
                }
                else
                {
                    if (this.vdxMode)
                    {
                        name = "FG_PLAYA_VIO";
                    }
                    else
                    {
                        name = "FG_PLAYA";
                    }
                }
            }
            else if (this.IsBg1)
            {
                if (this.sMode)
                {
                    if (vdxMode)
                    {
                        name = "BG1_PLAYAS_VIO";
                    }
                    else
                    {
                        name = "BG1_PLAYAS";
                    }
                }
                else
                {
                    if (vdxMode)
                    {
                        name = "BG1_PLAYA_VIO";
                    }
                    else
                    {
                        name = "BG1_PLAYA";
                    }
                }
            }
            else if (this.IsBg2)
            {
                if (this.sMode)
                {
                    if (vdxMode)
                    {
                        name = "BG2_PLAYAS_VIO";
                    }
                    else
                    {
                        name = "BG2_PLAYAS";
                    }
                }
                else
                {
                    if (vdxMode)
                    {
                        name = "BG2_PLAYA_VIO";
                    }
                    else
                    {
                        name = "BG2_PLAYA";
                    }
                }
            }

            // Operand order: pin port and feet (without vdx only), channel, target label, two
            // extension values, loop flag. Example: a PlayA with a pin, channel 2, no extension
            // and Loop on gives port, feet, 2, label, 15, 1, 1. In vdxMode the same step gives 2,
            // label, 15, 1, 1.
            List<INyasmExpression> childrens = new List<INyasmExpression>();

            // PinOp is dereferenced only in this branch, so a vdx step never touches it.
            if (!this.vdxMode)
            {
                childrens.AddRange(new INyasmExpression[]{
                    this.PinOp.PinValue.Port.AsExpression(),
                    this.PinOp.PinValue.Feet.AsExpression(),
                    this.Channel.NumberValue.AsExpression(),
                    this.target.GetAsmLabel().AsExpression()
                  });
            }
            else
            {
                childrens.AddRange(new INyasmExpression[]{
                    this.Channel.NumberValue.AsExpression(),
                    this.target.GetAsmLabel().AsExpression()
                  });
            }

            // during code-gen, we get register value.
            if (this.Extension != null)
            {
                // A register extension emits the register's page, taken from the register service,
                // followed by the register name. A number extension emits 15 followed by the
                // number, so Extension 7 gives 15, 7.
                if (this.Extension.NY9TType == NY9TSymbolType.REGISTER)
                {
                    // The register's page is looked up by name only in this pass.
                    var registerService = provider.GetService<IRegisterService>();
                    var reg = registerService.GetRegisterByName(this.Extension.RegisterValue);

                    childrens.Add(reg.Page.AsExpression());
                    childrens.Add(this.Extension.RegisterValue.AsExpression());
                }
                else if (this.Extension.NY9TType == NY9TSymbolType.NUMBER)
                {
                    childrens.Add((15).AsExpression());
                    childrens.Add(this.Extension.NumberValue.AsExpression());
                }
            }
            else
            {
                // Without an extension the pair is 15 and 1. This matches an explicit Extension of
                // 1, for which collectInformation also sets no extension flag.
                childrens.Add((15).AsExpression());
                childrens.Add((1).AsExpression());
            }

            childrens.Add(this.Loop ? (1).AsExpression() : (0).AsExpression());

            return new NyasmCommand(name, childrens);
        }

        /// <summary>
        /// Lists the five path kinds this step is forbidden in; a new array is built on each read.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new PathType[] { PathType.AbnormalMonitor, PathType.FgRoutine, PathType.BgRoutine_1, PathType.BgRoutine_2, PathType.MonitorRoutine }; }
        }

        /// <summary>
        /// resolve which ActionFile will be target
        /// cases:
        /// XXX.YYY
        ///   treat as VIX
        /// XXX matching the label of an AIO configuration
        ///   treat as AIO
        /// any other XXX
        ///   treat as vdxOrVix
        /// </summary>
        /// <param name="service">service</param>
        private IPlayATarget resolve(IActionService service)
        {
            // The pattern needs exactly one dot between two runs of word characters spanning the
            // whole name, ignoring case. For example, "Walk.Left" becomes VixTarget("Walk",
            // "Left"), while "Walk" or "a.b.c" do not match and fall through to the label lookup.
            var vixSignRegex = new Regex(@"^(?<VIX>(?<VIX_FILE>\w+)\.(?<VIX_SIG>\w+))$", RegexOptions.IgnoreCase);

            // first, try to find VIX_FILE.VIX_SIG
            Match vixSignMatch = vixSignRegex.Match(this.ActionName);
            // The VIX group covers the whole pattern, so its Success is the same as a full match.
            // ActionName must not be null, because Regex.Match throws on null input.
            if (vixSignMatch.Groups["VIX"].Success)
            {
                string fileName = vixSignMatch.Groups["VIX_FILE"].Value;
                string sign = vixSignMatch.Groups["VIX_SIG"].Value;

                return new VixTarget(fileName, sign);
            }
            else
            {
                // if nothing found, lookup all aio configuration file
                var aioConfig = service.Configs.FirstOrDefault(c => 0 == String.Compare(this.ActionName, c.Label, true));
                // The label comparison ignores case, so "Dance" matches a config labelled "DANCE".
                // Only whether some config matches matters, since AioTarget receives ActionName
                // and not the config.
                if (aioConfig == null)
                {
                    return new VdxOrVixTarget(this.ActionName);
                }
                else
                {
                    return new AioTarget(this.ActionName);
                }
            }
        }
    }
}
