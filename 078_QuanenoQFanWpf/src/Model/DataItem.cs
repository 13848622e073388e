/*
 * Holds the editable project settings: chip, pins, LED timing, colour, power and external path
 * options, plus the picture and action services. Every setter ignores a value equal to the current
 * one. Otherwise it stores the value, sets ProjectChange, and raises OnPropertyChanged with the
 * property name. ProjectChange is the unsaved-work flag. The services, the setters and
 * RaiseProjectChange can only set it. It is cleared by a successful Save or by ClearProjectChange.
 * Save and Export both build a ProjectFile snapshot from this object and write it with XMLWriter,
 * reporting any exception in a dialog.
 */
using Quaneno.Core;
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Files;
using Quaneno.QFan.Wpf.Files.Project;
using Quaneno.QFan.Wpf.NYEnum;
using Quaneno.QFan.Wpf.Service;
using Quaneno.Util;
using Quaneno.Tools;
using Quaneno.QFan.Wpf.Properties;

using System;
using System.IO;
using System.Windows;

namespace Quaneno.QFan.Wpf.Model
{
    public class DataItem
    {
        /// <summary>
        /// Raised with the property name as a string. DataService matches these names against
        /// nameof(...) to forward chip and ProjectChange events.
        /// </summary>
        public event Action<DataItem, string> OnPropertyChanged;

        public event Action<DataItem> OnChipChanged;

        private void RaisePropertyChanged(string name)
        {
            OnPropertyChanged?.Invoke(this, name);
        }

        public DataItem()
        {
            PicService = new PictureService();
            // The OR means a service reporting false can never clear an already set flag. A report
            // of true, for example after a picture edit, marks the project as changed.
            PicService.Changed += (value) => ProjectChange |= value;
            ActionService = new ActionService();
            ActionService.Changed += (value) => ProjectChange |= value;
        }

        private string _ClientName = "Quaneno";
        public string ClientName
        {
            get { return _ClientName; }
            set
            {
                // The equality check keeps a repeated assignment from marking the project dirty or
                // firing events. The same pattern guards every setting below.
                if (_ClientName != value)
                {
                    _ClientName = value;
                    ProjectChange = true;
                    RaisePropertyChanged("ClientName");
                }
            }
        }

        float powerOnDelay = 5;
        /// <summary>
        /// IC power on delay.
        /// </summary>
        public float PowerOnDelay
        {
            get { return powerOnDelay; }
            set
            {
                if (powerOnDelay!=value)
                {
                    powerOnDelay = value;
                    ProjectChange = true;
                    RaisePropertyChanged("PowerOnDelay");
                }
            }
        }

        ChipBody chip;
        public ChipBody Chip
        {
            get { return chip; }
            set
            {
                if (chip != value)
                {
                    chip = value;
                    // The pin manager is rebuilt for the new chip before any listener is notified,
                    // so handlers of Chip or OnChipChanged already see matching pins. The previous
                    // manager is passed in as an argument.
                    PinManager = IOPinManager.Create(value, PinManager);
                    ProjectChange = true;
                    RaisePropertyChanged("Chip");
                    // Listeners receive both the generic "Chip" property event and this dedicated
                    // event, in that order.
                    OnChipChanged?.Invoke(this);
                    // Changing the chip also updates the application-wide default chip type, not
                    // just this project.
                    ApplicationSetting.DefaultChip = chip.ChipType;
                }
            }
        }

        DirectionType motorDirection = DirectionType.Counterclockwise;
        /// <summary>
        /// motor direction.
        /// </summary>
        public DirectionType MotorDirection
        {
            get { return motorDirection; }
            set
            {
                if (motorDirection != value)
                {
                    motorDirection = value;
                    ProjectChange = true;
                    RaisePropertyChanged("MotorDirection");
                }
            }
        }

        private ImageType _ImageType;
        public ImageType ImageType
        {
            get { return _ImageType; }
            set
            {
                if (_ImageType != value)
                {
                    _ImageType = value;
                    ProjectChange = true;
                    RaisePropertyChanged("ImageType");
                }
            }
        }

        private bool _RX_Enabled;
        /// <summary>
        /// enable image by rx pin.
        /// </summary>
        public bool RX_Enabled
        {
            get { return _RX_Enabled; }
            set
            {
                if (_RX_Enabled != value)
                {
                    _RX_Enabled = value;
                    ProjectChange = true;
                    RaisePropertyChanged("RX_Enabled");
                }
            }
        }

        private RXBitType _RX_Bit = RXBitType.BIT4;
        /// <summary>
        /// rx pin bit length of image.
        /// </summary>
        public RXBitType RX_Bit
        {
            get { return _RX_Bit; }
            set
            {
                if (_RX_Bit != value)
                {
                    _RX_Bit = value;
                    ProjectChange = true;
                    RaisePropertyChanged("RX_Bit");
                }
            }
        }

        /// <summary>
        /// The RX pin starts as pin 1 of Port0 until a project or the user sets another.
        /// </summary>
        private ChipPin _RX_Pin = new ChipPin(MicronPort.Port0, 1);
        /// <summary>
        /// rx pin.
        /// </summary>
        public ChipPin RX_Pin
        {
            get { return _RX_Pin; }
            set
            {
                if (_RX_Pin != value)
                {
                    _RX_Pin = value;
                    ProjectChange = true;
                    RaisePropertyChanged("RX_Pin");
                }
            }
        }

        private  bool _Enable_External_Path;
        public  bool Enable_External_Path
        {
            get { return _Enable_External_Path; }
            set
            {
                if (_Enable_External_Path!=value)
                {
                    _Enable_External_Path = value;
                    ProjectChange = true;
                    RaisePropertyChanged("Enable_External_Path");
                }
            }
        }

        private string _External_Path=string.Empty;
        public string External_Path
        {
            get { return _External_Path; }
            set
            {
                if (_External_Path != value)
                {
                    _External_Path = value;
                    ProjectChange = true;
                    RaisePropertyChanged(nameof(External_Path));
                }
            }
        }



        int _OSC = 1;
        /// <summary>
        /// RC for internal oscillator
        /// </summary>
        public int OSC
        {
            get { return _OSC; }
            set
            {
                if (_OSC != value)
                {
                    _OSC = value;
                    ProjectChange = true;
                    RaisePropertyChanged("OSC");
                }
            }
        }

        private LvrVoltage _LvrVoltage = LvrVoltage.PC0Value;
        public LvrVoltage LvrVoltage
        {
            get { return _LvrVoltage; }
            set
            {
                if (_LvrVoltage != value)
                {
                    _LvrVoltage = value;
                    ProjectChange = true;
                    RaisePropertyChanged("LvrVoltage");
                }
            }
        }

        private int _Brightness = 100;
        public int Brightness
        {
            get { return _Brightness; }
            set
            {
                if (_Brightness != value)
                {
                    _Brightness = value;
                    ProjectChange = true;
                    RaisePropertyChanged("Brightness");
                }
            }
        }

        private ColorMode _Mode;
        public ColorMode Mode
        {
            get { return _Mode; }
            set
            {
                if (_Mode != value)
                {
                    _Mode = value;
                    ProjectChange = true;
                    RaisePropertyChanged("Mode");
                }
            }
        }

        private RGBType _RGB;
        public RGBType RGB
        {
            get { return _RGB; }
            set
            {
                if (_RGB != value)
                {
                    _RGB = value;
                    ProjectChange = true;
                    RaisePropertyChanged("RGB");
                }
            }
        }

        private LEDDataType _LEDData0;
        public LEDDataType LEDData0
        {
            get { return _LEDData0; }
            set
            {
                if (_LEDData0 != value)
                {
                    _LEDData0 = value;
                    ProjectChange = true;
                    RaisePropertyChanged("LEDData0");
                }
            }
        }

        private LEDDataType _LEDData1 = LEDDataType.T1H900L300;
        public LEDDataType LEDData1
        {
            get { return _LEDData1; }
            set
            {
                if (_LEDData1 != value)
                {
                    _LEDData1 = value;
                    ProjectChange = true;
                    RaisePropertyChanged("LEDData1");
                }
            }
        }

        private VDDType _VDD=VDDType.V45;
        public VDDType VDD
        {
            get { return _VDD; }
            set
            {
                if (_VDD!=value)
                {
                    _VDD = value;
                    ProjectChange = true;
                    RaisePropertyChanged("VDD");
                }
            }
        }

        private CRCType _CRC;
        public CRCType CRC
        {
            get { return _CRC; }
            set
            {
                if (_CRC != value)
                {
                    _CRC = value;
                    ProjectChange = true;
                    RaisePropertyChanged("CRC");
                }
            }
        }

        /// <summary>
        /// The picture service exists for the lifetime of the item. It is created in the
        /// constructor, which also hooks its Changed event into ProjectChange.
        /// </summary>
        internal PictureService PicService { get; }

        /// <summary>
        /// This is set without raising any event or touching ProjectChange. The Chip setter
        /// replaces it whenever the chip changes.
        /// </summary>
        internal IOPinManager PinManager { get; set; }

        internal ActionService ActionService { get; }

        public string FilePath
        {
            get { return _FilePath; }
            set
            {
                // FilePath is not a project setting, so changing it leaves ProjectChange as is.
                if (_FilePath != value)
                {
                    _FilePath = value;
                    RaisePropertyChanged("FilePath");
                    // A "ProjectChange" notification is raised even though the flag is unchanged.
                    // Listeners such as DataService then re-read and forward the current flag
                    // along with the new path.
                    RaisePropertyChanged("ProjectChange");
                }
            }
        }

        private string _FilePath;

        private bool _ProjectChange;
        public bool ProjectChange
        {
            get { return _ProjectChange; }
            // The private setter limits outside code to RaiseProjectChange and ClearProjectChange,
            // which only set true or false.
            private  set
            {
                if (_ProjectChange != value)
                {
                    _ProjectChange = value;
                    RaisePropertyChanged("ProjectChange");
                }
            }
        }

        public void RaiseProjectChange()
        {
            ProjectChange = true;
        }

        public void ClearProjectChange()
        {
            ProjectChange = false;
        }

        /// <summary>
        /// only got ".qfan" file.
        /// </summary>
        public bool Save(string path)
        {
            try
            {
                // The path is stored before writing. If the write throws, FilePath already points
                // at the new path while ProjectChange stays set.
                FilePath = path;
                ProjectFile file = ProjectFile.Create(this);
                XMLWriter writer = new XMLWriter();
                writer.Write(path, file);
                // The flag is cleared only after the writer returns without throwing.
                ProjectChange = false;
                return true;
            }
            catch (Exception ex)
            {
                // Errors are not rethrown. The message is shown in a modal dialog owned by the
                // main window, and the caller only sees false.
                MessageService.ShowDialog(ex.Message, MessageBoxButton.OK, MessageBoxImage.Error, Application.Current.MainWindow);
                return false;
            }
        }

        /// <summary>
        /// export the project file and its external vixen files.
        /// </summary>
        public bool Export(string path)
        {
            try
            {
                // Export works on a fresh snapshot and never clears ProjectChange, so exporting
                // does not count as saving.
                ProjectFile file = ProjectFile.Create(this);
                //copy external vixen files
                foreach (var item in file.Pictures)
                {
                    if (item is VixenData v)
                    {
                        // Each external Vixen file is copied next to the exported project file.
                        // Its stored path is then cut down to the bare file name, so the export
                        // refers to the copy by a path relative to its own folder.
                        FileService.CopyFile(v.FilePath, Path.GetDirectoryName(path));
                        v.FilePath = Path.GetFileName(v.FilePath);
                    }
                }

                XMLWriter writer = new XMLWriter();
                writer.Write(path, file);
                return true;
            }
            catch (Exception ex)
            {
                MessageService.ShowDialog(ex.Message, MessageBoxButton.OK, MessageBoxImage.Error, Application.Current.MainWindow);
                return false;
            }
        }
    }
}
