/*
 * Represents a conditional step that branches on the state of an action channel.
 * collectInformation only defers to the base class. validate runs the base checks first and then
 * adds its own. codegen emits one M_QCI_JmpVioPlayCh command carrying the true-path label,
 * followed by the false-path code. The PLAYA check reads configuration flags that this step never
 * sets, so it depends on other steps having been collected first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps {
    class StepConditionalActionCh : StepConditionalBase {
        public StepConditionalActionCh() {
        }
        /// <summary>
        /// Optional; when null, the generated command receives 8 instead of a channel index.
        /// </summary>
        public Operand Channel { get; set; }

        public override void collectInformation(IServiceProvider provider) {
            base.collectInformation(provider);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            base.validate(ec, provider);
            // Actionファイル設定の検査
            IProgramConfigService config = provider.GetService<IProgramConfigService>();
            if (!provider.GetService<IActionFileService>().ActionFiles.Any()) {
                ec.Add(this.Location, QCodeErrorId.Restriction_Step_NeedActionFileEntry);
            }
            // A missing channel is accepted here, whereas StepPlayA validates its channel
            // unconditionally.
            if (Channel != null) {
                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedActionChannels, Info.ActionChannelsText_NumberOrChannel), Channel).PopulateTo(ec);
            }
            if (!config.IsAnySet(CompositeConfigId.PLAYA)) {
                ec.Add(this.Location, QCodeErrorId.CommandRestriction_OptionalConfigurationRequired, "PlayA");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider) {
            NyasmCodeCollection nyasm = new NyasmCodeCollection();
            nyasm.AddCode(
                new NyasmCommand("M_QCI_JmpVioPlayCh",
                    new NyasmExpressionCollection()
                                .Add(FBG,
                                    (Channel == null ? CodegenHelper.AsExpression(8) : CodegenHelper.AsExpression(Channel.NumberValue - 1)))
                                .Add(TruePathLabel(provider, TruePath.Text))
                )
            );
            // The jump command is added before the false-path code, so in the emitted sequence the
            // false path follows it directly.
            this.codegenFalsePath(nyasm, provider);
            return nyasm;
        }

        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return new PathType[] { PathType.Action, PathType.Apply, PathType.ForwardPause, PathType.If, PathType.IfSequence, PathType.Sentence, PathType.StartCharacter, PathType.StartFunction };
            }
        }
    }
}
