/*
 * Holds the external path option: whether the current chip supports it, whether the user turned it
 * on, and the chosen .asm file. On load it copies these from the loaded item and keeps that item,
 * so later edits to the flag or the path are written back to it. A chip change only updates
 * whether the option is available. The browse command is usable only when the option is both
 * available and turned on.
 */
namespace Quaneno.QFan.Wpf.ViewModel
{
    using GalaSoft.MvvmLight.Command;
    using Microsoft.Win32;
    using Model;
    using System.Windows.Input;

    public class ViewModel_ExrernalPath : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Defaults to available before any project is loaded.
        /// </summary>
        bool _Enabled = true;
        bool _Enable_External_Path;
        string _External_Path = string.Empty;
        ICommand _BrowserCommand;

        public ViewModel_ExrernalPath(DataService service)
        {
            // A chip change updates availability only; the stored flag and path stay as they are.
            service.OnChipChange += (item) => { Enabled = item.Chip.SupportExternalPath; };
            service.OnLoad += (item) =>
            {
                // Current is set first so the following setters write into the newly loaded item,
                // which only stores back the values just read.
                Current = item;
                Enabled = item.Chip.SupportExternalPath;
                Enable_External_Path = item.Enable_External_Path;
                External_Path = item.External_Path;
            };
        }

        DataItem Current { get; set; }

        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                if (_Enabled != value)
                {
                    _Enabled = value;
                    RaisePropertyChanged("Enabled");
                }
            }
        }

        public bool Enable_External_Path
        {
            get { return _Enable_External_Path; }
            set
            {
                if (_Enable_External_Path!= value)
                {
                    _Enable_External_Path = value;
                    RaisePropertyChanged("Enable_External_Path");
                    // Current is null before the first load, so this and the path are only
                    // written to it once a project is loaded.
                    if (Current != null)
                        Current.Enable_External_Path = value;
                }
            }
        }

        public string External_Path
        {
            get { return _External_Path; }
            set
            {
                if (_External_Path != value)
                {
                    _External_Path = value;
                    RaisePropertyChanged("External_Path");
                    if (Current != null)
                        Current.External_Path = value;
                }
            }
        }

        public ICommand BrowserCommand
        {
            get { return _BrowserCommand ?? (_BrowserCommand = new RelayCommand(Browser, CanBrowser)); }
        }

        bool CanBrowser()
        {
            // The command's enabled state is re-queried by RelayCommand, so turning the option off
            // disables browsing.
            return Enabled && Enable_External_Path;
        }

        void Browser()
        {
            var dialg = new OpenFileDialog
            {
                Filter = "ASM File | *.asm", // Filter files by extension 
                Multiselect = false
            };

            // Show open file dialog box 
            bool? resuit = dialg.ShowDialog();

            // Process open file dialog box results 
            if (resuit == true)
            {
                // Set through the property so the change is raised and stored in the current item;
                // a cancelled dialog leaves the path as it was.
                External_Path= dialg.FileName;
            }
        }
    }
}
