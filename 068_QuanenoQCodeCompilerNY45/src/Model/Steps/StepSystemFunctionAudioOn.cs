/*
 * A step that emits the single AUDIO_ON command. It is rejected with QCDE0501 on NY5_NC chips and
 * is listed as forbidden in interrupt and background paths; it gathers no information before
 * validation.
 */
using System;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal class StepSystemFunctionAudioOn : StepSystemFunction, IUsageRestrictedStep
    {
        public override void collectInformation(IServiceProvider provider) {
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider) {
            var optionService = provider.GetService<IOptionService>();
            if (optionService.ChipFamily == ChipFamily.NY5_NC)
            {
                ec.Add(Location, QCodeErrorId.QCDE0501);
            }
        }

        /// <summary>
        /// Returns the one command itself instead of wrapping it in a collection.
        /// </summary>
        public override INyasmCode codegen(IServiceProvider provider) {
            return new NyasmCommand("AUDIO_ON");
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get { return new PathType[] { PathType.INTERRUPT, PathType.BACKGROUND }; }
        }
    }
}
