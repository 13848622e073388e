using System.IO;
using System.Linq;
using System.Threading;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// Plays the files of the selected voice sections, in list order.
    /// </summary>
    internal class VoiceSection_PlayCommand : Abstract_Window_MenuItemCommand
    {
        protected internal System.Windows.Controls.DataGrid DataGrid { get; private set; }

        public VoiceSection_PlayCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Play, true) { }

        protected override void Execute()
        {
            // The player's own files are kept: clearFile is false, so they are not deleted when
            // playback stops.
            ViewModel.Player.AddPlayFilePathList(DataGrid.SelectedItems.Cast<Voice_Section>()
                .OrderBy(section => section.Index)
                .Select(section => section.Path)
                .ToList(), false);
            ViewModel.Player.Play(false);
        }

        /// <summary>
        /// Allows a selection of non-virtual sections whose files exist, while nothing plays.
        /// </summary>
        protected override bool CanExecute()
        {
            try
            {
                if (Window == null) return false;
                if (DataGrid == null) DataGrid = DependencyFactory.GetFirstChildOfTypes<VoiceDataGrid>(Window);
                return DataGrid != null &&
                    ViewModel?.Player != null &&
                    ViewModel.Player.PlaylistCount == 0 &&
                    DataGrid.SelectedItems.Count > 0 &&
                    DataGrid.SelectedItems.Cast<Voice_Section>().All(section => !section.IsVirtualPath && File.Exists(section.Path));
            }
            catch { return false; }
        }
    }

    /// <summary>
    /// Stops the voice being played, whether it came from Play or from Demo Play.
    /// </summary>
    internal class VoiceSection_StopCommand : Abstract_Window_MenuItemCommand
    {
        public VoiceSection_StopCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Stop, true) { }

        protected override void Execute()
        {
            ViewModel.Player.Stop();
        }

        protected override bool CanExecute()
        {
            try { return Window != null && ViewModel?.Player?.PlaylistCount > 0; }
            catch { return false; }
        }
    }

    /// <summary>
    /// Lets the encoder choose for each voice file the factor that keeps the project within its SPI
    /// flash, and sets those factors as one undo step.
    /// </summary>
    internal class VoiceSection_OptimizeCommand : Abstract_Window_MenuItemCommand
    {
        public VoiceSection_OptimizeCommand(ViewModel viewModel) : base(viewModel, MenuItemType.VoiceSection_Optimize, true) { }

        protected override void Execute()
        {
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            // The encoder reads the project from a file, so the project as it is now is written to
            // a temporary one.
            var projectPath = TempFileManager.RequestTempFilePath(Settings.ProjectExtension);
            try
            {
                ViewModel.Project.Writer(projectPath);
                var result = Core.Factory.ProjectFactory.Optimize(projectPath, new NullProgressHandler(), CancellationToken.None);

                var command = ViewModel.GetVoiceSection_AddCommand;
                command?.BackupSections();
                foreach (var section in ViewModel.Project.VoiceSection.Items.Where(section => !section.IsVirtualPath && !string.IsNullOrEmpty(section.Path)))
                {
                    if (!result.VoiceSectionInformation.TryGetValue(section.Path, out var information))
                        continue;
                    if (section.Options.GetOption<NX1Option>() is { } nx1 && nx1.Factor.List.ContainsKey(information.Factor))
                        nx1.Factor.Value = information.Factor;
                    else if (section.Options.GetOption<NY7Option>() is { } ny7 && ny7.Factor.List.ContainsKey(information.Factor))
                        ny7.Factor.Value = information.Factor;
                    else if (section.Options.GetOption<NY6Option>() is { } ny6 && ny6.Factor.List.ContainsKey(information.Factor))
                        ny6.Factor.Value = information.Factor;
                }
                command?.PushAction(true);
            }
            finally
            {
                if (File.Exists(projectPath)) File.Delete(projectPath);
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        protected override bool CanExecute()
        {
            try { return Window != null && ViewModel?.ProjectStatus?.HaveProject == true && ViewModel.Project.VoiceSection.Items.Any(section => !section.IsVirtualPath && !string.IsNullOrEmpty(section.Path)); }
            catch { return false; }
        }
    }
}
