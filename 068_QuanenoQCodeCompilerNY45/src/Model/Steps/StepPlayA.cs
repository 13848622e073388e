/*
 * Compiles a PlayA or PlayAS step that plays an action on a channel. collectInformation resolves
 * the action name to one of three target kinds and lets the target look itself up. It also
 * records, in the program configuration and the pin service, which PlayA variants, channels and
 * loop settings are used. validate then checks the operands and the resolved target, and codegen
 * emits the command. A pin operand switches the step to its pin form, which changes validation,
 * the command name and the argument list. validate and codegen read the target and mode that
 * collectInformation sets, so collectInformation must run first.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.CodeGen;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepPlayA : StepSystemFunctionPlayBase
    {
        /// <summary>
        /// True when a pin operand is present. It is set in collectInformation and read by
        /// setConfig, validate and getCommandName.
        /// </summary>
        bool vixMode;
        public bool Loop;
        /// <summary>
        /// VB1 PlayA 形式であるならtrue。
        /// </summary>
        public bool SMode { get; private set; }
   
        public Operand PinOp { get; set; }
        public Operand Channel { get; set; }
        public NameModel ActionName { get; set; }

        public StepPlayA(bool sMode)
        {
            this.SMode = sMode;
        }

        /// <summary>
        /// Assigned in collectInformation. resolveTarget always returns an object, so the target is
        /// not null afterwards even when the action does not exist.
        /// </summary>
        IPlayATarget target;

        /// <summary>
        /// 必要な指定回数を集計をします。このメソッドは、すべてのオペランドが取得された後に呼ばれます。
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            var config = provider.GetService<IProgramConfig>();
            var optervice = provider.GetService<IOperandService>();
            var pinservice = provider.GetService<IVioPinService>();
            var actionservice = provider.GetService<IActionService>();
            if (this.PinOp != null)
            {
                optervice.findOperand(this.PinOp);
            }
            // Must be set before setConfig and the Enable calls below, which branch on it.
            this.vixMode = this.PinOp  != null ;
            // A missing channel is passed on as -1.
            int channel = this.Channel == null ? -1 : this.Channel.NumberValue;
            pinservice.UseChannel( channel);



            this.target = resolveTarget(ActionName.Text, actionservice);
            if (target != null)
            {
                target.TryFind(provider);
            }


            // setConfig reads vixMode, IsBg1, IsBg2 and SMode, so it comes after the vixMode
            // assignment.
            setConfig(config);



            if (vixMode)
            {
                pinservice.EnableVixOnChannel(channel);
            }
            else
            {
                pinservice.EnableVdxOnChannel(channel);
            }


            // A loop is recorded on both the target and the channel.
            if (this.Loop)//ループ指定されている
            {
                if (target != null)
                {
                    target.EnableLoop();
                    pinservice.EnableLoopOnChannel(channel);
                }
            }

            // Runs for every target kind; a target that was not found returns without recording
            // anything.
            target.SetChannelMaxMark(channel, provider);

        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            base.validate(ec, provider);
            var optervice = provider.GetService<IOperandService>();
            var vioservice = provider.GetService<IVioFileService>();
            if (this.PinOp != null )
            {
                optervice.validateOperand(ec, this.PinOp);
            }
         
            


            // The channel must be a Number operand within the supported action channels.
            ParameterRules.Apply(
                ParameterRules.OfType(
                    ParameterRules.IsChannel(Info.SupportedActionChannels, Info.ActionChannelsText_NumberOrChannel),
                    new SymbolType[] { SymbolType.Number }),
                new Operand[] { Channel }).PopulateTo(ec);





            // In pin mode the pin operand must be Raw.
            if (vixMode)
            {
                ParameterRules.Apply(
                    ParameterRules.OfType(new SymbolType[] { SymbolType.Raw }),
                    new Operand[] { PinOp }).PopulateTo(ec);
            }

            if (!vioservice.AllVioFiles.Any())
            {
                ec.Add(this.Location, QCodeErrorId.NO_133);
            }

            // Each of the three checks below ends validation, so a step reports at most one of
            // NO_533, NO_392 and NO_391.
            if (!target.Exists)
            {
                ec.Add(this.ActionName.Location, QCodeErrorId.NO_533, ActionName.Text);
                return;
            }

            // A single-signal target, such as one named "file.signal", needs a pin, and a
            // multi-signal target must not have one. For example, "walk.step1" without a pin gives
            // NO_392.
            if (target.IsSingle && PinOp == null)
            {
                ec.Add(this.Location, QCodeErrorId.NO_392, ActionName.Text);
                return;
            }
            if (!target.IsSingle && PinOp != null)
            {
                ec.Add(this.PinOp.Location, QCodeErrorId.NO_391, ActionName.Text);
                return;
            }
          

        }
        public override INyasmCode codegen(IServiceProvider provider)
        {

            // The pin form passes port, pin number (Feet), channel, data label and a loop flag of
            // 1 or 0; the plain form drops the first two. Both forms read Channel.NumberValue
            // directly, so they expect a channel operand.
            if (this.PinOp != null)
            {
                INyasmExpression[] oprs = {
                     CodegenHelper.AsExpression(this.PinOp.PinValue.Port),
                     CodegenHelper.AsExpression(this.PinOp.PinValue.Feet),
                     CodegenHelper.AsExpression(this.Channel.NumberValue),
                     CodegenHelper.AsExpression(target.GetAsmLabel()),
                     Loop ? CodegenHelper.AsExpression(1) : CodegenHelper.AsExpression(0),
                };
                return new NyasmCommand(getCommandName(), oprs);
            }
            else
            {
                INyasmExpression[] oprs = {
               
                     CodegenHelper.AsExpression(this.Channel.NumberValue),
                     CodegenHelper.AsExpression(target.GetAsmLabel()),
                     Loop ? CodegenHelper.AsExpression(1) : CodegenHelper.AsExpression(0),
                };
                return new NyasmCommand(getCommandName(), oprs);
            }
        }

        /// <summary>
        /// Picks the target kind from the name. "walk.step1" matches the file.signal pattern and
        /// becomes VixTarget("walk", "step1"). "walk" becomes an AioTarget when an action
        /// configuration is labelled "walk" in any case, and a VdxOrVixTarget otherwise. The
        /// pattern matches only word characters on each side of a single dot.
        /// </summary>
        private IPlayATarget resolveTarget(string actionName, IActionService service)
        {
            // vix 修飾。
            var pattern = new System.Text.RegularExpressions.Regex(@"^(?<VIX>(?<VIX_FILE>\w+)\.(?<VIX_SIG>\w+))$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            var match = pattern.Match(actionName);
            if (match.Success)
            {
                var file = match.Groups["VIX_FILE"].Value;
                var signal = match.Groups["VIX_SIG"].Value;


                return new VixTarget(file, signal);
            }


            var aioConfig = service.Configs.FirstOrDefault(c => string.Compare(c.Label, actionName, true) == 0);
            if (aioConfig == null)
            {
                return new VdxOrVixTarget(actionName);

            }
            else
            {
                return new AioTarget(actionName);
            }
        }
        /// <summary>
        /// Sets one usage flag for the path and mode, plus the matching _AIO flag when there is no
        /// pin operand. Bg1 is tested before Bg2, and a step without a background path counts as
        /// foreground. For example, a BG2 PlayAS step without a pin sets hasBg2PlayAS and
        /// hasBg2PlayAS_AIO.
        /// </summary>
        void setConfig(IProgramConfig config)
        {
            if (IsBg1)
            {
                if (SMode)
                {
                    config.hasBg1PlayAS = true;

                    if (!vixMode)
                    {
                        config.hasBg1PlayAS_AIO = true;
                    }
                }
                else
                {
                    config.hasBg1PlayA = true;

                    if (!vixMode)
                    {
                        config.hasBg1PlayA_AIO = true;
                    }
                }
            }
            else if (IsBg2)
            {
                if (SMode)
                {
                    config.hasBg2PlayAS = true;



                    if (!vixMode)
                    {
                        config.hasBg2PlayAS_AIO = true;
                    }
                }
                else
                {
                    config.hasBg2PlayA = true;


                    if (!vixMode)
                    {
                        config.hasBg2PlayA_AIO = true;
                    }
                }
            }
            else
            {


                if (SMode)
                {
                    config.hasFgPlayAS = true;
                    if (!vixMode)
                    {
                        config.hasFgPlayAS_AIO = true;
                    }
                }
                else
                {
                    config.hasFgPlayA = true;
                    if (!vixMode)
                    {
                        config.hasFgPlayA_AIO = true;
                    }
                }
            }

        }
        /// <summary>
        /// The name combines a path prefix (BG1_, BG2_ or FG_), PlayA or PlayAS chosen by SMode,
        /// and a "_VIO" suffix when no pin operand was given. For example, a foreground PlayA
        /// without a pin emits "FG_PlayA_VIO".
        /// </summary>
        private string getCommandName()
        {
            if (this.vixMode)
            {
                if (IsBg1)
                {
                    return SMode ? "BG1_PlayAS" : "BG1_PlayA";
                }
                else if (IsBg2)
                {
                    return SMode ? "BG2_PlayAS" : "BG2_PlayA";
                }
                else
                {
                    return SMode ? "FG_PlayAS" : "FG_PlayA";
                }
            }
            else
            {
                if (IsBg1)
                {
                    return SMode ? "BG1_PlayAS_VIO" : "BG1_PlayA_VIO";
                }
                else if (IsBg2)
                {
                    return SMode ? "BG2_PlayAS_VIO" : "BG2_PlayA_VIO";
                }
                else
                {
                    return SMode ? "FG_PlayAS_VIO" : "FG_PlayA_VIO";
                }
            }
        }
     
     
    }
}
