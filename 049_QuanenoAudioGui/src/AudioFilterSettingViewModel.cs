namespace Quaneno.Audio.Gui
{
    using Quaneno.Audio.Core;
    using Quaneno.Audio.Gui.Core;
    using Quaneno.Audio.Gui.Properties;
    using Quaneno.Globalization;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Data;
    using System.Xml;

    /// <summary>
    /// View model of the filter editor: the filter sentences with their steps, the open file path
    /// and the saved snapshot used to detect unsaved changes. The sentence form of
    /// FilterSettingViewModel, which kept one flat list of stages.
    /// </summary>
    public class AudioFilterSettingViewModel : NotifyData, IDisposable
    {
        AudioFilterSection _selectedItem = null;

        System.Globalization.CultureInfo _cultureInfos = null;
        CulturesHelper _culturesHelper = null;

        bool isDisposed = false;

        private bool _allowDrop = false;

        #region Property

        XmlDataProvider _xmlLanguageDataProvider = new XmlDataProvider() { XPath = "LangSettings" };

        public ContextMenuItemDictionary<AudioFilterSettingViewModel> Commands { get; private set; }

        /// <summary>
        /// Every step in display order, with the sentences they belong to in SentenceCollection.
        /// </summary>
        public Option_AudioFilterSentence Sentences { get; private set; }

        public FilterColumnDictionary Column { get; private set; }

        public BaseOption<string> FilePath { get; private set; }

        public FilterRuleOption<System.Collections.IList> SelectedItems { get; set; }

        public BaseOption<bool> LinearView { get; private set; }

        public FilterSettingConfig Config { get; }

        public AudioFilterSection SelectedItem
        {
            get => _selectedItem;
            set
            {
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

        private XmlDocument _xmlDocument = null;

        public System.Globalization.CultureInfo CultureInfo
        {
            get
            {
                return _cultureInfos;
            }
            // Column and Commands must exist before this setter runs: the columns and menu texts
            // are rebuilt for the new culture, and the language provider is created once, then only
            // told to switch.
            set
            {
                if (_cultureInfos == null || _cultureInfos.LCID != value.LCID)
                {
                    _cultureInfos = value;
                    System.Threading.Thread.CurrentThread.CurrentCulture = value;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = value;
                    Column.ChangeColumn((Quaneno.Core.ChipFamily)255);
                    Commands.LanguageChange();
                    if (_culturesHelper == null)
                    {
                        _culturesHelper = new CulturesHelper(new Dictionary<string, string>
                        {
                            { "en-US", Resources.Quaneno_Audio_Gui_Ui_Language_en_US },
                            { "zh-CN", Resources.Quaneno_Audio_Gui_Ui_Language_zh_CN },
                            { "zh-TW", Resources.Quaneno_Audio_Gui_Ui_Language_zh_TW }
                        }, XmlLanguageDataProvider);
                    }
                    else
                    {
                        _culturesHelper.ChangeCulture();
                    }
                    OnPropertyChanged("XmlLanguageDataProvider");
                }
                OnPropertyChanged("CultureInfo");
            }
        }

        public bool AllowDrop
        {
            get => _allowDrop;
            set
            {
                _allowDrop = value;
                OnPropertyChanged("AllowDrop");
            }
        }

        #endregion

        public AudioFilterSettingViewModel(FilterSettingConfig config)
        {
            Config = config;
            // Keeps the path given at start-up before Open, Save or Initialize overwrite
            // Config.FilePath.
            Config.BackupFilePath = Config.FilePath;
            _allowDrop = true;
            // One rule table is shared by the sentences and the selection option, so rules see
            // both.
            Rules.FilterRulesTable filterRuleTables = new Rules.FilterRulesTable(this);

            Column = new FilterColumnDictionary();
            Commands = new ContextMenuItemDictionary<AudioFilterSettingViewModel>(this);
            Sentences = new Option_AudioFilterSentence(filterRuleTables);

            CultureInfo = config.CultureInfo ?? System.Threading.Thread.CurrentThread.CurrentCulture;
            FilePath = new BaseOption<string>(config.FilePath ?? string.Empty);
            SelectedItems = new FilterRuleOption<System.Collections.IList>(null, true, ItemType.SelectedItems, filterRuleTables);
            SelectedItem = null;

            LinearView = new BaseOption<bool>(false);
        }

        ~AudioFilterSettingViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// Only drops references; later calls do nothing.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    Column = null;
                    Commands = null;
                    Sentences = null;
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

        /// <summary>
        /// Clears all sentences and the path, and drops the saved snapshot.
        /// </summary>
        public void Initialize()
        {
            Sentences.Initialize();
            FilePath.Value = string.Empty;
            Config.FilePath = string.Empty;
            _xmlDocument = null;
        }

        /// <summary>
        /// Writes one fnx sentence per filter sentence; the filter data of the sentences follow each
        /// other in the file, each sentence pointing at its own part.
        /// </summary>
        public bool Save(string filePath)
        {
            try
            {
                List<byte> data = new List<byte>();
                List<FnxFilterSentence> fnxSentences = new List<FnxFilterSentence>();
                foreach (AudioFilterSentence sentence in Sentences.SentenceCollection)
                {
                    var fnxSentence = new FnxFilterSentence
                    {
                        SampleRate = sentence.SampleRate.Value,
                        Bandwidth = sentence.SubbandBandwidth.Value,
                        StartAddress = data.Count,
                        Length = sentence.Data.Length,
                        Data = sentence.Data
                    };
                    // Gains are written divided by 10; Open multiplies by 10 again.
                    foreach (AudioFilterSection step in sentence)
                    {
                        fnxSentence.Add(new FnxFilterStep
                        {
                            FilterType = step.FilterType.Value,
                            Frequency1 = step.Frequency1.Value,
                            Gain1 = Rules.GlobalFilterRule.GetGain(step.Gain1.Value) / 10d,
                            Frequency2 = step.Frequency2.Value,
                            Gain2 = Rules.GlobalFilterRule.GetGain(step.Gain2.Value) / 10d
                        });
                    }
                    data.AddRange(sentence.Data);
                    fnxSentences.Add(fnxSentence);
                }
                var fnxFile = new FnxFile(data, null);
                fnxFile.FileInfo.Sentences.AddRange(fnxSentences);
                AudioManager.Write(fnxFile, filePath);
                FilePath.Value = filePath;
                Config.FilePath = filePath;
                // Snapshot taken only after a successful write; NeedSave compares against it.
                _xmlDocument = new FilterProjectWriter().XmlGenerate(Sentences);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Range checks come first, so an invalid step reports E0000 even while calculations are
        /// still running; a sentence whose calculation has not finished reports E0006.
        /// </summary>
        public Tuple<bool, Collection.ErrorCode, object[]> Verify()
        {
            if (!Sentences.All(section => section.Verify()))
            {
                return new Tuple<bool, Collection.ErrorCode, object[]>(false, Collection.ErrorCode.E0000, new object[0]);
            }
            if (!Sentences.All(section => section.Task == null || section.Task.IsCompleted))
            {
                return new Tuple<bool, Collection.ErrorCode, object[]>(false, Collection.ErrorCode.E0006, new object[0]);
            }
            return new Tuple<bool, Collection.ErrorCode, object[]>(true, Collection.ErrorCode.W0000, new object[0]);
        }

        public bool NeedSave()
        {
            if (!string.IsNullOrEmpty(FilePath.Value))
            {
                XmlDocument xmlDocument = new FilterProjectWriter().XmlGenerate(Sentences);
                // A path that no longer exists on disk always counts as unsaved.
                return !File.Exists(FilePath.Value) || _xmlDocument == null || _xmlDocument.OuterXml != xmlDocument.OuterXml;
            }
            // Without a path, any step at all counts as unsaved work.
            return Sentences.Count > 0;
        }

        /// <summary>
        /// Clears the current sentences before reading, so a failed open never leaves a mix of old
        /// and new steps.
        /// </summary>
        public bool Open(string filePath)
        {
            Initialize();
            try
            {
                if (AudioManager.Read(filePath, new AudioReadConfigure(null, new System.Threading.CancellationToken(false))).AudioSource is FnxFile fnxFile)
                {
                    foreach (FnxFilterSentence fnxSentence in fnxFile.FileInfo.Sentences)
                    {
                        // An index at the end opens a new sentence for the first step; the other
                        // steps join it.
                        int sentenceIndex = Sentences.SentenceCount;
                        foreach (FnxFilterStep step in fnxSentence)
                        {
                            Sentences.AddStep(sentenceIndex);
                            AudioFilterSection section = Sentences[Sentences.Count - 1];
                            section.SampleRate.Value = fnxSentence.SampleRate;
                            section.SubbandBandwidth.Value = fnxSentence.Bandwidth;
                            section.FilterType.Value = step.FilterType;
                            section.Frequency1.Value = step.Frequency1;
                            section.Gain1.Value = Rules.GlobalFilterRule.GetGain((sbyte)(step.Gain1 * 10));
                            section.Frequency2.Value = step.Frequency2;
                            section.Gain2.Value = Rules.GlobalFilterRule.GetGain((sbyte)(step.Gain2 * 10));
                            section.Calculation();
                        }
                    }
                    _xmlDocument = new FilterProjectWriter().XmlGenerate(Sentences);
                    FilePath.Value = filePath;
                    Config.FilePath = filePath;
                    return true;
                }
                throw new Exception("file type error");
            }
            catch
            {
                // Clears again so a partly read file leaves no steps behind.
                Initialize();
                return false;
            }
        }
    }
}
