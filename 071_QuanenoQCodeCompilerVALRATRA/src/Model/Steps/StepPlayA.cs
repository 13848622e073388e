/*
 * Compiles a play-action step, in either the plain form or the S form chosen at construction.
 * collectInformation resolves the action name into a target and decides whether the step is in VDX
 * mode. It then sets the program config flags for the channel and the task, and records channel
 * use and loop flags in the VIO file service. validate and both codegen methods read the target
 * and the mode stored by collectInformation, so that method has to run first. codegen emits an
 * M_QCI_PlayA or M_QCI_PlayAS call, and codegenForSentence emits an M_STC_PlayVIO command.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    internal class StepPlayA : StepSystemFunctionPlayBase
    {
        /// <summary>
        /// Selects the S variant: it picks M_QCI_PlayAS in codegen, appends 0 instead of 1 in
        /// codegenForSentence, and sets the PLAYAS flags in setConfig.
        /// </summary>
        private bool sMode;
        /// <summary>
        /// True when the resolved target reports it is not single. It is set only in
        /// collectInformation and stays false if no target was resolved.
        /// </summary>
        private bool vdxMode;
        /// <summary>
        /// Resolved from ActionName in collectInformation and used later for the existence check
        /// and the asm label.
        /// </summary>
        private IPlayATarget target;

        public string ActionName { get; set; } = string.Empty;

        public StepPlayA(bool sMode)
        {
            this.sMode = sMode;
        }
        
        public Operand PinOp { get; set; }
        public NumberModel Channel { get; set; }
        public bool Loop { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            var op = provider.GetService<IOperandService>();
            var config = provider.GetService<IProgramConfig>();
            var viof = provider.GetService<IVioFileService>();

            // TryFind is called before IsSingle is read, so the mode reflects what the lookup
            // found through the provider.
            target = resolve(provider.GetService<IActionService>());
            if(target != null)
            {
                target.TryFind(provider);
                vdxMode = !target.IsSingle;
            }

            if (PinOp != null) op.findOperand(PinOp);

            #region Config
            //  ACTION_CH%d.
            if(this.Channel != null)
            {
                // Channel values outside 1 to 8 set no flag here; validate reports them through
                // the IsChannel rule.
                switch (this.Channel.Value)
                {
                    case 1:
                        config.Set(ConfigId.ACTION_CH1);
                        break;
                    case 2:
                        config.Set(ConfigId.ACTION_CH2);
                        break;
                    case 3:
                        config.Set(ConfigId.ACTION_CH3);
                        break;
                    case 4:
                        config.Set(ConfigId.ACTION_CH4);
                        break;
                    case 5:
                        config.Set(ConfigId.ACTION_CH5);
                        break;
                    case 6:
                        config.Set(ConfigId.ACTION_CH6);
                        break;
                    case 7:
                        config.Set(ConfigId.ACTION_CH7);
                        break;
                    case 8:
                        config.Set(ConfigId.ACTION_CH8);
                        break;
                }
            }

            // The loop flag index is zero-based, so channel 3 sets index 2, while the channel-used
            // set below takes the one-based value.
            if(Loop && this.Channel != null && this.Channel.Value >= 1 && this.Channel.Value <= 8)
            {
                viof.SetLoopFlag(this.Channel.Value - 1);
            }

            // Runs after vdxMode is known, because setConfig adds the _VIO flags only in VDX mode.
            this.setConfig(config);

            //  使用チャンネルを設定
            if (this.Channel != null && !viof.IsChannelUsed(this.Channel.Value))
                viof.SetChannelUsed(this.Channel.Value);

            //  TypeVIO プログラム設定
            if (this.Channel != null)
            {
                // Each channel is marked as either VDX-typed or VIX-typed for the program,
                // depending on the target's mode.
                if(vdxMode)
                {
                    switch (this.Channel.Value)
                    {
                        case 1:
                            config.Set(ConfigId.ACTION_TYPE_VDX_CH1);
                            break;
                        case 2:
                            config.Set(ConfigId.ACTION_TYPE_VDX_CH2);
                            break;
                        case 3:
                            config.Set(ConfigId.ACTION_TYPE_VDX_CH3);
                            break;
                        case 4:
                            config.Set(ConfigId.ACTION_TYPE_VDX_CH4);
                            break;
                        case 5:
                            config.Set(ConfigId.ACTION_TYPE_VDX_CH5);
                            break;
                        case 6:
                            config.Set(ConfigId.ACTION_TYPE_VDX_CH6);
                            break;
                        case 7:
                            config.Set(ConfigId.ACTION_TYPE_VDX_CH7);
                            break;
                        case 8:
                            config.Set(ConfigId.ACTION_TYPE_VDX_CH8);
                            break;
                    }
                }
                else
                {
                    switch (this.Channel.Value)
                    {
                        case 1:
                            config.Set(ConfigId.ACTION_TYPE_VIX_CH1);
                            break;
                        case 2:
                            config.Set(ConfigId.ACTION_TYPE_VIX_CH2);
                            break;
                        case 3:
                            config.Set(ConfigId.ACTION_TYPE_VIX_CH3);
                            break;
                        case 4:
                            config.Set(ConfigId.ACTION_TYPE_VIX_CH4);
                            break;
                        case 5:
                            config.Set(ConfigId.ACTION_TYPE_VIX_CH5);
                            break;
                        case 6:
                            config.Set(ConfigId.ACTION_TYPE_VIX_CH6);
                            break;
                        case 7:
                            config.Set(ConfigId.ACTION_TYPE_VIX_CH7);
                            break;
                        case 8:
                            config.Set(ConfigId.ACTION_TYPE_VIX_CH8);
                            break;
                    }
                }
            }
            #endregion

        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var op = provider.GetService<IOperandService>();
            var viof = provider.GetService<IVioFileService>();

            base.validate(ec, provider);

            if (PinOp != null) op.validateOperand(ec, PinOp);

            // In VDX mode a pin operand is rejected as unneeded. Otherwise a pin is required and
            // must resolve to a Pin symbol.
            if(vdxMode)
            {
                if(PinOp != null)
                {
                    ec.Add(PinOp.Location, QCodeErrorId.ACTION_NOT_NEED_PARAM, ActionName);
                }
            }
            else
            {
                if (PinOp != null)
                {
                    ParameterRules.Apply(
                        ParameterRules.OfType(SymbolType.Pin),
                        PinOp
                    ).PopulateTo(ec);
                }
                else
                {
                    ec.Add(this.Location, QCodeErrorId.PLAYA_REQUIRE_PARAM, ActionName);
                }
            }
            

            // Reported when the VIO file service holds no files at all, regardless of which action
            // is named.
            if (viof.AllVioFiles.Count() == 0)
            {
                ec.Add(Location, QCodeErrorId.ACTION_FILE_EMPTY);
            }

            // Covers both an unresolved target and one whose lookup in collectInformation found
            // nothing.
            if(target == null || !target.Exists)
            {
                ec.Add(Location, QCodeErrorId.ACTION_NOT_FOUND, ActionName);
            }

            // The channel number is wrapped in an Operand carrying the channel's own location, so
            // range errors point at the channel literal rather than at the whole step.
            ParameterRules.Apply(
                ParameterRules.IsChannel(Info.SupportedActionChannels, Info.ActionChannelsText_ChannelOnly),
                new Operand(Channel.Value) { Location = Channel.Location}
            ).PopulateTo(ec);

        }

        public override bool SupportsSentence => true;

        public override INyasmCode codegen(IServiceProvider provider)
        {
            string name = "M_QCI_PlayA";
            if (this.sMode)
                name = "M_QCI_PlayAS";
            // Channels are passed zero-based, so channel 1 becomes 0.
            var channel = CodegenHelper.AsExpression(Channel.Value - 1);
            // Port and feet default to 0 when there is no pin, which is the VDX case validated
            // above.
            var port = CodegenHelper.AsExpression(0);
            var feet = CodegenHelper.AsExpression(0);
            if (PinOp != null)
            {
                port = CodegenHelper.AsExpression(PinOp.PinValue.Port);
                feet = CodegenHelper.AsExpression(PinOp.PinValue.Feet);
            }

            var label = CodegenHelper.AsExpression(target.GetAsmLabel());
            // Argument order is FBG, channel, port, feet, label, and then 1 or 0 for Loop.
            return new NyasmCommand(name, new INyasmExpression[] {
                FBG, channel, port, feet, label, Loop ? CodegenHelper.AsExpression(1) : CodegenHelper.AsExpression(0)
            });
        }

        public override INyasmCode codegenForSentence(IServiceProvider provider)
        {
            var viof = provider.GetService<IVioFileService>();
            var p = new List<INyasmExpression>();
            var label = target.GetAsmLabel();
            // The sentence form puts the label first and the zero-based channel second, unlike
            // codegen.
            p.Add(CodegenHelper.AsExpression(label));
            p.Add(CodegenHelper.AsExpression(Channel.Value - 1));
            if(vdxMode)
            {
                // VDX targets pass a fixed port value of 0xf and a pin mask of 0 in place of a
                // pin.
                p.Add(CodegenHelper.AsExpression(0xf));
                p.Add(CodegenHelper.AsExpression(0));
            }
            else
            {
                p.Add(CodegenHelper.AsExpression((int)PinOp.PinValue.Port));
                // Feet is sent as a bit mask rather than an index, so feet 3 becomes 1 << 3 = 8.
                p.Add(CodegenHelper.AsExpression(1 << PinOp.PinValue.Feet));
            }
            
            // The trailing flag is 0 for the S variant and 1 for the plain one; Loop is not passed
            // in this form.
            if (sMode)
                p.Add(CodegenHelper.AsExpression(0));
            else
                p.Add(CodegenHelper.AsExpression(1));
            return new NyasmCommand("M_STC_PlayVIO", p.ToArray());
        }

        private IPlayATarget resolve(IActionService service)
        {
            // A name of word characters with exactly one dot becomes a VixTarget, matched
            // case-insensitively. For example "abc.x1" gives file "abc" and signal "x1".
            var reVix = new Regex(@"^(?<VIX>(?<VIX_FILE>\w+)\.(?<VIX_SIG>\w+))$", RegexOptions.IgnoreCase);
            var m = reVix.Match(ActionName);
            if (m.Success)
            {
                var file = m.Groups["VIX_FILE"].Value;
                var channel = m.Groups["VIX_SIG"].Value;
                return new VixTarget(file, channel);
            }
            // Dotted names return above, so only undotted names reach this case-insensitive label
            // lookup. A matching config yields an AioTarget, and no match yields a VdxOrVixTarget.
            var aio = service.Configs
                .FirstOrDefault(c => string.Compare(c.Label, this.ActionName, true) == 0);
            if (aio == null)
            {
                return new VdxOrVixTarget(ActionName);
            }

            return new AioTarget(ActionName);
        }

        private void setConfig(IProgramConfig config)
        {
            // The BG1, BG2 and FG checks are independent ifs, so a step flagged for more than one
            // task sets the flags for each of them.
            if (IsBg1)
            {
                if (sMode)
                {
                    config.Set(ConfigId.BG1_PLAYAS);
                    if (vdxMode)
                    {
                        config.Set(ConfigId.BG1_PLAYAS_VIO);
                    }
                }
                else
                {
                    config.Set(ConfigId.BG1_PLAYA);
                    if (vdxMode)
                    {
                        config.Set(ConfigId.BG1_PLAYA_VIO);
                    }
                }
            }
            if (IsBg2)
            {
                if (sMode)
                {
                    config.Set(ConfigId.BG2_PLAYAS);
                    if (vdxMode)
                    {
                        config.Set(ConfigId.BG2_PLAYAS_VIO);
                    }
                }
                else
                {
                    config.Set(ConfigId.BG2_PLAYA);
                    if (vdxMode)
                    {
                        config.Set(ConfigId.BG2_PLAYA_VIO);
                    }
                }
            }
            if (IsFg)
            {
                if (sMode)
                {
                    config.Set(ConfigId.FG_PLAYAS);
                    if (vdxMode)
                    {
                        config.Set(ConfigId.FG_PLAYAS_VIO);
                    }
                }
                else
                {
                    config.Set(ConfigId.FG_PLAYA);
                    if (vdxMode)
                    {
                        config.Set(ConfigId.FG_PLAYA_VIO);
                    }
                }
            }
        }
    }
}
