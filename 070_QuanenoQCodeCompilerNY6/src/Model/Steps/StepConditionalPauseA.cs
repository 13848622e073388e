/*
 * Represents the conditional step for paused actions: it emits one M_QCI_JmpVioPauseCh command
 * with the true-path label, then the false-path code. Its checks mirror StepConditionalActionCh,
 * except that the base validation runs last, so the base class's errors are collected after this
 * step's own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY6.Model.Steps {
    class StepConditionalPauseA : StepConditionalBase {
        public Operand Channel { get; set; }

        public override void collectInformation(IServiceProvider provider) {
            base.collectInformation(provider);
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            IProgramConfigService config = provider.GetService<IProgramConfigService>();
            // Count() == 0 gives the same result as the !Any() test used in
            // StepConditionalActionCh.
            if (provider.GetService<IActionFileService>().ActionFiles.Count() == 0) {
                ec.Add(this.Location, QCodeErrorId.Restriction_Step_NeedActionFileEntry);
            }
            if (Channel != null) {
                ParameterRules.Apply(ParameterRules.IsChannel(Info.SupportedActionChannels, Info.ActionChannelsText_NumberOrChannel), Channel).PopulateTo(ec);
            }
            // This passes only if some step has already set a PLAYA flag in collectInformation, so
            // every step must be collected before any is validated.
            if (!config.IsAnySet(CompositeConfigId.PLAYA)) {
                ec.Add(this.Location, QCodeErrorId.CommandRestriction_OptionalConfigurationRequired, "PlayA");
            }
            base.validate(ec, provider);
        }

        public override INyasmCode codegen(IServiceProvider provider) {
            NyasmCodeCollection nyasm = new NyasmCodeCollection();
            nyasm.AddCode(
                new NyasmCommand("M_QCI_JmpVioPauseCh",
                    new NyasmExpressionCollection()
                                .Add(FBG,
                                    (Channel == null ? CodegenHelper.AsExpression(8) : CodegenHelper.AsExpression(Channel.NumberValue - 1)))
                                .Add(TruePathLabel(provider, TruePath.Text))
                )
            );
            this.codegenFalsePath(nyasm, provider);
            return nyasm;
        }

        /// <summary>
        /// A new array is built on each access, listing the same eight path kinds as the other
        /// action steps.
        /// </summary>
        protected override IEnumerable<PathType> ForbiddenInPaths {
            get {
                return new PathType[] { PathType.Action, PathType.Apply, PathType.ForwardPause, PathType.If, PathType.IfSequence, PathType.Sentence, PathType.StartCharacter, PathType.StartFunction };
            }
        }
    }
}
