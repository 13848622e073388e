/*
 * View model for a WPF dialog that chooses which attached download device, Romter, Fdb/QFdb or
 * NxProgrammer, to use for a given chip. The constructor reads which devices the UsbDeviceService
 * holds, sets presence and enable flags, picks a default device and then applies the requested
 * type if that device is present. It subscribes to the service's connection events, and each
 * handler keeps the flags and the selection in step as devices come and go. Cleanup must run when
 * the dialog closes, since it removes those subscriptions and drops the service reference. The OK
 * command sets DialogResult on the window passed as its parameter.
 */
namespace Mp3Like.ViewModel
{
    using System.Windows;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;
    using Mp3Like.Service;
    using Quaneno.Mp3Like.Core.Enums;
    using Quaneno.Mp3Like.Core.Utils;
    using System.Windows.Input;

    public class ConfigureDownloadViewModel : ViewModelBase
    {
        private bool _isRomterEnble;
        private bool _isRomterVisibility;
        private bool _isFdbEnble;
        private bool _isNxProgrammerEnable;
        private bool _isNxProgrammerVisibility;
        private string _chipString;
        private ConfigDownloadType _configDownloadType;
        private RelayCommand<Window> _okBtnCommand;
        /// <summary>
        /// Starts true, and no code in this class writes it except its own setter.
        /// </summary>
        private bool _isEnable = true;

        /// <summary>
        /// Kept so Cleanup can unsubscribe the same handlers; Cleanup sets it to null, so it must
        /// not be used after that.
        /// </summary>
        private UsbDeviceService DeviceService { get; set; }

        public ConfigureDownloadViewModel(NyChipFamily chip, UsbDeviceService deviceService, ConfigDownloadType configType)
        {
            var chipName = EnumUtils.GetString(chip);
            ChipString = chipName;
            DeviceService = deviceService;
            // Makes the Romter option always visible; NxProgrammer visibility depends on the chip
            // and is set on the next line.
            SetDeviceVisibility();
            // NxProgrammer is offered only for Nx1A and Nx1EF; for other chips an attached
            // NxProgrammer is ignored and never selected at start.
            IsNxProgrammerVisibility = chip == NyChipFamily.Nx1A || chip == NyChipFamily.Nx1EF;

            // The three presence checks run in the order Romter, NxProgrammer, Fdb, and each one
            // overwrites the selection, so the last present device wins. For example, with Romter
            // and NxProgrammer attached and chip Nx1A, the default is NxProgrammer; with Fdb also
            // attached, it is Fdb.
            if (DeviceService.Romter != null)
            {
                IsRomter = true;
                IsRomterEnable = true;
                ConfigDownloadType = ConfigDownloadType.Romter;
            }

            if (DeviceService.NxProgrammer != null)
            {
                if (chip == NyChipFamily.Nx1A || chip == NyChipFamily.Nx1EF)
                {
                    IsNxProgrammer = true;
                    IsNxProgrammerEnable = true;
                    ConfigDownloadType = ConfigDownloadType.NxProgrammer;
                }
            }

            // Fdb and QFdb share one selection value, Fdb, and one enable flag.
            if (DeviceService.Fdb != null || DeviceService.QFdb != null)
            {
                if (DeviceService.Fdb != null)
                    IsFdb = true;
                if (DeviceService.QFdb != null)
                    IsQFdb = true;

                IsFdbEnable = true;
                ConfigDownloadType = ConfigDownloadType.Fdb;
            }

            // The requested type overrides the default only when that device is present. With
            // Romter and Fdb attached, a request for Romter selects Romter; with only Fdb
            // attached, the same request leaves Fdb selected. With no device attached and no
            // match, the selection keeps its field's default enum value.
            switch (configType)
            {
                case ConfigDownloadType.Romter:
                    if (IsRomter)
                    {
                        ConfigDownloadType = ConfigDownloadType.Romter;
                    }
                    break;
                case ConfigDownloadType.Fdb:
                    if (IsFdb || IsQFdb)
                    {
                        ConfigDownloadType = ConfigDownloadType.Fdb;
                    }
                    break;
                case ConfigDownloadType.NxProgrammer:
                    if (IsNxProgrammer)
                    {
                        // Repeats the chip condition that already guarded setting IsNxProgrammer
                        // above.
                        if (chip == NyChipFamily.Nx1A || chip == NyChipFamily.Nx1EF)
                        {
                            ConfigDownloadType = ConfigDownloadType.NxProgrammer;
                        }
                    }
                    break;
            }


            // Subscribed only after the initial state is set. The service keeps references to this
            // instance until Cleanup removes these handlers.
            DeviceService.RomterConnected += _deviceService_RomterConnected;
            DeviceService.QFdbConnected += _deviceService_QFdbConnected;
            DeviceService.FdbConnected += _deviceService_FdbConnected;
            DeviceService.NxProgrammerConnected += _deviceService_NxProgrammerConnected;
        }

        private void SetDeviceVisibility()
        {
            IsRomterVisibility = true;
        }

        #region device Connection Event
        /// <summary>
        /// All four handlers follow one pattern. They store the presence flag, and on disconnect
        /// they clear the enable flag and move the selection to a fallback, but only if this device
        /// was the selected one. On connect they take the selection only when it is Unknow, so they
        /// never replace an existing choice. Here the fallback order is Fdb/QFdb, then Romter, then
        /// Unknow.
        /// </summary>
        private void _deviceService_NxProgrammerConnected(object sender, bool isConnected)
        {
            IsNxProgrammer = isConnected;

            if (!IsNxProgrammer)
            {
                IsNxProgrammerEnable = false;
                if (ConfigDownloadType == ConfigDownloadType.NxProgrammer)
                    ConfigDownloadType = IsFdb || IsQFdb
                        ? ConfigDownloadType.Fdb
                        : IsRomter
                            ? ConfigDownloadType.Romter
                            : ConfigDownloadType.Unknow;
            }
            else
            {
                if (ConfigDownloadType == ConfigDownloadType.Unknow)
                    ConfigDownloadType = ConfigDownloadType.NxProgrammer;

                IsNxProgrammerEnable = true;
            }
        }

        /// <summary>
        /// The enable flag goes off only when both Fdb and QFdb are gone. For example, unplugging
        /// Fdb while QFdb stays attached keeps Fdb selected and enabled. The fallback order is
        /// Romter, then NxProgrammer, then Unknow.
        /// </summary>
        private void _deviceService_FdbConnected(object sender, bool isConnected)
        {
            IsFdb = isConnected;

            if (!IsQFdb && !IsFdb)
            {
                IsFdbEnable = false;
                if (ConfigDownloadType == ConfigDownloadType.Fdb)
                    ConfigDownloadType = IsRomter
                        ? ConfigDownloadType.Romter
                        : IsNxProgrammer
                            ? ConfigDownloadType.NxProgrammer
                            : ConfigDownloadType.Unknow;
            }
            else
            {
                if (ConfigDownloadType == ConfigDownloadType.Unknow)
                    ConfigDownloadType = ConfigDownloadType.Fdb;

                IsFdbEnable = true;
            }
        }

        /// <summary>
        /// Same as the Fdb handler except for which presence flag it stores.
        /// </summary>
        private void _deviceService_QFdbConnected(object sender, bool isConnected)
        {
            IsQFdb = isConnected;
            if (!IsQFdb && !IsFdb)
            {
                IsFdbEnable = false;
                if (ConfigDownloadType == ConfigDownloadType.Fdb)
                    ConfigDownloadType = IsRomter
                        ? ConfigDownloadType.Romter
                        : IsNxProgrammer
                            ? ConfigDownloadType.NxProgrammer
                            : ConfigDownloadType.Unknow;
            }
            else
            {
                if (ConfigDownloadType == ConfigDownloadType.Unknow)
                    ConfigDownloadType = ConfigDownloadType.Fdb;

                IsFdbEnable = true;
            }
        }

        /// <summary>
        /// Fallback order is Fdb/QFdb, then NxProgrammer, then Unknow.
        /// </summary>
        private void _deviceService_RomterConnected(object sender, bool isConnected)
        {
            IsRomter = isConnected;

            if (!IsRomter)
            {
                IsRomterEnable = false;
                if (ConfigDownloadType == ConfigDownloadType.Romter)
                    ConfigDownloadType = IsFdb || IsQFdb
                        ? ConfigDownloadType.Fdb
                        : IsNxProgrammer
                            ? ConfigDownloadType.NxProgrammer
                            : ConfigDownloadType.Unknow;
            }
            else
            {
                if (ConfigDownloadType == ConfigDownloadType.Unknow)
                    ConfigDownloadType = ConfigDownloadType.Romter;

                IsRomterEnable = true;
            }
        }

        #endregion device Connection Event

        public string ChipString
        {
            get { return _chipString; }
            set
            {
                _chipString = value;
                RaisePropertyChanged("ChipString");
            }
        }

        /// <summary>
        /// The chosen device the dialog's caller reads; every assignment raises a change
        /// notification, even when the value is unchanged.
        /// </summary>
        public ConfigDownloadType ConfigDownloadType
        {
            get { return _configDownloadType; }
            set
            {
                _configDownloadType = value;
                RaisePropertyChanged("ConfigDownloadType");
            }
        }


        /// <summary>
        /// These presence flags raise no PropertyChanged; connection changes reach the view through
        /// the enable flags and ConfigDownloadType.
        /// </summary>
        public bool IsRomter { get; set; }
        public bool IsQFdb { get; set; }
        public bool IsFdb { get; set; }
        public bool IsNxProgrammer { get; set; }


        public bool IsRomterEnable
        {
            get { return _isRomterEnble; }
            set
            {
                _isRomterEnble = value;
                RaisePropertyChanged("IsRomterEnable");
            }
        }

        public bool IsRomterVisibility
        {
            get { return _isRomterVisibility; }
            set
            {
                _isRomterVisibility = value;
                RaisePropertyChanged("IsRomterVisibility");
            }
        }

        public bool IsFdbEnable
        {
            get { return _isFdbEnble; }
            set
            {
                _isFdbEnble = value;
                RaisePropertyChanged("IsFdbEnable");
            }
        }

        public bool IsNxProgrammerEnable
        {
            get { return _isNxProgrammerEnable; }
            set
            {
                _isNxProgrammerEnable = value;
                RaisePropertyChanged("IsNxProgrammerEnable");
            }
        }

        public bool IsNxProgrammerVisibility
        {
            get { return _isNxProgrammerVisibility; }
            set
            {
                _isNxProgrammerVisibility = value;
                RaisePropertyChanged("IsNxProgrammerVisibility");
            }
        }

        public bool IsEnable
        {
            get
            {
                return _isEnable;
            }
            set
            {
                _isEnable = value;
                RaisePropertyChanged("IsEnable");
            }
        }

        /// <summary>
        /// Removes the four handlers that the constructor added, then clears the service reference.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            DeviceService.RomterConnected -= _deviceService_RomterConnected;
            DeviceService.QFdbConnected -= _deviceService_QFdbConnected;
            DeviceService.FdbConnected -= _deviceService_FdbConnected;
            DeviceService.NxProgrammerConnected -= _deviceService_NxProgrammerConnected;
            DeviceService = null;
        }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICommand OkButtonCommand => _okBtnCommand ?? (_okBtnCommand = new RelayCommand<Window>(OkClick));

        /// <summary>
        /// The window arrives as the command parameter, and a null parameter is ignored. Setting
        /// DialogResult to true closes a window shown with ShowDialog and makes ShowDialog return
        /// true.
        /// </summary>
        private void OkClick(Window e)
        {
            if (e == null) return;
            e.DialogResult = true;
        }
    }
}
