/*
 * Generates a conditional step that jumps to the true path using an action channel, and adds an
 * optional Channel operand to StepConditionalBase. collectInformation and validate first run the
 * base-class work, then apply this step's own checks. codegen builds one jump command from the
 * channel and the true-path label, then has the base class append the false-path code to the same
 * collection.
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
    /// If ActionState, C Vio, 1↓8 StepConditionalBase
    /// + Actionを演奏する… <see cref="StepConditionalAction"/>
    /// + チャンネルを追加する
    /// </summary>
    class StepConditionalActionCh : StepConditionalBase, INY4plusStep
    {
        public StepConditionalActionCh() { }

        #region INY4plusStep メンバ

        public bool SupportsNY4plus { get { return true; } }

        #endregion

        /// <summary>
        /// 再生を確認するチャンネル番号[1～8][CSIC]
        /// </summary>
        public Operand Channel { get; set; }

        public override void collectInformation(IServiceProvider provider)
        {
            // No operand lookup is done for Channel here, so it is checked only later by the
            // channel rule in validate.
            base.collectInformation(provider);
            //Channelは以前存在したがASMで促進するので定義取得は無視()
        }

        public override void validate(IServiceProvider provider)
        {
            var errorSvc = provider.GetService<IErrorCollect>();
            // Base validation runs right after the error service is fetched, so its errors are
            // recorded before this step's own checks.
            base.validate(provider);
            var programConfigSvc = provider.GetService<IProgramConfigService>();

            // The step is rejected when no action file is registered at all, whatever channel is
            // given.
            if (!provider.GetService<IActionFileService>().ActionFiles.Any())
            {
                errorSvc.Add(Location, QCodeErrorId.NoClipsWereFound);
            }

            if (Channel != null)
            {
                // The channel rule is applied only when a channel was written. An omitted channel
                // is valid and is given a fixed value in codegen.
                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedActionChannels, Info.ActionChannelsText_NumberOrChannel), Channel)
                    .PopulateTo(errorSvc);
            }

            // The check reads configuration flags gathered during collectInformation. When nothing
            // in the PLAYA group is set, an error naming PlayA is recorded at this step's
            // location.
            if (!programConfigSvc.IsAnySet(CompositeConfigId.PLAYA))
            {
                errorSvc.Add(Location, QCodeErrorId.ProgramConfigIsNotAnySet, "PlayA");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            var code = new NyasmCodeCollection();
            // The channel is made zero-based: channel 3 becomes 2, and channels 1 to 8 give 0 to
            // 7. An omitted channel passes 8, just past that range. The second argument is the
            // label resolved from the true path's text.
            code.AddCode(new[] {
                new NyasmCommand("M_QCI_JmpVioPlayCh",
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
        /// Overrides the base list of path types in which this step may not appear. There are nine,
        /// P01 through P09.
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
