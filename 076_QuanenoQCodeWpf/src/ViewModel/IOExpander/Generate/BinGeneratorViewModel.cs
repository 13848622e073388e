/*
 * Exports embedded IO expander .bin and .htm pairs into a folder the user picks. The four
 * check-box properties and the folder path read and write ApplicationSetting directly, so the view
 * model keeps no state of its own beyond the lazily built commands. The browse command fills
 * Location from a folder dialog. The generate command runs only while at least one expander is
 * checked: it checks that the folder exists, then copies each checked expander's two manifest
 * resources into it through ExpotBin and CreateFile. Any exception on that path ends the run and
 * is shown as a dialog.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace Quaneno.QCode.Wpf.ViewModel.IOExpander.Generate
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    internal class BinGeneratorViewModel : ViewModelBase
    {
        /// <summary>
        /// Each ExpanderN property maps straight onto its ApplicationSetting flag; the equality
        /// guard skips both the write and the change notification when the value is unchanged.
        /// </summary>
        public bool Expander0
        {
            get => ApplicationSetting.EnableIOExpander0;
            set
            {
                if (ApplicationSetting.EnableIOExpander0 == value) return;
                ApplicationSetting.EnableIOExpander0 = value;
                RaisePropertyChanged(nameof(Expander0));
            }
        }

        public bool Expander1
        {
            get => ApplicationSetting.EnableIOExpander1;
            set
            {
                if (ApplicationSetting.EnableIOExpander1 == value) return;
                ApplicationSetting.EnableIOExpander1 = value;
                RaisePropertyChanged(nameof(Expander1));
            }
        }

        public bool Expander2
        {
            get => ApplicationSetting.EnableIOExpander2;
            set
            {
                if (ApplicationSetting.EnableIOExpander2 == value) return;
                ApplicationSetting.EnableIOExpander2 = value;
                RaisePropertyChanged(nameof(Expander2));
            }
        }

        public bool Expander3
        {
            get => ApplicationSetting.EnableIOExpander3;
            set
            {
                if (ApplicationSetting.EnableIOExpander3 == value) return;
                ApplicationSetting.EnableIOExpander3 = value;
                RaisePropertyChanged(nameof(Expander3));
            }
        }

        /// <summary>
        /// Target folder for exported files, kept in ApplicationSetting; Browser and Generate both
        /// read it through this property.
        /// </summary>
        public string Location
        {
            get => ApplicationSetting.IOExpanderDirectory;
            set
            {
                if (ApplicationSetting.IOExpanderDirectory == value) return;
                ApplicationSetting.IOExpanderDirectory = value;
                RaisePropertyChanged(nameof(Location));
            }
        }

        private ICommand? _browserCommand;
        public ICommand BrowserCommand => _browserCommand ??= new RelayCommand(Browser);

        /// <summary>
        /// The dialog opens at the current Location; on Cancel or close, Location stays as it was,
        /// and the using disposes the dialog either way.
        /// </summary>
        private void Browser()
        {
            using var dialog = new FolderBrowserDialog
            {
                ShowNewFolderButton = true,
                SelectedPath = Location
            };
            if (dialog.ShowDialog() != DialogResult.OK) return;
            Location = dialog.SelectedPath;
        }
        private ICommand? _GenerateCommand;
        /// <summary>
        /// The CanExecute lambda keeps Generate unavailable until at least one of the four
        /// expanders is checked.
        /// </summary>
        public ICommand GenerateCommand => _GenerateCommand ??= new RelayCommand(Generate, () => Expander0 || Expander1 || Expander2 || Expander3);

        private void Generate()
        {
            try
            {
                // A missing folder is reported with its path, and the method stops before any file
                // is written.
                if (!Directory.Exists(Location))
                {
                    MessageService.Show(63, Location);
                    return;
                }

                // Resource names are the namespace prefix plus the file name, for example
                // "Quaneno.QCode.Wpf.ViewModel.IOExpander.Resource.NY8A054ES16_STD_EXP0_V11.bin".
                var dir = "Quaneno.QCode.Wpf.ViewModel.IOExpander.Resource";
                if (Expander0) ExpotBin(@"NY8A054ES16_STD_EXP0_V11", dir);
                if (Expander1) ExpotBin(@"NY8A054ES16_STD_EXP1_V11", dir);
                if (Expander2) ExpotBin(@"NY8A054ES16_STD_EXP2_V11", dir);
                if (Expander3) ExpotBin(@"NY8A054ES16_STD_EXP3_V11", dir);

                // Reached only if every checked expander exported; a failure part way leaves the
                // files already written and skips this message. For example, with Expander0 and
                // Expander2 checked, an error on the EXP2 .bin leaves both EXP0 files in place.
                MessageService.Show(52);
            }
            catch (Exception e)
            {
                MessageService.ShowDialog(e.Message, MessageBoxButton.OK, MessageBoxImage.Hand, System.Windows.Application.Current.MainWindow);
            }
        }

        /// <summary>
        /// Writes name.bin and then name.htm into Location, each from the resource with the same
        /// file name under dir.
        /// </summary>
        private void ExpotBin(string name, string dir)
        {
            var binPath = Path.Combine(Location, $"{name}.bin");
            var htmPath = Path.Combine(Location, $"{name}.htm");
            CreateFile($"{dir}.{name}.bin", binPath);
            CreateFile($"{dir}.{name}.htm", htmPath);
        }

        private void CreateFile(string source, string target)
        {
            var sourceStream = typeof(BinGeneratorViewModel).Assembly.GetManifestResourceStream(source);
            // File.Create overwrites any existing file with the same name.
            using var targetStream = File.Create(target);
            // Rewinds to the start, then copies the whole resource into the new file.
            sourceStream.Seek(0, SeekOrigin.Begin);
            sourceStream.CopyTo(targetStream);
        }
    }
}
