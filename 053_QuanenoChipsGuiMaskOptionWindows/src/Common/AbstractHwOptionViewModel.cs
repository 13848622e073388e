/*
 * Base view model for a mask ROM option editing window that is bound to a XAML view. The
 * constructor only stores the ROM and config and sets button visibility. A derived class must call
 * Initialize, which loads the language strings, loads default data through Load with an empty
 * path, creates the commands and sets the expanded layout. Ok, Import and Export route into the
 * derived Load and Save, while OkAction and CancelAction, assigned by the owning window, close it.
 * CurrentCell assignments and Border clicks both end in OnCellChanged, and ExpandIo toggles four
 * layout properties together.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Quaneno.Chips.Gui.Microns;
using Quaneno.Chips.Gui.Service;
using Quaneno.Core;
using Quaneno.Globalization;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Quaneno.Util;

namespace Quaneno.Chips.Gui.MaskOptionWindows.Common
{
    public abstract class AbstractHwOptionViewModel : ViewModelBase
    {
        /// <summary>
        /// config must not be null, because its IsSupportImportExport flag is read at once; every
        /// command property stays null until Initialize runs.
        /// </summary>
        internal AbstractHwOptionViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config)
        {
            this.Config = config;
            this.MaskRom = maskRom;
            // The import and export buttons are shown or hidden together; Hidden, unlike
            // Collapsed, still reserves their layout space.
            if (this.Config.IsSupportImportExport)
            {
                this.ImportButtonVisibility = System.Windows.Visibility.Visible;
                this.ExportButtonVisibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.ImportButtonVisibility = System.Windows.Visibility.Hidden;
                this.ExportButtonVisibility = System.Windows.Visibility.Hidden;
            }

            // The expand button is visible from construction, whatever the config says.
            this.ExpandBtnVisibility = Visibility.Visible;
        }

        /// <summary>
        /// DataGrid背景色
        /// </summary>
        protected readonly Brush[] BackgroundBrushList = new Brush[] { new SolidColorBrush(Colors.AntiqueWhite), new SolidColorBrush(Colors.PowderBlue) };

        /// <summary>
        /// 语言包
        /// </summary>
        private Dictionary<string, string> UiLanguageDictionary => new Dictionary<string, string>
        {
            {"en-US", "/Quaneno;component/053_quanenochipsguimaskoptionwindows/src/languages/hwoptionui.en-us.xaml"},
            {"zh-CN", "/Quaneno;component/053_quanenochipsguimaskoptionwindows/src/languages/hwoptionui.zh-cn.xaml"},
            {"zh-TW", "/Quaneno;component/053_quanenochipsguimaskoptionwindows/src/languages/hwoptionui.zh-tw.xaml"}
        };

        /// <summary>
        /// Holds the strings for dialog titles and file filters; it is null when the language XAML
        /// failed to load, and then every lookup returns an empty string.
        /// </summary>
        private ResourceDictionary _resourceDictionary;
        /// <summary>
        /// The expanded layout uses row span 1 and button row 1, and the collapsed layout uses 4
        /// and 4; the arrow text also acts as the state flag that ExpandIo compares against.
        /// </summary>
        private const int ExpandRowSpan = 1;
        private const int CollapseRowSpan = 4;
        private const int ExpandRow = 1;
        private const int CollapseRow = 4;
        private const string ExpandArrow = "6";
        private const string CollapseArrorw = "5";

        /// <summary>
        /// Called on every CurrentCell assignment and on each DataGrid mouse-down whose source is a
        /// Border, so implementations must tolerate running repeatedly for the same cell.
        /// </summary>
        public abstract void OnCellChanged(DataGridCellInfo cellInfo);

        public MaskOptionWindowConfig Config { get; set; }

        public IMicronMaskRom MaskRom { get; private set; }

        /// <summary>
        /// Created on the first read of DataGridMouseDownCommand and reused after that.
        /// </summary>
        private RelayCommand<MouseButtonEventArgs> _dataGridMouseDownCommand;

        private bool _isEngineerMode;
        /// <summary>
        /// 工程模式
        /// </summary>
        public virtual bool IsEngineerMode
        {
            get
            {
                return this._isEngineerMode;
            }
            set
            {
                // Assigning the same value returns early, so bindings get no redundant
                // PropertyChanged; the other notifying properties follow the same pattern, except
                // CurrentCell.
                if (this._isEngineerMode == value)
                {
                    return;
                }

                this._isEngineerMode = value;
                this.RaisePropertyChanged("IsEngineerMode");
            }
        }

        private bool _isQuanenoEngineerMode;
        public virtual bool IsQuanenoEngineerMode
        {
            get
            {
                return this._isQuanenoEngineerMode;
            }

            set
            {
                if (this._isQuanenoEngineerMode == value)
                {
                    return;
                }

                this._isQuanenoEngineerMode = value;
                this.RaisePropertyChanged("IsQuanenoEngineerMode");
            }
        }

        private int _ioRowSpan;
        /// <summary>
        /// IO管脚单元跨列数
        /// </summary>
        public int IoRowSpan
        {
            get
            {
                return this._ioRowSpan;
            }
            set
            {
                if (this._ioRowSpan == value)
                {
                    return;
                }

                this._ioRowSpan = value;
                this.RaisePropertyChanged("IoRowSpan");
            }
        }

        private int _expandIoBtnRow;
        /// <summary>
        /// 展开IO管脚点击按钮的行数
        /// </summary>
        public int ExpandIoBtnRow
        {
            get
            {
                return this._expandIoBtnRow;
            }
            set
            {
                if (this._expandIoBtnRow == value)
                {
                    return;
                }

                this._expandIoBtnRow = value;
                this.RaisePropertyChanged("ExpandIoBtnRow");
            }
        }

        private string _expandIoArrow;
        /// <summary>
        /// 展开IO管脚的箭头
        /// </summary>
        public string ExpandIoArrow
        {
            get
            {
                return this._expandIoArrow;
            }
            set
            {
                if (this._expandIoArrow == value)
                {
                    return;
                }

                this._expandIoArrow = value;
                this.RaisePropertyChanged("ExpandIoArrow");
            }
        }

        /// <summary>
        /// 是否直接保存 外部调用用
        /// </summary>
        protected bool SaveDirectly { get; set; }

        private GridLength _dataGridRowHeight;
        /// <summary>
        /// 表格行高
        /// </summary>
        public GridLength DataGridRowHeight
        {
            get
            {
                return this._dataGridRowHeight;
            }
            set
            {
                if (this._dataGridRowHeight == value)
                {
                    return;
                }

                this._dataGridRowHeight = value;
                this.RaisePropertyChanged("DataGridRowHeight");
            }
        }

        private Visibility _optionVisibility;
        /// <summary>
        /// 内部设置
        /// </summary>
        public Visibility OptionVisibility
        {
            get
            {
                return this._optionVisibility;
            }
            set
            {
                if (this._optionVisibility == value)
                {
                    return;
                }

                this._optionVisibility = value;
                this.RaisePropertyChanged("OptionVisibility");
            }
        }

        private Visibility _expandBtnVisibility;
        /// <summary>
        /// 展开按钮显示状态
        /// </summary>
        public Visibility ExpandBtnVisibility
        {
            get
            {
                return this._expandBtnVisibility;
            }
            set
            {
                if (this._expandBtnVisibility == value)
                {
                    return;
                }

                this._expandBtnVisibility = value;
                this.RaisePropertyChanged("ExpandBtnVisibility");
            }
        }

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        public ICommand DataGridMouseDownCommand => this._dataGridMouseDownCommand ?? (this._dataGridMouseDownCommand = new RelayCommand<MouseButtonEventArgs>(this.DataGridMouseDown));

        /// <summary>
        /// 确认
        /// </summary>
        public ICommand OkCommand { get; set; }

        /// <summary>
        /// 取消
        /// </summary>
        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// 导入
        /// </summary>
        public ICommand ImportCommand { get; set; }

        /// <summary>
        /// 导出
        /// </summary>
        public ICommand ExportCommand { get; set; }

        /// <summary>
        /// 收缩IO管脚列表
        /// </summary>
        public ICommand ExpandIoCommand { get; set; }

        /// <summary>
        /// 点击确认的处理事件
        /// </summary>
        public System.Action OkAction { get; set; }

        /// <summary>
        /// 点击取消的处理事件
        /// </summary>
        public System.Action CancelAction { get; set; }

        /// <summary>
        /// 父窗口
        /// </summary>
        public Window ParentWindow { get; set; }

        private DataGridCellInfo _currentCell;
        /// <summary>
        /// 当前单元
        /// </summary>
        public DataGridCellInfo CurrentCell
        {
            get
            {
                return this._currentCell;
            }
            // There is no equality check here: every assignment, even of the same cell, raises the
            // notification and calls OnCellChanged.
            set
            {
                this._currentCell = value;
                this.RaisePropertyChanged("CurrentCell");
                // OnCellChanged runs after the notification, so the handler already sees the new
                // CurrentCell.
                this.OnCellChanged(this._currentCell);
            }
        }

        private Visibility _importButtonVisibility;

        public Visibility ImportButtonVisibility
        {
            get
            {
                return this._importButtonVisibility;
            }

            set
            {
                if (this._importButtonVisibility == value)
                {
                    return;
                }

                this._importButtonVisibility = value;
                this.RaisePropertyChanged("ImportButtonVisibility");
            }
        }

        private Visibility _exportButtonVisibility;

        public Visibility ExportButtonVisibility
        {
            get
            {
                return this._exportButtonVisibility;
            }

            set
            {
                if (this._exportButtonVisibility == value)
                {
                    return;
                }

                this._exportButtonVisibility = value;
                this.RaisePropertyChanged("ExportButtonVisibility");
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="config"></param>
        protected void Initialize(MaskOptionWindowConfig config)
        {
            // Language strings are loaded first so Import and Export can build their titles and
            // filters; Load with an empty path fills in default values before any command is
            // created.
            this.InitializeLanguage(config);
            this.Load(String.Empty);

            this.OkCommand = new RelayCommand(this.Ok);
            this.CancelCommand = new RelayCommand(this.Cancel);
            this.ImportCommand = new RelayCommand(this.Import);
            this.ExportCommand = new RelayCommand(this.Export);
            this.ExpandIoCommand = new RelayCommand(this.ExpandIo);

            // The window starts expanded: row span 1, button row 1 and the options visible.
            this.IoRowSpan = ExpandRowSpan;
            this.ExpandIoBtnRow = ExpandRow;
            this.ExpandIoArrow = ExpandArrow;

            this.OptionVisibility = Visibility.Visible;
        }

        private void InitializeLanguage(MaskOptionWindowConfig config)
        {
            // Sets the culture of the calling thread only; an unknown culture name throws from the
            // CultureInfo constructor, which sits outside the try below.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(config.CultureString);
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            var culture = Thread.CurrentThread.CurrentCulture;
            var resourcePath = culture.Name;
            // Cultures without a language file fall back to English: fr-FR, for example, is not a
            // key, so resourcePath becomes en-US.
            if (!this.UiLanguageDictionary.ContainsKey(culture.Name))
            {
                resourcePath = "en-US";
            }

            var uri = new Uri(this.UiLanguageDictionary[resourcePath], UriKind.RelativeOrAbsolute);

            // Setting Source loads the XAML at once, so a missing or malformed resource fails here
            // and leaves the dictionary null.
            try
            {
                // load language
                 this._resourceDictionary = new ResourceDictionary { Source = uri };
            }
            catch
            {
                _resourceDictionary = null;
            }
        }

        /// <summary>
        /// Returns an empty string when the dictionary is absent or lacks the key, and null when
        /// the key maps to a value that is not a string.
        /// </summary>
        private string GetResourceDictionaryString(string xpath)
        {
            if (this._resourceDictionary?.Contains(xpath) == true)
            {
                return this._resourceDictionary[xpath] as string;
            }

            return string.Empty;
        }

        /// <summary>
        /// Only clicks whose original source is a Border count; such a click re-runs OnCellChanged
        /// for the current cell even when CurrentCell itself was not reassigned.
        /// </summary>
        protected virtual void DataGridMouseDown(MouseButtonEventArgs e)
        {
            if (!(e.OriginalSource is Border))
            {
                return;
            }

            this.OnCellChanged(this.CurrentCell);
        }

        /// <summary>
        /// Save gets an empty path, which by its contract uses OutRomBodyBuffer; if Save throws,
        /// OkAction is skipped.
        /// </summary>
        protected virtual void Ok()
        {
            this.Save(string.Empty);
            this.OkAction.Invoke();
        }

        /// <summary>
        /// Cancel saves nothing and only hands control to CancelAction.
        /// </summary>
        private void Cancel()
        {
            this.CancelAction.Invoke();
        }

        private void Import()
        {
            using (var openFileDialog = new System.Windows.Forms.OpenFileDialog())
            {
                openFileDialog.AddExtension = true;
                // With label text L and extension x, the filter is L(*.x)|*.x, a single
                // description and pattern pair; joining the one-element list leaves it unchanged.
                var filter = this.GetResourceDictionaryString("CONFIGBLOCKFILE") + "(*."
                            + EnumEx.GetFileTypeExtension(FileType.SettingPopupXml) + ")|*."
                            + EnumEx.GetFileTypeExtension(FileType.SettingPopupXml);
                string[] filterList = { filter };
                openFileDialog.FilterIndex = 0;
                openFileDialog.Filter = string.Join("|", filterList);
                openFileDialog.Multiselect = false;
                // Only a single existing file can be picked, so Load receives a path that existed
                // when it was selected.
                openFileDialog.CheckFileExists = true;
                openFileDialog.Title = this.GetResourceDictionaryString("IMPORTWINDOWTITLE");

                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Load failures are shown with the exception message instead of propagating;
                    // the success message appears only when Load returns normally.
                    try
                    {
                        this.Load(openFileDialog.FileName);
                        MessageService.ShowInformation(MessageService.GetMessageString("I0000"), MessageService.GetMessageString("M0001"));
                    }
                    catch (Exception ex)
                    {
                        MessageService.ShowError(ex.Message, MessageService.GetMessageString("M0001"));
                    }
                }
            }
        }

        private void Export()
        {
            using (var saveFileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                var filter = this.GetResourceDictionaryString("CONFIGBLOCKFILE") + "(*."
                             + EnumEx.GetFileTypeExtension(FileType.SettingPopupXml) + ")|*."
                             + EnumEx.GetFileTypeExtension(FileType.SettingPopupXml);
                string[] filterList = { filter };
                saveFileDialog.FilterIndex = 0;
                saveFileDialog.Filter = string.Join("|", filterList);
                // The user confirms before overwriting, and a new file name is accepted because
                // the file need not exist, although its folder must.
                saveFileDialog.OverwritePrompt = true;
                saveFileDialog.AddExtension = true;
                saveFileDialog.CheckFileExists = false;
                saveFileDialog.CheckPathExists = true;
                saveFileDialog.Title = this.GetResourceDictionaryString("EXPORTWINDOWTITLE");
                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Save exceptions here are shown to the user as a message, like Load exceptions in Import.
                    try
                    {
                        this.Save(saveFileDialog.FileName);
                    }
                    catch (Exception ex)
                    {
                        // The error message uses the dialog's localized title as its caption.
                        MessageService.ShowError(ex.Message, saveFileDialog.Title);
                    }
                }
            }
        }

        private void ExpandIo()
        {
            // The arrow text decides the direction; before Initialize it is null, which takes the
            // else branch and expands.
            if (this.ExpandIoArrow == ExpandArrow)
            {
                // Collapsing makes the IO pin cell span 4 rows, moves the button to row 4 and
                // hides the option area.
                this.IoRowSpan = CollapseRowSpan;
                this.ExpandIoBtnRow = CollapseRow;
                this.ExpandIoArrow = CollapseArrorw;
                this.OptionVisibility = Visibility.Hidden;
            }
            else
            {
                this.IoRowSpan = ExpandRowSpan;
                this.ExpandIoBtnRow = ExpandRow;
                this.ExpandIoArrow = ExpandArrow;
                this.OptionVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 保存数据 外部调用用
        /// </summary>
        /// <param name="filePath"></param>
        public void SaveOption(string filePath)
        {
            // SaveDirectly is true only for the length of this Save call, which lets the derived
            // Save tell this external call apart from Ok and Export, since they do not set it.
            this.SaveDirectly = true;
            this.Save(filePath);
            this.SaveDirectly = false;
        }  

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="filePath">文件路径 若为空则加载默认值</param>
        protected abstract void Load(string filePath);

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="filePath">文件路径 若为空则使用OutRomBodyBuffer</param>
        protected abstract void Save(string filePath);
    }
}
