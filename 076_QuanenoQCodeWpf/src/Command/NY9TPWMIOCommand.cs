/*
 * Edits the NY9T PWM IO frame rate and writes it as the PWMIO_FrameRate option. Run loads the
 * stored rate and moves it to 4KHz if the chip variant does not allow it, then shows the dialog.
 * The chosen rate is mapped to its code text through codeString.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.PWMIO;
using Quaneno.QCode.Wpf.View.PWMIO;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NY9TPWMIOCommand : SectionCommand
    {
        /// <summary>
        /// Maps each frame rate to the text written into the option statement. A rate missing from
        /// this map makes the indexer in Run throw KeyNotFoundException.
        /// </summary>
        private static Dictionary<PwmFrameRate, string> codeString { get; } =
            new Dictionary<PwmFrameRate, string>()
            {
                {PwmFrameRate._128HZ, "128Hz"},
                {PwmFrameRate._66KHZ, "66KHz"},
                {PwmFrameRate._4KHZ, "4KHz"},
            };

        /// <summary>
        /// A null project returns true. Otherwise the command is disabled only when the current
        /// chip is NY9T001.
        /// </summary>
        public override bool CanRun(IProject project)
        {
            if (project == null) return true;

            return project.CurrentChip?.ChipType != MaskRomId.NY9T001;
        }
        public override void Run()
        {
            var vm = new NY9TPWMIOViewModel()
            {
                FrameRate = CurrentProject.Options.PWMFrameRate,
                Body = CurrentProject.CurrentChip
            };

            // A stored rate the variant does not offer falls back to 4KHz. For example, 128Hz
            // becomes 4KHz on NY9T001, and 66KHz becomes 4KHz on other chips.
            if (vm.IsNY9T001)
            {
                if (vm.FrameRate == PwmFrameRate._128HZ)
                    vm.FrameRate = PwmFrameRate._4KHZ;
            }
            else
            {
                if (vm.FrameRate == PwmFrameRate._66KHZ)
                    vm.FrameRate = PwmFrameRate._4KHZ;
            }

            if (!ShowDialog<NY9TPWMIOWindow>(vm, true)) return;

            // The confirmed rate must be one of the three codeString keys, for example _66KHZ is
            // written as "66KHz".
            LayoutManager.ReplaceOptionStatements(
                new VariableAssignStatementContent("PWMIO_FrameRate", codeString[vm.FrameRate]));
        }
    }
}
