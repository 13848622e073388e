/*
 * Holds the frequency-analysis display options and a command that requests a scan by setting Scan
 * to true. The command is enabled only while the shared ViewModel has at least one selected item.
 */
using Quaneno.Quick_IO.Command;
using Quaneno.Quick_IO.Core;
using System.Windows.Input;

namespace Quaneno.Quick_IO.Gui
{
    public class FrequencyAnalysisViewModel
    {
        protected ViewModel ViewModel { get; }
        public BaseOption<bool> LinearView { get; }
        public BaseOption<Spectrum> FrequencyAnalysis { get; }
        public BaseOption<bool> Scan { get; }

        /// <summary>
        /// A new command object is built on each read.
        /// </summary>
        public ICommand ScanCommand => new FrequencyAnalysisScanCommand(this);

        internal FrequencyAnalysisViewModel(ViewModel viewModel)
        {
            ViewModel = viewModel;
            LinearView = new BaseOption<bool>(false, true);
            Scan = new BaseOption<bool>(false, true);
            // The spectrum option starts with a null value.
            FrequencyAnalysis = new BaseOption<Spectrum>(null, true);
        }

        internal void ScanSelection() => Scan.Value = true;

        public class FrequencyAnalysisScanCommand : ICommands
        {
            private readonly FrequencyAnalysisViewModel _frequencyAnalysisViewModel;

            public FrequencyAnalysisScanCommand(FrequencyAnalysisViewModel frequencyAnalysisViewModel)
            {
                _frequencyAnalysisViewModel = frequencyAnalysisViewModel;
            }

            public override void Execute(object parameter)
            {
                _frequencyAnalysisViewModel?.ScanSelection();
            }

            public override bool CanExecute(object parameter)
            {
                // An empty Selected array on the shared ViewModel disables scanning.
                return _frequencyAnalysisViewModel.ViewModel.Selected.Length > 0;
            }
        }
    }
}
