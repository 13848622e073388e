/*
 * Backs the filter-setting window: it holds the section list, selection, file path and language,
 * and opens and saves the list through AudioManager. Open rebuilds sections from a file's stored
 * parameters and has each recompute. Save writes every section's computed bytes with its
 * parameters. Open, Save and Initialize keep FilePath and Config.FilePath in step and reset an XML
 * snapshot of the sections. NeedSave compares that snapshot with the current sections to detect
 * unsaved changes.
 */
namespace Quaneno.Audio.Gui
{
    using Quaneno.Audio.Gui.Core;
    using Quaneno.Audio.Gui.Properties;
    using Quaneno.Globalization;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Data;
    using System.Xml;

    public class FilterSettingViewModel : NotifyData, IDisposable
    {
        FilterSection _selectedItem = null;

        System.Globalization.CultureInfo _cultureInfos = null;
        CulturesHelper _culturesHelper = null;

        bool isDisposed = false;

        private bool _allowDrop = false;

        #region Property

        XmlDataProvider _xmlLanguageDataProvider = new XmlDataProvider() { XPath = "LangSettings" };

        public ContextMenuItemDictionary<FilterSettingViewModel> Commands { get; private set; }

        public Option_FilterSection Sections { get; private set; }

        public FilterColumnDictionary Column { get; private set; }

        public BaseOption<string> FilePath { get; private set; }

        public FilterRuleOption<System.Collections.IList> SelectedItems { get; set; }


        public BaseOption<bool> LinearView { get; private set; }

        public FilterSettingConfig Config { get; }

        public FilterSection SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Set only through this property, which raises its change notice.
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        public XmlDataProvider XmlLanguageDataProvider
        {
            get => _xmlLanguageDataProvider;
            set
            {
                _xmlLanguageDataProvider = value;
                OnPropertyChanged("XmlLanguageDataProvider");
            }
        }

        /// <summary>
        /// XML of the sections as last opened or saved. It is null after Initialize, so NeedSave
        /// then treats a named file as changed.
        /// </summary>
        private XmlDocument _xmlDocument = null;

        public System.Globalization.CultureInfo CultureInfo
        {
            get
            {
                return _cultureInfos;
            }
            // Work happens only on the first assignment or when the LCID changes. Thread cultures
            // switch, columns and menu commands are relabelled, and the language helper is created
            // on first use or told to change culture afterwards. The CultureInfo notice is raised
            // in every case.
            set { if (_cultureInfos == null || _cultureInfos.LCID != value.LCID) { _cultureInfos = value; System.Threading.Thread.CurrentThread.CurrentCulture = value; System.Threading.Thread.CurrentThread.CurrentUICulture = value; Column.ChangeColumn((Quaneno.Core.ChipFamily)255); Commands.LanguageChange(); if (_culturesHelper == null) { _culturesHelper = new CulturesHelper(new Dictionary<string, string>
            {
                {
                    "en-US",
                    Resources.Quaneno_Audio_Gui_Ui_Language_en_US
                },
                {
                    "zh-CN",
                    Resources.Quaneno_Audio_Gui_Ui_Language_zh_CN
                },
                {
                    "zh-TW",
                    Resources.Quaneno_Audio_Gui_Ui_Language_zh_TW
                }
            }, XmlLanguageDataProvider); } else { _culturesHelper.ChangeCulture(); } OnPropertyChanged("XmlLanguageDataProvider"); } OnPropertyChanged("CultureInfo"); }
        }


        #endregion
        public FilterSettingViewModel(FilterSettingConfig config)
        {
            Config = config;
            Config.BackupFilePath = Config.FilePath;
            _allowDrop = true;
            // The rule table gets this view model and is shared by Sections and SelectedItems.
            Rules.FilterRulesTable filterRuleTables = new Rules.FilterRulesTable(this);

            // Column and Commands must exist before CultureInfo is assigned below, because its
            // setter calls into both.
            Column = new FilterColumnDictionary();
            Commands = new ContextMenuItemDictionary<FilterSettingViewModel>(this);
            Sections = new Option_FilterSection(ItemType.VoiceSection, filterRuleTables);

            CultureInfo = config.CultureInfo ?? System.Threading.Thread.CurrentThread.CurrentCulture;
            FilePath = new BaseOption<string>(config.FilePath ?? string.Empty);
            SelectedItems = new FilterRuleOption<System.Collections.IList>(null, true, ItemType.SelectedItems, filterRuleTables);
            SelectedItem = null;

            LinearView = new BaseOption<bool>(false);
        }

        ~FilterSettingViewModel()
        {
            // The finalizer only marks the object disposed; references are cleared only by an
            // explicit Dispose.
            Dispose(false);
        }
        public bool AllowDrop {
            get => _allowDrop;
            set {
                _allowDrop = value;
                OnPropertyChanged("AllowDrop");
            }
        }
        protected void Dispose(bool Diposing)
        {
            if (!isDisposed)
            {
                if (Diposing)
                {
                    Column = null;
                    Commands = null;
                    Sections = null;
                    FilePath = null;
                    SelectedItems = null;
                    SelectedItem = null;
                    LinearView = null;
                }
            }
            isDisposed = true;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        public void Initialize()
        {
            // With the path emptied and the snapshot dropped, NeedSave afterwards returns true
            // only when sections exist.
            Sections.Initialize();
            FilePath.Value = string.Empty;
            Config.FilePath = string.Empty;
            _xmlDocument = null;
        }

        public bool Save(string filePath)
        {
            try
            {
                // Section bytes are appended in list order. Data is taken as it stands, without
                // waiting on a section's running task.
                List<byte> data = new List<byte>();
                foreach (FilterSection item in Sections.Items)
                {
                    data.AddRange(item.Data);
                }
                var fnxFile = new Audio.Core.FnxFile(data, null);
                foreach (FilterSection item in Sections.Items)
                {
                    // Each section's parameters go in as a tuple, with gains divided by 10 and an
                    // empty byte array as the last element.
                    fnxFile.FileInfo.Sections.Add(new Tuple<int, Quaneno.Core.VoiceEncodingBandwidth, Encode.FilterType, Tuple<int, double>, Tuple<int, double>, byte[]>(item.SampleRate.Value, item.SubbandBandwidth.Value, item.FilterType.Value, new Tuple<int, double>(item.Frequency1.Value, Rules.GlobalFilterRule.GetGain(item.Gain1.Value) / 10d), new Tuple<int, double>(item.Frequency2.Value, Rules.GlobalFilterRule.GetGain(item.Gain2.Value) / 10d), new byte[0]));
                }
                // Path and snapshot change only after Write returns; any exception leaves them as
                // they were and returns false.
                AudioManager.Write(fnxFile, filePath);
                FilePath.Value = filePath;
                Config.FilePath = filePath;
                _xmlDocument = new FilterProjectWriter().XmlGenerate(Sections);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public Tuple<bool, Collection.ErrorCode> Verify()
        {
            // Settings are checked before task completion, so invalid settings report E0000 even
            // while calculations run. An empty list passes both checks.
            if (!Sections.Items.All(section => section.Verify()))
            {
                return new Tuple<bool, Collection.ErrorCode>(false, Collection.ErrorCode.E0000);
            }
            if (!Sections.Items.All(section => section.Task == null || section.Task.IsCompleted))
            {
                return new Tuple<bool, Collection.ErrorCode>(false, Collection.ErrorCode.E0006);
            }
            return new Tuple<bool, Collection.ErrorCode>(true, Collection.ErrorCode.W0000);
        }
        public bool NeedSave()
        {
            if (!string.IsNullOrEmpty(FilePath.Value))
            {
                XmlDocument xmlDocument = new FilterProjectWriter().XmlGenerate(Sections);
                // A missing file or absent snapshot counts as a change; otherwise the regenerated
                // XML is compared as text with the snapshot.
                return !File.Exists(FilePath.Value) || _xmlDocument == null || _xmlDocument.OuterXml != xmlDocument.OuterXml;
            }
            else
            {
                // With no path there is nothing saved to compare against, so any section counts as
                // unsaved work.
                return Sections.Items.Count > 0;
            }
        }
        public bool Open(string filePath)
        {
            // Clearing first means the i-th Add lands at index i, which the loop's indexing relies
            // on.
            Initialize();
            try
            {
                if (AudioManager.Read(filePath, new Audio.Core.AudioReadConfigure(null, new System.Threading.CancellationToken(false))).AudioSource is Audio.Core.FnxFile fnxFile)
                {
                    int i = 0;
                    foreach (var item in fnxFile.FileInfo.Sections)
                    {
                        Sections.Add();
                        Sections[i].SampleRate.Value = item.Item1;
                        Sections[i].SubbandBandwidth.Value = item.Item2;
                        Sections[i].FilterType.Value = item.Item3;
                        Sections[i].Frequency1.Value = item.Item4.Item1;
                        // Stored gains are scaled back by 10 and cast to sbyte, which drops the
                        // fraction: 3.5 becomes 35, 3.49 becomes 34.
                        Sections[i].Gain1.Value = Rules.GlobalFilterRule.GetGain((sbyte)(item.Item4.Item2 * 10));
                        Sections[i].Frequency2.Value = item.Item5.Item1;
                        Sections[i].Gain2.Value = Rules.GlobalFilterRule.GetGain((sbyte)(item.Item5.Item2 * 10));
                        // Recalculates once all values are set; the request chains behind the one
                        // started when the section was created.
                        Sections[i].Calculation();
                        i++;
                    }
                    // The snapshot is taken from the loaded values for NeedSave to compare
                    // against.
                    _xmlDocument = new FilterProjectWriter().XmlGenerate(Sections);
                    FilePath.Value = filePath;
                    Config.FilePath = filePath;
                    return true;
                }
                else
                {
                    // Any other audio source type is treated as a failure and reaches the catch,
                    // which clears everything again.
                    throw new Exception("file type error");
                }
            }
            catch
            {
                Initialize();
                FilePath.Value = string.Empty;
                Config.FilePath = string.Empty;
                return false;
            }
        }

    }
}
