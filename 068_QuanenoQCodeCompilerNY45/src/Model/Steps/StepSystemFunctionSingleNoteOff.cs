/*
 * Step that turns a single note off. Collection records in IProgramConfig which contexts
 * (foreground, background 1, background 2) need single-note support. Validation checks chip
 * support, checks that tone files or an MDB exist for the chip group, and checks that some Play
 * step was recorded. Code generation emits SingleNote_OFF.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionSingleNoteOff
        : StepSystemFunction, IUsageRestrictedStep
    {
        public override void collectInformation(System.IServiceProvider provider)
        {
            var cfg = provider.GetService<IProgramConfig>();
            // The background checks come first and return early, so a step on a background path
            // sets only that background's flag.
            if (IsBg1)
            {
                cfg.hasBg1SingleNote = true;
                return;
            }

            if (IsBg2)
            {
                cfg.hasBg2SingleNote = true;
                return;
            }

            // For a subroutine, each context that uses it gets its own flag. Example: a subroutine
            // used in both foreground and background 2 sets hasFgSingleNote and hasBg2SingleNote.
            // Any other foreground path sets only hasFgSingleNote.
            if (FgPath is QCodeSubroutine)
            {
                var path = FgPath as QCodeSubroutine;

                if (path.UsedInFg)
                    cfg.hasFgSingleNote = true;

                if (path.UsedInBg1)
                    cfg.hasBg1SingleNote = true;

                if (path.UsedInBg2)
                {
                    cfg.hasBg2SingleNote = true;
                    return;
                }
            }
            else
                cfg.hasFgSingleNote = true;
        }
        public override void validate(IErrorCollect ec, System.IServiceProvider provider)
        {
            var optsSvc = provider.GetService<IOptionService>();
            var cfg = provider.GetService<IProgramConfig>();
            var mdbSvc = provider.GetService<IMdbService>();
            var toneSvc = provider.GetService<IToneFileService>();

            // The NY1S error does not return, so the later checks still run and can add more
            // errors.
            if (optsSvc.ChipFamily == Quaneno.Core.ChipFamily.NY1S)
            {
                ec.Add(this.Location, QCodeErrorId.ActionNotSupportedForChip);
            }

            // NY1A needs at least one tone file, and the NY1LSD to NY1LSH groups need an MDB. The
            // text OKON_Off goes with the error, and other groups skip this check.
            if (optsSvc.ChipGroup == ChipGroup.NY1A)
            {
                if (!toneSvc.AllToneFiles.Any())
                {
                    ec.Add(this.Location, QCodeErrorId.EvaError8, "OKON_Off");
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
                    ec.Add(this.Location, QCodeErrorId.EvaError7, "OKON_Off");
                }
            }

            // These checks read flags already set in IProgramConfig by earlier collection.
            // Example: family NY2A with group NY1A fails this condition and falls through to the
            // PlayT check.
            if (optsSvc.ChipFamily == Quaneno.Core.ChipFamily.NY2A && optsSvc.ChipGroup != ChipGroup.NY1A)
            {
                // Any one of the nine PlayM, PlayMR or PlayMS flags across foreground, background
                // 1 and background 2 satisfies the check.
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
                    ec.Add(this.Location, QCodeErrorId.EvaError71, "PlayM");
                    return;
                }
            }
            else if (optsSvc.ChipGroup == ChipGroup.NY1A)
            {
                // Same rule for the PlayT, PlayTR and PlayTS flags; the error carries the text
                // PlayT instead.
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
                    ec.Add(this.Location, QCodeErrorId.EvaError71, "PlayT");
                    return;
                }
            }
        }
        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("SingleNote_OFF");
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
