/*
 * Compiles a PlayA step. collectInformation turns ActionName into a play target, lets the target
 * look itself up, and derives vdxMode from whether the target is single. It then records the
 * channel, loop and background or foreground usage flags in the program config. validate uses
 * vdxMode to decide whether a pin is forbidden or required, and codegen emits one M_QCI_PlayA or
 * M_QCI_PlayAS command from the channel, pin and target label. target and vdxMode are set only in
 * collectInformation, so it must run before validate and codegen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    class StepPlayA : StepSystemFunctionPlayBase, INY4plusStep
    {
        /// <summary>
        /// Stays false until collectInformation sets it; it selects the pinless form in validate
        /// and codegen.
        /// </summary>
        public bool vdxMode;
        IPlayATarget target;
        /// <summary>
        /// Picks M_QCI_PlayAS instead of M_QCI_PlayA in codegen.
        /// </summary>
        bool sMode;

        public StepPlayA(bool sMode)
        {
            this.sMode = sMode;
        }

        public bool SupportsNY4plus { get { return true; } }
        public Operand PinOp { get; set; }
        public string ActionName { get; set; }
        public Operand Channel { get; set; }
        public bool Loop { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            base.collectInformation(provider);
            IOperandService opService = provider.GetService<IOperandService>();
            IProgramConfigService configService = provider.GetService<IProgramConfigService>();
            IActionService console = provider.GetService<IActionService>();

            target = resolve(console);
            if (target != null)
            {
                target.TryFind(provider);
                if (Loop) target.EnableLoop();
                // A target that is not single switches the step to VDX mode, which leaves port and
                // feet at 0.
                vdxMode = !target.IsSingle;
            }

            if (PinOp != null) opService.FindOperand(PinOp);
            // Channel is read without a null check here and in codegen, so it must be assigned.
            // Values 1 to 8 set one flag for that channel, for example channel 3 in VDX mode sets
            // ACTION_VDX_CH3. Any other value sets no channel flag.
            switch (Channel.NumberValue)
            {
                case 1: configService.Set(vdxMode ? ConfigId.ACTION_VDX_CH1 : ConfigId.ACTION_VIX_CH1); break;
                case 2: configService.Set(vdxMode ? ConfigId.ACTION_VDX_CH2 : ConfigId.ACTION_VIX_CH2); break;
                case 3: configService.Set(vdxMode ? ConfigId.ACTION_VDX_CH3 : ConfigId.ACTION_VIX_CH3); break;
                case 4: configService.Set(vdxMode ? ConfigId.ACTION_VDX_CH4 : ConfigId.ACTION_VIX_CH4); break;
                case 5: configService.Set(vdxMode ? ConfigId.ACTION_VDX_CH5 : ConfigId.ACTION_VIX_CH5); break;
                case 6: configService.Set(vdxMode ? ConfigId.ACTION_VDX_CH6 : ConfigId.ACTION_VIX_CH6); break;
                case 7: configService.Set(vdxMode ? ConfigId.ACTION_VDX_CH7 : ConfigId.ACTION_VIX_CH7); break;
                case 8: configService.Set(vdxMode ? ConfigId.ACTION_VDX_CH8 : ConfigId.ACTION_VIX_CH8); break;
            }
            if (Loop)
                configService.Set(ConfigId.ACTION_LOOP);

            // The three checks are independent, so a step can set flags for more than one of BG1,
            // BG2 and FG; each VDX flag is added only alongside its PLAYA flag.
            if (IsBg1)
            {
                configService.Set(ConfigId.BG1_PLAYA);
                if (vdxMode) configService.Set(ConfigId.BG1_PLAYA_VDX);
            }
            if (IsBg2)
            {
                configService.Set(ConfigId.BG2_PLAYA);
                if (vdxMode) configService.Set(ConfigId.BG2_PLAYA_VDX);
            }
            if (IsFg)
            {
                configService.Set(ConfigId.FG_PLAYA);
                if (vdxMode) configService.Set(ConfigId.FG_PLAYA_VDX);
            }

        }

        public override void validate(IServiceProvider provider)
        {
            IErrorCollect feedback = provider.GetService<IErrorCollect>();
            base.validate(provider);

            IOperandService opService = provider.GetService<IOperandService>();
            IActionFileService fileService = provider.GetService<IActionFileService>();
            if (PinOp != null) opService.ValidateOperand(provider, PinOp);

            // In VDX mode a pin is an error, reported at the pin's own location; otherwise the pin
            // must be present and must pass the PIN symbol rules.
            if (vdxMode)
            {
                //verify pin is empty
                if (PinOp != null)
                {
                    feedback.Add(PinOp.Location, QCodeErrorId.VdxAction_PinNotApplicable, ActionName);
                }
            }
            else
            {
                if (PinOp != null)
                {
                    ParameterRules.Apply(ParameterRules.OfType(SymbolType.PIN), PinOp).PopulateTo(feedback);
                }
                else
                {
                    feedback.Add(Location, QCodeErrorId.VixAction_Pin_Required, ActionName);
                }
            }
            // The target looked itself up during collectInformation; an action that was not found
            // is reported here under its name.
            if (target != null && !target.Exists)
            {
                feedback.Add(Location, QCodeErrorId.Invalid_Action_File, ActionName);
            }
            // The channel is checked in both modes against the supported action channels.
            ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedActionChannels, Info.ActionChannelsText_ChannelOnly), Channel).PopulateTo(feedback);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            string prim = "M_QCI_PlayA";
            if (sMode) prim = "M_QCI_PlayAS";
            // The arguments are the primitive, FBG, the zero-based channel (channel 1 gives 0),
            // port, feet, the target's assembler label and the loop flag; VDX mode passes 0 for
            // both port and feet.
            if (vdxMode)
            {
                return new NyasmCommand(prim, FBG, CodegenHelper.AsExpression(Channel.NumberValue - 1),
                    CodegenHelper.AsExpression(0), CodegenHelper.AsExpression(0), CodegenHelper.AsExpression(target.GetAsmLabel()), Loop ? FirmwareApi.Loop : FirmwareApi.NoLoop);
            }
            else
            {
                return new NyasmCommand(prim, FBG, CodegenHelper.AsExpression(Channel.NumberValue - 1),
                    CodegenHelper.AsExpression(PinOp.PinValue.Port), CodegenHelper.AsExpression(PinOp.PinValue.Feet), CodegenHelper.AsExpression(target.GetAsmLabel()), Loop ? FirmwareApi.Loop : FirmwareApi.NoLoop);
            }
        }

        /// <summary>
        /// Lists the paths in which this step is not allowed; the same list appears on the other
        /// action steps.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get { return new[] { PathType.BG1, PathType.BG2, PathType.FG, PathType.PINWATCH, PathType._SUB, PathType.EVENT_AUDIO_START, PathType.EVENT_AUDIO_END, PathType.EVENT_TIMER_FIRED, PathType.EVENT_ACTION_END }; }
        }

        /// <summary>
        /// Picks the target type from the name alone. A file.signature name gives a VixTarget, a
        /// name equal to a configured label gives an AioTarget, and any other name gives a
        /// VdxOrVixTarget, so the result is never null.
        /// </summary>
        IPlayATarget resolve(IActionService service)
        {
            // Matches the whole name as word characters, one dot, then word characters, ignoring
            // case; for example "Intro.Wave" gives file "Intro" and signature "Wave".
            Regex VIX_REGEX = new Regex(@"^(?<VIX_FILE>\w+)\.(?<VIX_SIG>\w+)$", RegexOptions.IgnoreCase);
            Match m;
            var word = ActionName;
            if (VIX_REGEX.Match(word).Success && (m = VIX_REGEX.Match(word)).Success)
            {
                var viFile = m.Groups["VIX_FILE"].Value;
                var viSig = m.Groups["VIX_SIG"].Value;

                return new VixTarget(viFile, viSig);
            }
            else
            {
                // Labels are compared ignoring case, so "intro" matches a configured label
                // "Intro".
                var c = service.Configs.FirstOrDefault(i => string.Compare(ActionName, i.Label, true) == 0);
                if (c == null)
                    return new VdxOrVixTarget(ActionName);
                return new AioTarget(ActionName);

            }
            
        }
    }
}
