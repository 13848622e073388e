/*
 * Compiles a tempo reset into the parameterless M_QCI_TempoRst command. Collection marks TEMPO.
 * Validation reports a chip-family error outside NY7A and a missing PLAYM composite config. It is
 * barred from the same six event path types as the other tempo steps.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;

namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    /// <summary>
    /// Tempo reset
    /// </summary>
    class StepSystemFunctionTempoRst : Quaneno.QCode.Compiler.VALRATRA.Model.Steps.StepSystemFunction
    {

        public StepSystemFunctionTempoRst()
        {
        }

        public int Data { get; set; }

        /// <summary>
        /// Sets TEMPO just as the tempo up and down steps do, so any of the three turns on the same
        /// config.
        /// </summary>
        public override void collectInformation(System.IServiceProvider provider)
        {
            Services.IProgramConfig config = provider.GetService<Quaneno.QCode.Compiler.VALRATRA.Services.IProgramConfig>();

            config.Set(ConfigId.TEMPO);
        }

        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            Services.IProgramConfig config = provider.GetService<Quaneno.QCode.Compiler.VALRATRA.Services.IProgramConfig>();
            Services.IOptionService optionService = provider.GetService<Quaneno.QCode.Compiler.VALRATRA.Services.IOptionService>();
            // Both checks run in order and neither returns early, so a wrong chip family and a
            // missing PlayM config give two errors.
            if (optionService.ChipFamily != Quaneno.Core.ChipFamily.NY7A)
                ec.Add(Location, QCodeErrorId.SupportedOnNy7Only);

            if (!config.IsAnySet(CompositeConfigId.PLAYM))
            {
                ec.Add(Location, QCodeErrorId.ConfigRequired, "PlayM");
            }
        }

        public override INyasmCode codegen(IServiceProvider provider)
        {
            // No operand is emitted; the command name alone makes up the generated code.
            return new NyasmCommand(
                "M_QCI_TempoRst"
            );

        }

        protected override IEnumerable<PathType> ForbiddenInPaths
        {
            get
            {
                return new PathType[] {
                    PathType.EventAnpCtl,
                    PathType.EventAnpSeq,
                    PathType.EventAnpVibSeq,
                    PathType.EventAnpInt,
                    PathType.EventAnp,
                    PathType.EventAnpTimer
                };
            }
        }
    }
}
