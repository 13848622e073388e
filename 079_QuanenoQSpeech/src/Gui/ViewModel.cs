/*
 * Holds the GUI state for one chip series. The constructor creates the settings view model, the
 * project, the history, the player, the command menu, the demo dictionaries, the status and the
 * columns for that series. It then applies the current thread culture. Setting CultureInfo
 * switches the thread cultures and stores the culture name in the registry. It then tells the
 * commands, columns, settings and project to reload their language, and raises CultureInfoChange.
 * Disposing stops playback, deletes the temporary project and drops the references it holds.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using Quaneno.Globalization;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Properties;
using Quaneno.Windows;
using Quaneno.Bin.Core.Options;
using Quaneno.Util;

namespace Quaneno.QSpeech.Gui
{
    public class ViewModel : NotifyData, IDisposable
    {
        private bool isDisposed;
        private bool _allowDrop;
        /// <summary>
        /// Raised at the end of a real culture switch, after every component has reloaded its
        /// language.
        /// </summary>
        public CultureInfoEventHandler CultureInfoChange;
        private CulturesHelper _culturesHelper;
        private CultureInfo _cultureInfos;

        public QSpeechProject QSpeechProject { get; private set; }
        public ContextMenuItemDictionary Commands { get; private set; }
        public HistoryFile HistoryFile { get; private set; }
        public MediaPlayer Player { get; private set; }
        public SentenceDemoDictionary SentenceDemos { get; private set; }
        public SentenceDemoDictionary Sentence_2ndDemos { get; private set; }
        public SentenceColumnDictionary SentenceColumn { get; }
        public VoiceMuteColumnDictionary SectionColumn { get; }
        public ObservableDictionary<PinType, ObservableDictionary<int, string>> Ranges { get; internal set; }
        public ObservableDictionary<PinType, ObservableDictionary<int, string>> Ranges_2nd { get; internal set; }
        public ObservableDictionary<int, string> PopRange { get; internal set; }
        public ObservableDictionary<int, string> PopRange_2nd { get; internal set; }
        public ProjectStatus ProjectStatus { get; }
        public SettingViewModel SettingViewModel { get; private set; }

        public bool AllowDrop
        {
            get { return _allowDrop; }
            set
            {
                _allowDrop = value; OnPropertyChanged("AllowDrop");
            }
        }

        internal bool OnlyReSave { get; set; }
        internal bool Building { get; set; }

        /// <summary>
        /// Given to the CulturesHelper on the first culture switch.
        /// </summary>
        public XmlDataProvider XmlLanguageDataProvider { get; } = new XmlDataProvider()
        {
            XPath = "LangSettings"
        };

        public ViewModel(ChipSeries chipSeries)
        {
            // Created first because the PlaySpeedSync copy at the end of the constructor reads
            // from it.
            SettingViewModel = new SettingViewModel(this);
            QSpeechProject = new QSpeechProject(chipSeries, true);
            // Every project message is shown as an error box with a single OK button.
            QSpeechProject.MessageChanged += (sender, args) =>
            {
                MessageBoxFactory.ErrorMessageBoxShow((String)args.Message, MessageBoxButton.OK);
            };
            HistoryFile = new HistoryFile(this);
            Player = new MediaPlayer();
            Commands = new ContextMenuItemDictionary(this, chipSeries);
            SentenceDemos = new SentenceDemoDictionary();
            Sentence_2ndDemos = new SentenceDemoDictionary();
            ProjectStatus = new ProjectStatus(this);
            SentenceColumn = GuiFactory.GetSentenceColumn(chipSeries);
            SectionColumn = GuiFactory.GetVoiceMuteColumn(chipSeries);
            // Receives this view model; the Ranges and PopRange properties have internal setters,
            // so code in the assembly can assign them.
            GuiFactory.SetRanges(chipSeries, this);

            AllowDrop = true;
            // Must come after the project, commands, columns and settings exist, because the
            // CultureInfo setter calls LanguageChange on each of them.
            CultureInfo = Thread.CurrentThread.CurrentCulture;

            QSpeechProject.PlaySpeedSync.Value = SettingViewModel.PlaySpeedSyncMode.Value;
        }

        public CultureInfo CultureInfo
        {
            get { return _cultureInfos; }
            internal set
            {
                // The work runs only on the first assignment or when the LCID differs. For
                // example, setting zh-CN while zh-CN is current skips all of it and still raises
                // the property notification.
                if (this._cultureInfos == null || this._cultureInfos.LCID != value.LCID)
                {
                    _cultureInfos = value;
                    Thread.CurrentThread.CurrentCulture = value;
                    Thread.CurrentThread.CurrentUICulture = value;
                    // Writes the culture name, for example "zh-TW", as the Language value under
                    // the Q-Speech key.
                    Registry.SetValue(RegistryLocation.LocalMachine, @"Software\Quaneno\Q-Speech", "Language", value.Name);
                    Commands.LanguageChange();
                    SentenceColumn.LanguageChange(QSpeechProject.Chip.ICSeries);
                    SectionColumn.LanguageChange(QSpeechProject.Chip.ICSeries);
                    SettingViewModel.LanguageChange();
                    QSpeechProject.LanguageChange();
                    // The first switch builds the helper with the three language names and the XML
                    // provider; later switches reuse it through ChangeCulture(null).
                    if (!(_culturesHelper is CulturesHelper))
                    {
                        _culturesHelper = new CulturesHelper(new Dictionary<String, String> {
                            {"en-US",Properties.Resources.Quaneno_QSpeech_Core_Ui_Language_en_US},
                            {"zh-CN",Properties.Resources.Quaneno_QSpeech_Core_Ui_Language_zh_CN},
                            {"zh-TW",Properties.Resources.Quaneno_QSpeech_Core_Ui_Language_zh_TW}
                        }, XmlLanguageDataProvider);
                    }
                    else _culturesHelper.ChangeCulture(null);
                    CultureInfoChange?.Invoke(this, new CultureInfoEventArgs(value));
                }
                OnPropertyChanged("CultureInfo");
            }
        }

        ~ViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// The finalizer passes false, so only the flag is set; managed cleanup happens only
        /// through the public Dispose.
        /// </summary>
        protected void Dispose(bool Diposing)
        {
            if (!this.isDisposed)
            {
                if (Diposing)
                {
                    //释放公共占用的资源
                    Player?.Stop();
                    // ProjectStatus is get-only, so it is not cleared with the others.
                    ProjectStatus?.DeleTempProject();
                    QSpeechProject = null;
                    HistoryFile = null;
                    Player = null;
                    Commands = null;
                    SentenceDemos = null;
                    Sentence_2ndDemos = null;
                    SettingViewModel = null;
                }
            }
            this.isDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed because cleanup already ran, and a full collection is
            // then forced.
            GC.SuppressFinalize(this);
            GC.Collect();
        }
    }
}
