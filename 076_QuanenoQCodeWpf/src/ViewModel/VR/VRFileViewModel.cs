/*
 * A dialog view model for choosing a VR file and how it is applied. Setting FilePath opens a
 * VRDataBase on that path to decide whether adaptation may be offered, and forces Adapt off when
 * it may not. The chosen Applcation drives TagCount and Loc, and raises change notices for the
 * enabled and editable flags derived from it. The browse command fills FilePath. The OK command
 * closes the window, but when Loc is 2 it first requires an existing SPI file, offering to create
 * one or pick one.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.Win32;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Service;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.ViewModel.VR
{
    internal class VRFileViewModel : ViewModelBase
    {
        /// <summary>
        /// Only FilePath's setter writes this, so it always reflects the last chosen file.
        /// </summary>
        private bool _adaptEnabled;
        public string SPIPath { get; set; } = string.Empty;
        private bool _ramSaving = true;
        public bool RAMSaving
        {
            get { return _ramSaving; }
            set
            {
                if (_ramSaving != value)
                {
                    _ramSaving = value;
                    RaisePropertyChanged("RAMSaving");
                }
            }
        }
        public bool AdaptEnabled {
            get { return _adaptEnabled; }
            set {
                if(_adaptEnabled!=value)
                {
                    _adaptEnabled = value;
                    RaisePropertyChanged("AdaptEnabled");
                }
            }
        }
        private bool _adapt = true;
        public bool Adapt {
            get { return _adapt; }
            set {
                if(_adapt!=value)
                {
                    _adapt = value;
                    RaisePropertyChanged("Adapt");
                }
            }
        }
        private string _filePath = string.Empty;
        public string FilePath
        {
            get { return _filePath; }
            set
            {
                if (_filePath != value)
                {
                    _filePath = value;
                    RaisePropertyChanged("FilePath");
                    //VR工具包含适配数据 AdaptEnabled
                    VRDataBase database = new VRDataBase(_filePath);
                    AdaptEnabled = database.IsLegal && database.HasAdaptData;
                    // Adapt can be turned off here but never turned on. For example, a file
                    // without adapt data sets Adapt to false, and a later file with adapt data
                    // leaves it false until the user ticks it.
                    Adapt = AdaptEnabled && Adapt; //如果不支持VR工具的适配，则必须不允许适配
                }
            }
        }
        private int _loc = 2;
        public bool SupportExternalVR { get; set; } = true;
        public int Loc {
            // When SupportExternalVR is false, reads give 1, but the stored _loc is kept and
            // returns if support is enabled again.
            get { return SupportExternalVR ? _loc : 1; }
            set {
                if(_loc!=value)
                {
                    _loc = value;
                    RaisePropertyChanged("Loc");
                }
            }
        }
        public bool Locate_Editable => Applcation == VR_Applcation.VRLib;
        public string Filter { get; set; }
        public string SpiFileFilter { get; set; }
        public string InitDirectory { get; set; }
        public ChipBody CurrentChip { get; set; } //当前芯片(不一定已连接 已选择)
        public bool ExternalVR {
            // Any Loc other than 1 counts as external, and the setter maps true to 2 and false to
            // 1 through Loc's setter.
            get { return !(Loc == 1); }
            set { Loc = value ? 2 : 1; }
        }
        private VR_Applcation _Applcation;
        public VR_Applcation Applcation {
            // With external VR unsupported, reads always give VRLib whatever was stored.
            get { return SupportExternalVR ? _Applcation : VR_Applcation.VRLib; }
            set
            {
                if(_Applcation!=value )
                {
                    _Applcation = value;
                    RaisePropertyChanged("Applcation");
                    // These flags are computed from Applcation and have no setters, so their
                    // change notices must be raised here for the view to refresh.
                    RaisePropertyChanged("TagCount_Enabled");
                    RaisePropertyChanged("TagCount_Editable");
                    RaisePropertyChanged("Locate_Editable");
                    // Linker pins the tag count to 1, and only TagGenerator leaves it editable.
                    if (value == VR_Applcation.Linker)
                        TagCount = 1; 
                    // Any application other than VRLib switches Loc to 2, so OK will then demand
                    // an SPI file.
                    if(value != VR_Applcation.VRLib)
                        Loc = 2;//直接VR 设置定位只能为外部VR工程
                }
            }
        }
        public bool TagCount_Enabled => Applcation != VR_Applcation.VRLib;
        public bool TagCount_Editable => Applcation == VR_Applcation.TagGenerator;
        private int _TagCount = 1;
        public int TagCount
        {
            get
            {
                return _TagCount;
            }
            set
            {
                if(_TagCount!=value)
                {
                    _TagCount = value;
                    RaisePropertyChanged("TagCount");
                }
            }
        }
        #region Command
        private ICommand _browserCommand;
        public ICommand BrowserCommand
        {
            get
            {
                // The command is created on first access and reused after that.
                return _browserCommand ?? (_browserCommand = new RelayCommand(OnDeleteFile));
            }
        }
        private void OnDeleteFile()
        {
            if(ShowDialogService.OpenFileDialog(new OpenFileInfo() { InitialDirectory = InitDirectory, Filter = Filter}, out string[] fileNames))
            {
                // Only the first selected file is used, and its folder becomes the start folder
                // for the next browse.
                InitDirectory = System.IO.Path.GetDirectoryName(fileNames[0]);
                FilePath = fileNames[0];
            }
        }
        private ICommand _OKCommand;
        public ICommand OKCommand
        {
            get
            {
                // OK stays unavailable until FilePath names a file that exists. The command
                // parameter is cast to the dialog Window that gets closed.
                return _OKCommand ?? (_OKCommand = new RelayCommand<object>(OKOnClick,(o)=>System.IO.File.Exists(FilePath)));
            }
        }
        private void OKOnClick(object sender)
        {
            // Loc 1 closes at once. Loc 2 needs an existing SPIPath. Any other value does nothing.
            if(Loc == 1)
            {
                (sender as Window).DialogResult = true;
            }
            else if(Loc == 2)
            {
                if(System.IO.File.Exists(SPIPath))
                {
                    (sender as Window).DialogResult = true;
                }
                else
                {
                    MessageBoxResult mr = MessageService.Show(MessageErrorString.UnvalidSpiFile); //不能联合定位且没有绑定SPI 要么选择正确的SPI文件 要么新建SPI文件
                    // Yes creates a new SPI file, No picks an existing one, and any other answer
                    // leaves the dialog open with SPIPath unchanged.
                    switch(mr)
                    {
                        case MessageBoxResult.Yes:
                            SaveFileDialog dialog = new SaveFileDialog
                            {
                                InitialDirectory = ApplicationSetting.SpiFileDirectory,
                                AddExtension = true,
                                Filter = SpiFileFilter,
                                DefaultExt = "spiprj"
                            };
                            if (dialog.ShowDialog() == true)
                            {
                                SPIPath = dialog.FileName;
                                // The chosen folder is remembered before the file is created, and
                                // the window closes only after the file is created.
                                if (!string.IsNullOrWhiteSpace(SPIPath))
                                {
                                    ApplicationSetting.SpiFileDirectory = System.IO.Path.GetDirectoryName(SPIPath);
                                    FileService.NewSpiFile(SPIPath);
                                    (sender as Window).DialogResult = true;
                                }
                            }
                            break;
                        case MessageBoxResult.No:
                            //选择正确的SPI文件
                            if(ShowDialogService.OpenFileDialog(new OpenFileInfo() { InitialDirectory = ApplicationSetting.SpiFileDirectory, Multiselect = false, Filter = SpiFileFilter}, out string[] spiNames))
                            {
                                SPIPath = spiNames[0];
                                ApplicationSetting.SpiFileDirectory = System.IO.Path.GetDirectoryName(SPIPath);
                                (sender as Window).DialogResult = true;
                            }
                            break;
                    }
                }
            }
        }
        #endregion
    }
}
