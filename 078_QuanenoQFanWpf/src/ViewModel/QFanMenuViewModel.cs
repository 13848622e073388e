/*
 * Backs the main menu: each menu item is a command created on first read and then reused, built on
 * the shared data, recent-file and build services. The recent-file list is rebuilt from disk on
 * every read and refreshed whenever the recent-file service reports a change. The language items
 * set the current culture through CultureService and act as a mutually exclusive group. Engineer
 * mode and build options are stored in the build service. Engineer mode can be toggled only after
 * the locker, checked once at construction, reports an unlock for one of the supported offices.
 */
namespace Quaneno.QFan.Wpf.ViewModel
{
    using Command.Menu;
    using Core;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using Model;
    using ViewModel.Menu;
    using Service;
    using Quaneno.Security;
    
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Input;

    public class QFanMenuViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// All help commands share this one HelpService instance.
        /// </summary>
        HelpService Help { get; } = new HelpService();

        public QFanMenuViewModel(DataService service, BuildService builder, RecentFileService recentFile)
        {
            Service = service;
            Builder = builder;
            RecentFile = recentFile;
            // Raising RecentFiles makes bindings read the getter again, which builds a new list.
            RecentFile.RecentFileChange += (e) => { RaisePropertyChanged("RecentFiles"); };
            // The supported offices are combined as flags, and the Unlock handler is attached
            // before Check runs, so it is in place for the check.
            Locker = new Locker { SupportOffices = OfficeType.NX12P48A | OfficeType.NYN2500BBD };
            Locker.Unlock += Locker_Unlock;
            Locker.Check();
        }

        Locker Locker { get; }
        void Locker_Unlock(Quaneno.Security.OfficeType office)
        {
            // Compares for equality with each single office, so only an exact match enables
            // engineer mode.
            EngineerEnabled = office == OfficeType.NX12P48A || office == OfficeType.NYN2500BBD;
            // The handler detaches itself, so only the first unlock sets EngineerEnabled.
            Locker.Unlock -= Locker_Unlock;
        }

        DataService Service { get; }
        RecentFileService RecentFile { get; }
        BuildService Builder { get; }


        #region File Menu
        ICommand _New;
        public ICommand New
        {
            get
            {
                // This and the other menu command properties create their command once and return
                // the same instance afterwards.
                return _New ?? (_New = new FileCommand_New(Service, RecentFile));
            }
        }

        ICommand _Open;
        public ICommand Open
        {
            get
            {
                return _Open ?? (_Open = new FileCommand_Open(Service, RecentFile));
            }
        }

        public ObservableCollection<RecentFileViewModel> RecentFiles
        {
            get
            {
                // A new collection is returned on every read. It keeps the order of
                // RecentFile.Files and leaves out files that no longer exist on disk.
                ObservableCollection<RecentFileViewModel> recent = new ObservableCollection<RecentFileViewModel>();

                foreach (string f in RecentFile.Files)
                {
                    if (File.Exists(f))
                        recent.Add(new Menu.RecentFileViewModel(Service, RecentFile, f));
                }
                return recent;
            }
        }

        ICommand _Save;
        public ICommand Save
        {
            get
            {
                return _Save ?? (_Save = new FileCommand_Save(Service, RecentFile));
            }
        }

        ICommand _SaveAs;
        public ICommand SaveAs
        {
            get
            {
                return _SaveAs ?? (_SaveAs = new FileCommand_SaveAs(Service, RecentFile));
            }
        }

        ICommand _Export;
        public ICommand Export
        {
            get
            {
                return _Export ?? (_Export = new FileCommand_Export(Service, RecentFile));
            }
        }

        ICommand _ImportSentence;
        public ICommand ImportSentence
        {
            // A separate instance from the one in ActionTableViewModel, built on the same data
            // service.
            get { return _ImportSentence ?? (_ImportSentence = new FileCommand_ImportSentence(Service)); }
        }

        ICommand _ExportSentence;
        public ICommand ExportSentence
        {
            get { return _ExportSentence ?? (_ExportSentence = new FileCommand_ExportSentence(Service)); }
        }

        ICommand _Exit;
        public ICommand Exit
        {
            get
            {
                return _Exit ?? (_Exit = new FileCommand_Exit(Service, RecentFile));
            }
        }
        #endregion

        #region View Menu
        ICommand _DefaultLayout;
        public ICommand DefaultLayout
        {
            get
            {
                return _DefaultLayout ?? (_DefaultLayout = new ViewCommand_DefaultLayout(Service));
            }
        }
        #endregion

        #region Tool Menu
        ICommand _Build;
        public ICommand Build
        {
            get
            {
                return _Build ?? (_Build = new BuildCommand(Service, RecentFile, Builder));
            }
        }

        ICommand _QWriter;
        public ICommand QWriter
        {
            get { return _QWriter ?? (_QWriter = new ToolCommand_QWriter(Service)); }
        }
        #endregion

        #region Help Menu
        ICommand _About;
        public ICommand About
        {
            get
            {
                return _About ?? (_About = new HelpCommand_About() { Help = Help });
            }
        }

        ICommand _Update;
        public ICommand Update
        {
            get
            {
                return _Update ?? (_Update = new HelpCommand_UpdateQFan() { Help = Help });
            }
        }

        ICommand _Update_NYASM;
        public ICommand Update_NYASM
        {
            get
            {
                return _Update_NYASM ?? (_Update_NYASM = new HelpCommand_NYASM() { Help = Help });
            }
        }

        ICommand _Update_NYCNX1;
        public ICommand Update_NYCNX1
        {
            get
            {
                return _Update_NYCNX1 ?? (_Update_NYCNX1 = new HelpCommand_DALSAFEN_NX1() { Help = Help });
            }
        }

        ICommand _History;
        public ICommand History
        {
            get
            {
                return _History ?? (_History = new HelpCommand_History() { Help = Help });
            }
        }
        #endregion

        #region Language
        public bool EnUS
        {
            get
            {
                return CultureService.CurrentCulture == CultureType.en_US;
            }
            set
            {
                // Setting false does nothing; choosing a language is done by setting its item to
                // true.
                if (value)
                {
                    CultureService.CurrentCulture = CultureType.en_US;
                    // All three flags are raised, so the previously checked language refreshes to
                    // false.
                    RaiseLangusgeChanged();
                }
            }
        }

        public bool ZhTW
        {
            get
            {
                return CultureService.CurrentCulture == CultureType.zh_TW;
            }
            set
            {
                if (value)
                {
                    CultureService.CurrentCulture = CultureType.zh_TW;
                    RaiseLangusgeChanged();
                }
            }
        }

        public bool ZhCN
        {
            get
            {
                return CultureService.CurrentCulture == CultureType.zh_CN;
            }
            set
            {
                if (value)
                {
                    CultureService.CurrentCulture = CultureType.zh_CN;
                    RaiseLangusgeChanged();
                }
            }
        }

        void RaiseLangusgeChanged()
        {
            RaisePropertyChanged("EnUS");
            RaisePropertyChanged("ZhTW");
            RaisePropertyChanged("ZhCN");
        }
        #endregion

        public string ToolName
        {
            get { return "Q-Fan"; }
        }

        /// <summary>
        /// False until the locker reports a supported office.
        /// </summary>
        private bool EngineerEnabled { get; set; }
        ICommand _EngineerModeCommand;
        public ICommand EngineerModeCommand
        {
            get { return _EngineerModeCommand ?? (_EngineerModeCommand = new RelayCommand(QuanenoEngineerMode)); }
        }

        void QuanenoEngineerMode()
        {
            // When engineer mode is not unlocked the command runs but changes nothing.
            if (EngineerEnabled)
                Engineer = !Engineer;
        }

        public bool Engineer
        {
            // No local field: the value is read from and written to the build service.
            get { return Builder.Engineer; }
            set
            {
                if (Builder.Engineer != value)
                {
                    Builder.Engineer = value;
                    RaisePropertyChanged("Engineer");
                }
            }
        }

        public bool GenerateKernel
        {
            get { return Builder.GenerateKernel; }
            set
            {
                if (Builder.GenerateKernel != value)
                {
                    Builder.GenerateKernel = value;
                    RaisePropertyChanged("GenerateKernel");
                }
            }
        }

        public string RPM
        {
            get { return Builder.RPM.ToString(); }
            set
            {
                // Text that does not parse is ignored, with no change and no notification.
                if (int.TryParse(value, out int rpm))
                {
                    if (Builder.RPM != rpm)
                    {
                        Builder.RPM = rpm;
                    }
                    // Raised even when the number is unchanged, so the bound text is normalised:
                    // entering "0050" parses to 50 and the box shows "50" again.
                    RaisePropertyChanged("RPM");
                }
            }
        }
    }
}
