/*
 * Step that emits SinglePlay. Collection marks single-note use per context in IProgramConfig, and
 * validation applies the same chip, resource and Play-step checks as the single-note-on and
 * single-note-off steps. The order of context checks during collection differs: background 2 is
 * tested before background 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionSinglePlay
        : StepSystemFunction, IUsageRestrictedStep
    {
        public override void collectInformation(System.IServiceProvider provider)
        {
            var cfg = provider.GetService<IProgramConfig>();

            // Background 2 is tested first, then background 1. Each sets only its own flag and
            // returns, so the order changes nothing about the result.
            if (IsBg2)
            {
                cfg.hasBg2SingleNote = true;
                return;
            }

            if (IsBg1)
            {
                cfg.hasBg1SingleNote = true;
                return;
            }

            // For a subroutine, the background 1 and background 2 flags are set first, and
            // foreground use is checked last. Example: a subroutine used in all three contexts
            // sets all three flags.
            if (FgPath is QCodeSubroutine)
            {
                var path = FgPath as QCodeSubroutine;

                if (path.UsedInBg1)
                    cfg.hasBg1SingleNote = true;

                if (path.UsedInBg2)
                    cfg.hasBg2SingleNote = true;

                if (path.UsedInFg)
                {
                    cfg.hasFgSingleNote = true;
                    return;
                }
            }
            else
                cfg.hasFgSingleNote = true;
        }
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            var cfg = provider.GetService<IProgramConfig>();
            var optsSvc = provider.GetService<IOptionService>();
            var mdbSvc = provider.GetService<IMdbService>();
            var toneSvc = provider.GetService<IToneFileService>();

            // Not returning here lets an NY1S program also collect the resource and Play-step
            // errors.
            if (optsSvc.ChipFamily == Quaneno.Core.ChipFamily.NY1S)
            {
                ec.Add(this.Location, QCodeErrorId.ActionNotSupportedForChip);
            }

            // NY1A needs any tone file and NY1LSD to NY1LSH need an MDB. OKON_Play is the text
            // attached to the error.
            if (optsSvc.ChipGroup == ChipGroup.NY1A)
            {
                if (!toneSvc.AllToneFiles.Any())
                {
                    ec.Add(this.Location, QCodeErrorId.EvaError8, "OKON_Play");
                }
            }
            else if (optsSvc.ChipGroup == ChipGroup.NY1LSD ||
                optsSvc.ChipGroup == ChipGroup.NY1LSE ||
                optsSvc.ChipGroup == ChipGroup.NY1LSF ||
                optsSvc.ChipGroup == ChipGroup.NY1LSG ||
                optsSvc.ChipGroup == ChipGroup.NY1LSH)
            {
                if (!mdbSvc.HasMdb)
                {
                    ec.Add(this.Location, QCodeErrorId.EvaError7, "OKON_Play");
                }
            }

            // Uses Play flags already gathered in IProgramConfig. NY2A with a non-NY1A group looks
            // for PlayM, PlayMR or PlayMS in any context, while NY1A looks for the PlayT forms.
            if (optsSvc.ChipFamily == Quaneno.Core.ChipFamily.NY2A && optsSvc.ChipGroup != ChipGroup.NY1A)
            {
                if (!cfg.hasFgPlayM &&
                    !cfg.hasFgPlayMR &&
                    !cfg.hasFgPlayMS &&
                    !cfg.hasBg1PlayM &&
                    !cfg.hasBg1PlayMR &&
                    !cfg.hasBg1PlayMS &&
                    !cfg.hasBg2PlayM &&
                    !cfg.hasBg2PlayMR &&
                    !cfg.hasBg2PlayMS)
                {
                    // The error names PlayM as the missing step kind and stops further validation.
                    ec.Add(this.Location, QCodeErrorId.EvaError71, "PlayM");
                    return;
                }
            }
            else if (optsSvc.ChipGroup == ChipGroup.NY1A)
            {
                if (!cfg.hasFgPlayT &&
                    !cfg.hasFgPlayTR &&
                    !cfg.hasFgPlayTS &&
                    !cfg.hasBg1PlayT &&
                    !cfg.hasBg1PlayTR &&
                    !cfg.hasBg1PlayTS &&
                    !cfg.hasBg2PlayT &&
                    !cfg.hasBg2PlayTR &&
                    !cfg.hasBg2PlayTS)
                {
                    // The error names PlayT when no PlayT, PlayTR or PlayTS flag is set in any
                    // context.
                    ec.Add(this.Location, QCodeErrorId.EvaError71, "PlayT");
                    return;
                }
            }
        }
        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("SinglePlay");
        }

        protected override IEnumerable<PathType> ForbiddenPaths
        {
            get
            {
                return new[]
                {
                    PathType.MODE_BG,
                    PathType.MODE_BG_KEY
                };
            }
        }
    }
}
