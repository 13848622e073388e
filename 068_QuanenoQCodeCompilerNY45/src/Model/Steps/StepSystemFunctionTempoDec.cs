/*
 * Represents the Tempo_Dec call. Collecting information flags hasTempo. Validation reports an
 * error on NY21 or on the C_2048by1536_20MHz group, and another when no PlayM, PlayMR or PlayMS
 * flag is set for FG, BG1 or BG2. Code generation emits a bare Tempo_Dec command.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionTempoDec : StepSystemFunction, IUsageRestrictedStep
    {
        public StepSystemFunctionTempoDec()
        {
        }

        public override void collectInformation(IServiceProvider provider)
        {
            var c = provider.GetService<IProgramConfig>();

            c.hasTempo = true;
        }

        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            var c = provider.GetService<IProgramConfig>();
            var os = provider.GetService<IOptionService>();

            if (os.ChipFamily == Quaneno.Core.ChipFamily.NY21 ||
                os.ChipGroup == ChipGroup.C_2048by1536_20MHz)
            {
                ec.Add(Location, QCodeErrorId.ErrorPauseResumeTNot2048By1536By20MHz);
            }

            // These flags are set by other steps' collectInformation. The check therefore relies
            // on that pass having already run for every PlayM step in the program.
            if (!c.hasFgPlayM && !c.hasFgPlayMR && !c.hasFgPlayMS &&
                !c.hasBg1PlayM && !c.hasBg1PlayMR && !c.hasBg1PlayMS &&
                !c.hasBg2PlayM && !c.hasBg2PlayMR && !c.hasBg2PlayMS)
            {
                ec.Add(Location, QCodeErrorId.ErrorNoCommand,"PlayM");
            }
        }

        public override Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmCode codegen(IServiceProvider provider)
        {
            return new NyasmCommand("Tempo_Dec");
        }

        /// <summary>
        /// Returns Lock and Quit as the path types forbidden for this step.
        /// </summary>
        protected override IEnumerable<Quaneno.QCode.Compiler.PathType> ForbiddenPaths
        {
            get
            {
                return new[]
                {
                   Quaneno.QCode.Compiler.PathType.Lock,
					Quaneno.QCode.Compiler.PathType.Quit,
                };
            }
        }
    }
}
