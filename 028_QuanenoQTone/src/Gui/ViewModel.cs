using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using Quaneno.Globalization;
using Quaneno.QTone.Core;
using Quaneno.QTone.Factory;
using Quaneno.Windows;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// The data context of one editor window: the project of one chip series, its menu commands,
    /// sentence columns, history, settings and the messages the project raises.
    /// </summary>
    public class ViewModel : NotifyData, IDisposable
    {
        private bool isDisposed;
        private bool _allowDrop;
        private CulturesHelper _culturesHelper;
        private CultureInfo _cultureInfo;
        private Visibility _internalUnlock = Visibility.Collapsed;

        public CultureInfoEventHandler CultureInfoChange;

        /// <summary>
        /// The project's messages, passed on for the window to show.
        /// </summary>
        public event EventHandler<MessageEventArgs<string>> MessageChanged;

        public QToneProject QToneProject { get; private set; }
        public ContextMenuItemDictionary Commands { get; private set; }
        public HistoryFile HistoryFile { get; private set; }
        public SentenceColumnDictionary SentenceColumn { get; }
        public ProjectStatus ProjectStatus { get; }
        public SettingViewModel SettingViewModel { get; private set; }

        /// <summary>
        /// Limits and checks of the project's chip series for the section and sentence commands.
        /// </summary>
        internal AbstractSetting Setting { get; }

        /// <summary>
        /// Messages that came while the window was inactive, shown when it gets focus again.
        /// </summary>
        public List<string> ErrorMessage { get; } = new List<string>();
        public List<string> WarningMessage { get; } = new List<string>();

        public bool AllowDrop
        {
            get { return _allowDrop; }
            set
            {
                _allowDrop = value;
                OnPropertyChanged("AllowDrop");
            }
        }

        /// <summary>
        /// The engineering items of the window, shown once the engineering unlock has passed.
        /// </summary>
        public Visibility InternalUnlock
        {
            get { return _internalUnlock; }
            set
            {
                _internalUnlock = value;
                OnPropertyChanged("InternalUnlock");
            }
        }

        internal bool OnlyReSave { get; set; }
        internal bool Building { get; set; }

        public XmlDataProvider XmlLanguageDataProvider { get; } = new XmlDataProvider
        {
            XPath = "LangSettings"
        };

        public ViewModel(ChipSeries chipSeries)
        {
            // The settings come first: the project's PlaySpeedSync is seeded from them at the end.
            SettingViewModel = new SettingViewModel(this);
            QToneProject = new QToneProject(chipSeries, true);
            QToneProject.MessageChanged += (sender, args) => MessageChanged?.Invoke(sender, args);
            Setting = chipSeries.GetChipSeriesSetting();
            HistoryFile = new HistoryFile(this);
            Commands = new ContextMenuItemDictionary(this, chipSeries);
            ProjectStatus = new ProjectStatus(this);
            SentenceColumn = new SentenceColumnDictionary(chipSeries);

            AllowDrop = true;
            // Set once project, commands and columns exist, since the setter refreshes their texts.
            CultureInfo = Thread.CurrentThread.CurrentCulture;

            QToneProject.PlaySpeedSync.Value = SettingViewModel.PlaySpeedSyncMode.Value;
        }

        public CultureInfo CultureInfo
        {
            get { return _cultureInfo; }
            internal set
            {
                if (_cultureInfo == null || _cultureInfo.LCID != value.LCID)
                {
                    _cultureInfo = value;
                    Thread.CurrentThread.CurrentCulture = value;
                    Thread.CurrentThread.CurrentUICulture = value;
                    Registry.SetValue(RegistryLocation.CurrentUser, @"Software\Quaneno\Q-Tone", "Language", value.Name);
                    Commands.LanguageChange();
                    SentenceColumn.LanguageChange(QToneProject.Chip.ICSeries);
                    SettingViewModel.LanguageChange();
                    QToneProject.LanguageChange();
                    // The helper loads the interface texts into XmlLanguageDataProvider; it is
                    // made on the first change, which comes from the constructor.
                    if (_culturesHelper == null)
                    {
                        _culturesHelper = new CulturesHelper(GuiFactory.GetResourcesString("Quaneno.QTone.Core.Ui."), XmlLanguageDataProvider);
                    }
                    else
                    {
                        _culturesHelper.ChangeCulture(null);
                    }
                    CultureInfoChange?.Invoke(this, new CultureInfoEventArgs(value));
                }
                OnPropertyChanged("CultureInfo");
            }
        }

        ~ViewModel()
        {
            Dispose(false);
        }

        protected void Dispose(bool disposing)
        {
            if (!isDisposed && disposing)
            {
                ProjectStatus?.DeleTempProject();
                QToneProject = null;
                HistoryFile = null;
                Commands = null;
                SettingViewModel = null;
            }
            isDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
