/*
 * Pitch detection option command, offered only when the current chip reports a microphone. Run
 * seeds the dialog from the saved pitch options and, after confirmation, hands the enum
 * descriptions to PitchDetectionCodegen to rewrite the option statements.
 */
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.Command.Option.PitchDetection.Codegen;
using Quaneno.QCode.Wpf.View.Option.PitchDetection;
using Quaneno.QCode.Wpf.ViewModel.Option.PitchDetection;
using Quaneno.QCode.Wpf.ViewModel.Option.SoundDetection;
using Quaneno.Util;
using System;

namespace Quaneno.QCode.Wpf.Command.Option.PitchDetection
{
    class PitchDetectionCommand : SectionCommand
    {
        public override bool CanRun(IProject project)
        {
            // A null project or chip yields null, and null == true is false, so the command is
            // disabled.
            return project?.CurrentChip?.MIC == true;
        }

        public override void Run()
        {
            var vm = new PitchDetectionViewModel
            {
                Enable = CurrentProject.Options.PitchDetection.Enable,
                Type = CurrentProject.Options.PitchDetection.Type,
                Range = CurrentProject.Options.PitchDetection.Range
            };

            if (ShowDialog<PitchDetectionWindow>(vm, true))
            {
                // Type is null when detection is disabled; Range is null when RangeEnabled is
                // false, which is checked separately from Enable.
                var codegen = new PitchDetectionCodegen
                {
                    Type = vm.Enable ? vm.Type.GetDescription() : null,
                    Range = vm.RangeEnabled ? vm.Range.GetDescription() : null
                };

                codegen.ReplaceStatements();
            }
        }
    }
}
