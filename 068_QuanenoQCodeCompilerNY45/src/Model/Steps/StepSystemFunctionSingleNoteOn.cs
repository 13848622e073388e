/*
 * Step that turns a single note on, with the same collection and validation rules as the
 * single-note-off step and SingleNote_ON as its output. Collection marks foreground, background 1
 * or background 2 single-note use in IProgramConfig. Validation checks the chip family, the
 * presence of tone files or an MDB, and that a matching Play step was recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Validators;

namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    class StepSystemFunctionSingleNoteOn : StepSystemFunction, IUsageRestrictedStep
    {
        public override void collectInformation(System.IServiceProvider provider)
        {
            var cfg = provider.GetService<IProgramConfig>();

            // A step on background 1 or background 2 sets only that flag and returns before the
            // subroutine logic.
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

            // A subroutine sets one flag for each context it is used in. Example: used only in
            // background 1, it sets hasBg1SingleNote alone. A non-subroutine foreground path sets
            // hasFgSingleNote.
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
            var cfg = provider.GetService<IProgramConfig>();
            var optsSvc = provider.GetService<IOptionService>();
            var mdbSvc = provider.GetService<IMdbService>();
            var toneSvc = provider.GetService<IToneFileService>();

            // Reports NY1S but keeps going, so the resource and Play checks below can add further
            // errors.
            if (optsSvc.ChipFamily == Quaneno.Core.ChipFamily.NY1S)
            {
                ec.Add(this.Location, QCodeErrorId.ActionNotSupportedForChip);
            }

            // The resource check depends on the chip group: NY1A requires a tone file and NY1LSD
            // to NY1LSH require an MDB, with OKON_On passed as the error's text.
            if (optsSvc.ChipGroup == ChipGroup.NY1A)
            {
                if (!toneSvc.AllToneFiles.Any())
                {
                    ec.Add(this.Location, QCodeErrorId.EvaError8, "OKON_On");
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
                    ec.Add(this.Location, QCodeErrorId.EvaError7, "OKON_On");
                }
            }

            // Reads flags that collection put into IProgramConfig, so only Play steps already
            // collected count. An NY2A family with a non-NY1A group needs a PlayM variant, and an
            // NY1A group needs a PlayT variant.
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
                    // A single EvaError71 is reported when all nine PlayM, PlayMR and PlayMS flags
                    // are false.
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
                    // The PlayT branch reports EvaError71 with the text PlayT when none of its
                    // nine flags is set.
                    ec.Add(this.Location, QCodeErrorId.EvaError71, "PlayT");
                    return;
                }
            }
        }
        public override INyasmCode codegen(System.IServiceProvider provider)
        {
            return new NyasmCommand("SingleNote_ON");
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
