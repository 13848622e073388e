/*
 * Builds a spectrum from the loaded file and shows it in a non-modal analysis window.
 * CurrentWindow holds the open window. InternalCanExecute refuses while it is set, and the
 * window's Closed handler clears it, so at most one analysis window exists at a time. The file
 * must hold at least 20 samples.
 */
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Gui;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.Quick_IO.Command {
    /// <summary>
    /// FrequencyAnalysisCommand
    /// </summary>
    internal class FrequencyAnalysisCommand : AbstractMenuItemCommand {
        /// <summary>
        /// CurrentWindow
        /// </summary>
        protected Window CurrentWindow { get; set; }

        /// <summary>
        /// FrequencyAnalysisCommand
        /// </summary>
        internal FrequencyAnalysisCommand( Gui.ViewModel viewModel ) : base( viewModel, MenuItemType.FrequencyAnalysis, false ) {
        }

        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute( object parameter ) {
            try {
                ViewModel.AllowDrop = false;

                ViewModel.Player?.Stop();

                // A new Spectrum is built from the loaded file each time the window is opened.
                ViewModel.FrequencyAnalysisViewModel.FrequencyAnalysis.Value = new Core.Spectrum(ViewModel.TelrevanFile);

                CurrentWindow = new FrequencyAnalysisWindow() {
                    Owner = Window,
                    DataContext = ViewModel,
                    ShowInTaskbar = false,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ResizeMode = ResizeMode.CanResize
                };

                // The title is bound to the language resource rather than set once, so it follows
                // later changes of that provider.
                CurrentWindow.SetBinding(
                     Window.TitleProperty,
                     new Binding() {
                         Source = Application.Current.Resources["XmlLanguageDataProvider"],
                         XPath = "FrequencyAnalysisTitle"
                     }
                );

                // Clearing the field when the window closes is what enables the command again.
                CurrentWindow.Closed += ( sender, args ) => CurrentWindow = null;

                // Show returns at once, so the finally block re-enables drop while the window is
                // still open.
                CurrentWindow.Show();
            } finally {
                ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// CanExecute
        /// </summary>
        protected override bool InternalCanExecute( object parameter )
            => ViewModel.TelrevanFile != null && ViewModel.TelrevanFile.SampleDatas.Length >= 20 && CurrentWindow == null;
    }
}
