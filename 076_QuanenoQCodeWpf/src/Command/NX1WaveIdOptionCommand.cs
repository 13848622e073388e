/*
 * Offers the wave ID dialog only for chips with a microphone and writes the confirmed TX, RX and
 * command count through WaveIDCodegen.
 */
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.View.Option.WaveID;
using Quaneno.QCode.Wpf.ViewModel.Option.WaveID;
using Quaneno.QCode.Wpf.ViewModel.Option.WaveID.Codegen;
using static Quaneno.QCode.Wpf.ViewModel.Option.WaveID.WaveIdOptionViewModel;

namespace Quaneno.QCode.Wpf.Command
{
    class NX1WaveIdOptionCommand : SectionCommand
    {
        public override bool CanRun(IProject project)
        {
            if (project == null) return false;
            // A missing chip yields false through the null-conditional, since null == true is
            // false.
            return project.CurrentChip?.MIC == true;
        }

        public override void Run()
        {
            var vm = new WaveIdOptionViewModel(CurrentProject.Options.WaveID.TX, CurrentProject.Options.WaveID.RX)
            {
                MIC = CurrentProject.CurrentChip.MIC,
                CommandCount = CurrentProject.Options.WaveID.CommandCount
            };
            if (ShowDialog<NX1WaveIdOptionWindow>(vm))
            {
                // CommandCount becomes decimal text, such as "8", only when the dialog is Enabled;
                // otherwise it is null.
                var src = new WaveIDCodegen
                {
                    TX = vm.TX,
                    RX = vm.RX,
                    CommandCount = vm.Enabled ? $"{vm.CommandCount}" : null
                };
                src.ReplaceStatements();
            }
        }
    }
}
