/*
 * Generates a conditional step like the channel-play one, but emits a pause-check jump command.
 * During collectInformation it also sets the PAUSEA program flag, so later validation can see that
 * a pause is in use. validate runs its own checks for action files, channel and the PLAYA group
 * before the base checks. codegen emits one jump command and then the false path.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.QCode.Compiler.Validators;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Quaneno.QCode.Compiler.IxbeZo.Model.Steps
{
    /// <summary>
    /// If ActionState, P Vio, 1↓8 StepConditionalBase
    /// + Actionを演奏中… まだ僕はAction再生狀態をこのステップでは確認しない
    /// + PauseAを事前に設定しておく
    /// </summary>
    class StepConditionalPauseA : StepConditionalBase, INY4plusStep
    {
        /// <summary>
        /// This is the optional action channel, 1 to 8 when given. When it is null, codegen passes
        /// 8.
        /// </summary>
        public Operand Channel { get; set; }

        #region INY4plusStep メンバ

        public bool SupportsNY4plus { get { return true; } }

        #endregion

        public override void collectInformation(IServiceProvider provider)
        {
            // The base collection runs before the PAUSEA flag is set. Every instance sets the
            // flag, whether or not Channel is given.
            base.collectInformation(provider);
            var programconfig = provider.GetService<IProgramConfigService>();
            programconfig.Set(ConfigId.PAUSEA);
        }

        public override void validate(IServiceProvider provider)
        {
            var errorSvc = provider.GetService<IErrorCollect>();
            var programConfigSvc = provider.GetService<IProgramConfigService>();

            // Count() == 0 gives the same result as !Any(): with no action files, a no-clips error
            // is recorded.
            if (provider.GetService<IActionFileService>().ActionFiles.Count() == 0)
            {
                errorSvc.Add(Location, QCodeErrorId.NoClipsWereFound);
            }

            if (Channel != null)
            {
                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedActionChannels, Info.ActionChannelsText_NumberOrChannel), Channel)
                    .PopulateTo(errorSvc);
            }

            // An error is recorded unless some flag in the PLAYA group has been set by
            // collectInformation. PAUSEA is set by this step, so the outcome depends on what that
            // group contains.
            if (!programConfigSvc.IsAnySet(CompositeConfigId.PLAYA))
            {
                errorSvc.Add(Location, QCodeErrorId.ProgramConfigIsNotAnySet, "PlayA");
            }

            // Base validation runs last here, so its errors follow this step's own errors.
            base.validate(provider);
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var code = new NyasmCodeCollection();
            // The first argument is the channel minus one: channel 1 gives 0 and channel 8 gives
            // 7. A null channel gives 8. The second argument is the label of the true path.
            code.AddCode(new[] {
                new NyasmCommand("M_QCI_JmpVioPauseCh",
                    new NyasmExpressionCollection()
                    .Add(FBG, Channel == null ? CodegenHelper.AsExpression(8) : CodegenHelper.AsExpression(Channel.NumberValue - 1))
                    .Add(TruePathLabel(provider, TruePath.Text))
                )
            });
            
            //偽のcodegen
            codegenFalsePath(code, provider);

            return code;
        }

        
        
        /// <summary>
        /// This is the same nine-entry list of forbidden path types, P01 to P09, that the other
        /// action steps here use.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new[] {
                    PathType.P01, PathType.P02, PathType.P03, PathType.P04,
                    PathType.P05, PathType.P06, PathType.P07, PathType.P08, PathType.P09,
                };
            }
        }
    }
}
