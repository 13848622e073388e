/*
 * Keeps a tabbed device view in step with the devices that WriterService reports. Add and remove
 * events from the service update HasDevice, move DeviceSelectIndex to a connected device, and turn
 * a per-type Enable flag on or off. The display names come from Helper.DeviceName when the fields
 * are initialised. In the other direction, the tab selection command maps DeviceSelectIndex to a
 * DeviceEnum member by numeric value. It then finds a connected device whose Type matches that
 * member's DeviceEnumAttribute and asks the service to make it active. DeviceSelectIndex is the
 * shared state that both directions read and write.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.QWriter.Core;
using Quaneno.USBClassLibrary;
using Quaneno.Util;
using Q_Writer.Model;

namespace Q_Writer.ViewModel
{
    public class DeviceTabItemViewModel : ViewModelBase
    {
        /// <summary>
        /// The same service supplies the device events, the connected device list and HasDevice,
        /// and it also receives the active device change.
        /// </summary>
        private readonly WriterService _writerService;

        public DeviceTabItemViewModel(WriterService writerService)
        {
            _writerService = writerService;

            // Only events raised after construction reach this object. Devices connected before
            // that point are not reflected in HasDevice or the Enable flags by this class.
            writerService.DevicAddedEvent += WriterServiceOnDevicAddedEvent;
            writerService.DevicRemovedEvent += WriterServiceOnDevicRemovedEvent;
        }

        /// <summary>
        /// Holds a tab index that is treated as the numeric value of a DeviceEnum member, so the
        /// tab order must match those values. Example: index 4 selects the member whose value is 4.
        /// </summary>
        private int _deviceSelectIndex;

        public int DeviceSelectIndex
        {
            // Reassigning the current index raises no notification. Re-adding a device of the type
            // that is already selected therefore signals no selection change.
            get => _deviceSelectIndex;
            set
            {
                if (_deviceSelectIndex == value)
                {
                    return;
                }

                _deviceSelectIndex = value;
                RaisePropertyChanged(nameof(DeviceSelectIndex));
            }
        }

        /// <summary>
        /// Mirrors WriterService.HasDevice and is refreshed only inside the add and remove
        /// handlers.
        /// </summary>
        private bool _hasDevice;

        public bool HasDevice
        {
            get => _hasDevice;
            set
            {
                if (_hasDevice == value)
                {
                    return;
                }

                _hasDevice = value;
                RaisePropertyChanged(nameof(HasDevice));
            }
        }

        /// <summary>
        /// Each Enable flag below belongs to one DeviceEnum member. All start false, and within
        /// this class they are switched only by TurnOnDeviceTab.
        /// </summary>
        private bool _enablefdbWriter;

        public bool EnablefdbWriter
        {
            get => _enablefdbWriter;
            set
            {
                // This equality check lets TurnOnDeviceTab assign the same state again without an
                // extra notification. For example, this happens when a second device of a type
                // that is already enabled is added.
                if (_enablefdbWriter == value)
                {
                    return;
                }

                _enablefdbWriter = value;
                RaisePropertyChanged(nameof(EnablefdbWriter));
            }
        }

        private bool _enableQfdbWriter;

        public bool EnableQfdbWriter
        {
            get => _enableQfdbWriter;
            set
            {
                if (_enableQfdbWriter == value)
                {
                    return;
                }

                _enableQfdbWriter = value;
                RaisePropertyChanged(nameof(EnableQfdbWriter));
            }
        }

        private bool _enableRomter;

        public bool EnableRomter
        {
            get => _enableRomter;
            set
            {
                if (_enableRomter == value)
                {
                    return;
                }

                _enableRomter = value;
                RaisePropertyChanged(nameof(EnableRomter));
            }
        }

        private bool _enableOtpWriterB;

        public bool EnableOtpWriterB
        {
            get => _enableOtpWriterB;
            set
            {
                if (_enableOtpWriterB == value)
                {
                    return;
                }

                _enableOtpWriterB = value;
                RaisePropertyChanged(nameof(EnableOtpWriterB));
            }
        }

        private bool _enableOtpWriterC;

        public bool EnableOtpWriterC
        {
            get => _enableOtpWriterC;
            set
            {
                if (_enableOtpWriterC == value)
                {
                    return;
                }

                _enableOtpWriterC = value;
                RaisePropertyChanged(nameof(EnableOtpWriterC));
            }
        }

        private bool _enableNy8OtpWriterA;

        public bool EnableNy8OtpWriterA
        {
            get => _enableNy8OtpWriterA;
            set
            {
                if (_enableNy8OtpWriterA == value)
                {
                    return;
                }

                _enableNy8OtpWriterA = value;
                RaisePropertyChanged(nameof(EnableNy8OtpWriterA));
            }
        }

        private bool _enableNy8OtpWriterB;

        public bool EnableNy8OtpWriterB
        {
            get => _enableNy8OtpWriterB;
            set
            {
                if (_enableNy8OtpWriterB == value)
                {
                    return;
                }

                _enableNy8OtpWriterB = value;
                RaisePropertyChanged(nameof(EnableNy8OtpWriterB));
            }
        }

        private bool _enableMultiOtpWriter;

        public bool EnableMultiOtpWriter
        {
            get => _enableMultiOtpWriter;
            set
            {
                if (_enableMultiOtpWriter == value)
                {
                    return;
                }

                _enableMultiOtpWriter = value;
                RaisePropertyChanged(nameof(EnableMultiOtpWriter));
            }
        }

        private bool _enableRomterNy3L;

        public bool EnableRomterNy3L
        {
            get => _enableRomterNy3L;
            set
            {
                if (_enableRomterNy3L == value)
                {
                    return;
                }

                _enableRomterNy3L = value;
                RaisePropertyChanged(nameof(EnableRomterNy3L));
            }
        }

        private bool _enableNxProgrammer;

        public bool EnableNxProgrammer
        {
            get => _enableNxProgrammer;
            set
            {
                if (_enableNxProgrammer == value)
                {
                    return;
                }

                _enableNxProgrammer = value;
                RaisePropertyChanged(nameof(EnableNxProgrammer));
            }
        }

        private bool _enableLapisOtpWriter;

        public bool EnableLapisOtpWriter
        {
            get => _enableLapisOtpWriter;
            set
            {
                if (_enableLapisOtpWriter == value)
                {
                    return;
                }

                _enableLapisOtpWriter = value;
                RaisePropertyChanged(nameof(EnableLapisOtpWriter));
            }
        }

        private bool _enableSmartWriterA;

        public bool EnableSmartWriterA
        {
            get => _enableSmartWriterA;
            set
            {
                if (_enableSmartWriterA == value)
                {
                    return;
                }

                _enableSmartWriterA = value;
                RaisePropertyChanged(nameof(EnableSmartWriterA));
            }
        }

        private bool _enableRomterC;

        public bool EnableRomterC
        {
            get => _enableRomterC;
            set
            {
                if (_enableRomterC == value)
                {
                    return;
                }

                _enableRomterC = value;
                RaisePropertyChanged(nameof(EnableRomterC));
            }
        }

        private bool _enableQLink;

        public bool EnableQLink
        {
            get => _enableQLink;
            set
            {
                if (_enableQLink == value)
                {
                    return;
                }

                _enableQLink = value;
                RaisePropertyChanged(nameof(EnableQLink));
            }
        }

        private bool _enableQLinkB;

        public bool EnableQLinkB
        {
            get => _enableQLinkB;
            set
            {
                if (_enableQLinkB == value)
                {
                    return;
                }

                _enableQLinkB = value;
                RaisePropertyChanged(nameof(EnableQLinkB));
            }
        }

        private bool _enableNYLink;

        public bool EnableNYLink
        {
            get => _enableNYLink;
            set
            {
                if (_enableNYLink == value)
                {
                    return;
                }

                _enableNYLink = value;
                RaisePropertyChanged(nameof(EnableNYLink));
            }
        }

        private bool _enableMcuWriter;

        public bool EnableMcuWriter
        {
            get => _enableMcuWriter;
            set
            {
                if (_enableMcuWriter == value)
                {
                    return;
                }

                _enableMcuWriter = value;
                RaisePropertyChanged(nameof(EnableMcuWriter));
            }
        }

        /// <summary>
        /// Field initialisers run before the constructor body, so every name is filled in before
        /// any device event can arrive. No name setter is called anywhere in this class.
        /// </summary>
        private string _fdbWriterName = Helper.DeviceName(DeviceType.FdbWriter);

        public string FdbWriterName
        {
            get => _fdbWriterName;
            set
            {
                if (_fdbWriterName == value)
                {
                    return;
                }

                _fdbWriterName = value;
                RaisePropertyChanged(nameof(FdbWriterName));
            }
        }

        private string _qfdbWriterName = Helper.DeviceName(DeviceType.QfdbWriter);

        public string QfdbWriterName
        {
            get => _qfdbWriterName;
            set
            {
                if (_qfdbWriterName == value)
                {
                    return;
                }

                _qfdbWriterName = value;
                RaisePropertyChanged(nameof(QfdbWriterName));
            }
        }

        private string _romterName = Helper.DeviceName(DeviceType.Romter);

        public string RomterName
        {
            get => _romterName;
            set
            {
                if (_romterName == value)
                {
                    return;
                }

                _romterName = value;
                RaisePropertyChanged(nameof(RomterName));
            }
        }

        private string _otpWriterBName = Helper.DeviceName(DeviceType.OtpWriter);

        public string OtpWriterBName
        {
            get => _otpWriterBName;
            set
            {
                if (_otpWriterBName == value)
                {
                    return;
                }

                _otpWriterBName = value;
                RaisePropertyChanged(nameof(OtpWriterBName));
            }
        }

        private string _otpWriterCName = Helper.DeviceName(DeviceType.OtpWriterC);

        public string OtpWriterCName
        {
            get => _otpWriterCName;
            set
            {
                if (_otpWriterCName == value)
                {
                    return;
                }

                _otpWriterCName = value;
                RaisePropertyChanged(nameof(OtpWriterCName));
            }
        }

        private string _ny8OtpWriterAName = Helper.DeviceName(DeviceType.Ny8OtpWriter);

        public string Ny8OtpWriterAName
        {
            get => _ny8OtpWriterAName;
            set
            {
                if (_ny8OtpWriterAName == value)
                {
                    return;
                }

                _ny8OtpWriterAName = value;
                RaisePropertyChanged(nameof(Ny8OtpWriterAName));
            }
        }

        private string _ny8OtpWriterBName = Helper.DeviceName(DeviceType.Ny8OtpWriterB);

        public string Ny8OtpWriterBName
        {
            get => _ny8OtpWriterBName;
            set
            {
                if (_ny8OtpWriterBName == value)
                {
                    return;
                }

                _ny8OtpWriterBName = value;
                RaisePropertyChanged(nameof(Ny8OtpWriterBName));
            }
        }

        private string _multiOtpWriterName = Helper.DeviceName(DeviceType.MultiOtpWriter);

        public string MultiOtpWriterName
        {
            get => _multiOtpWriterName;
            set
            {
                if (_multiOtpWriterName == value)
                {
                    return;
                }

                _multiOtpWriterName = value;
                RaisePropertyChanged(nameof(MultiOtpWriterName));
            }
        }

        private string _romterNy3LName = Helper.DeviceName(DeviceType.RomterNy3L);

        public string RomterNy3LName
        {
            get => _romterNy3LName;
            set
            {
                if (_romterNy3LName == value)
                {
                    return;
                }

                _romterNy3LName = value;
                RaisePropertyChanged(nameof(RomterNy3LName));
            }
        }

        private string _nxProgrammerName = Helper.DeviceName(DeviceType.NxProgrammer);

        public string NxProgrammerName
        {
            get => _nxProgrammerName;
            set
            {
                if (_nxProgrammerName == value)
                {
                    return;
                }

                _nxProgrammerName = value;
                RaisePropertyChanged(nameof(NxProgrammerName));
            }
        }

        private string _lapisOtpWriterName = Helper.DeviceName(DeviceType.LapisOtpWriter);

        public string LapisOtpWriterName
        {
            get => _lapisOtpWriterName;
            set
            {
                if (_lapisOtpWriterName == value)
                {
                    return;
                }

                _lapisOtpWriterName = value;
                RaisePropertyChanged(nameof(LapisOtpWriterName));
            }
        }

        private string _smartWriterAName = Helper.DeviceName(DeviceType.SmartWriterA);

        public string SmartWriterAName
        {
            get => _smartWriterAName;
            set
            {
                if (_smartWriterAName == value)
                {
                    return;
                }

                _smartWriterAName = value;
                RaisePropertyChanged(nameof(SmartWriterAName));
            }
        }

        private string _romterCName = Helper.DeviceName(DeviceType.RomterC);

        public string RomterCName
        {
            get => _romterCName;
            set
            {
                if (_romterCName == value)
                {
                    return;
                }

                _romterCName = value;
                RaisePropertyChanged(nameof(RomterCName));
            }
        }

        private string _qLinkName = Helper.DeviceName(DeviceType.QLink);

        public string QLinkName
        {
            get => _qLinkName;
            set
            {
                if (_qLinkName == value)
                {
                    return;
                }

                _qLinkName = value;
                RaisePropertyChanged(nameof(QLinkName));
            }
        }

        private string _qLinkVerBName = Helper.DeviceName(DeviceType.QLinkB);

        public string QLinkVerBName
        {
            get => _qLinkVerBName;
            set
            {
                if (_qLinkVerBName == value)
                {
                    return;
                }

                _qLinkVerBName = value;
                RaisePropertyChanged(nameof(QLinkVerBName));
            }
        }

        private string _nyLinkName = Helper.DeviceName(DeviceType.NYLink);

        public string NYLinkName
        {
            get => _nyLinkName;
            set
            {
                if (_nyLinkName == value)
                {
                    return;
                }

                _nyLinkName = value;
                RaisePropertyChanged(nameof(NYLinkName));
            }
        }

        private string _mcuWriterName = Helper.DeviceName(DeviceType.McuWriter);

        public string McuWriterName
        {
            get => _mcuWriterName;
            set
            {
                if (_mcuWriterName == value)
                {
                    return;
                }

                _mcuWriterName = value;
                RaisePropertyChanged(nameof(McuWriterName));
            }
        }

        private RelayCommand<SelectionChangedEventArgs> _deviceTabSelectionCommand;

        /// <summary>
        /// The command is created once on first read and then reused, so every binding gets the
        /// same instance.
        /// </summary>
        public RelayCommand<SelectionChangedEventArgs> DeviceTabSelection =>
            _deviceTabSelectionCommand ?? (_deviceTabSelectionCommand =
                new RelayCommand<SelectionChangedEventArgs>(ExecuteDeviceTabSelection));

        /// <summary>
        /// The event arguments are not read. The choice rests on DeviceSelectIndex alone, so that
        /// property must already hold the new tab's index when the command runs.
        /// </summary>
        private void ExecuteDeviceTabSelection(SelectionChangedEventArgs e)
        {
            DeviceEnum deviceEnumSelect = DeviceEnum.Unknown;

            // If no enum value equals the index, the selection stays Unknown.
            foreach (DeviceEnum deviceEnum in Enum.GetValues(typeof(DeviceEnum)))
            {
                // The loop does not stop at a match. If two members share a numeric value, the
                // later one in Enum.GetValues order wins.
                if ((int)deviceEnum == DeviceSelectIndex)
                {
                    deviceEnumSelect = deviceEnum;
                }
            }

            // The attribute's DeviceType links the enum member to the IDevice.Type values that
            // connected devices report.
            DeviceEnumAttribute deviceInfo = deviceEnumSelect.GetAttributeOfType<DeviceEnumAttribute>();

            IDevice targetDevice = null;
            // Like the enum loop, this keeps the last match. With two connected devices of one
            // type, the one listed later becomes active.
            foreach (IDevice o in _writerService.ConnectedDevices)
            {
                // DeviceType values are compared here, not DeviceEnum members, so any connected
                // device whose Type equals the attribute's type qualifies.
                if (o.Type == deviceInfo.DeviceType)
                {
                    targetDevice = o;
                }
            }

            // If no connected device has the selected type, the active device is left as it is.
            if (targetDevice != null)
            {
                // Only the service's active device changes here. Tab selection does not touch any
                // Enable flag or HasDevice.
                _writerService.ActiveDeviceChange(targetDevice);
            }
        }


        /// <summary>
        /// Runs for each device the service reports as added, including a second device of a type
        /// whose tab is already enabled.
        /// </summary>
        private void WriterServiceOnDevicAddedEvent(IDevice device)
        {
            // HasDevice is refreshed before the selection moves, so a view that reacts to either
            // change already sees a device present.
            HasDevice = _writerService.HasDevice;
            // The new device's tab becomes the selection, replacing whatever tab was selected
            // before.
            DeviceSelectIndex = (int)DeviceHelp.GetDeviceEnum(device);
            // Example: adding a device whose enum member is ROMTER sets DeviceSelectIndex to
            // (int)DeviceEnum.ROMTER and EnableRomter to true.
            TurnOnDeviceTab(device, true);
        }

        /// <summary>
        /// Runs for each device the service reports as removed. The device argument is used only
        /// for its enum member and for reference identity.
        /// </summary>
        private void WriterServiceOnDevicRemovedEvent(IDevice device)
        {
            HasDevice = _writerService.HasDevice;
            // When the last device goes, DeviceSelectIndex keeps its old value and only HasDevice
            // becomes false.
            if (HasDevice)
            {
                // The fallback is the first device in the service's list, not the one that was
                // selected before.
                DeviceSelectIndex = (int)DeviceHelp.GetDeviceEnum(_writerService.ConnectedDevices.First());
            }

            // The tab is turned off after the selection has moved away from it, unless another
            // device of the same type is still connected.
            DeviceEnum removedEnum = DeviceHelp.GetDeviceEnum(device);
            // ReferenceEquals excludes the removed instance, so the check still holds if the
            // service lists that instance while the event runs. Example: with two ROMTER units
            // connected, removing one leaves EnableRomter true, and removing the second turns it
            // off.
            if (!_writerService.ConnectedDevices.Any(o => !ReferenceEquals(o, device) && DeviceHelp.GetDeviceEnum(o) == removedEnum))
            {
                // device is the removed instance, so the flag that is cleared belongs to its own
                // enum member.
                TurnOnDeviceTab(device, false);
            }
        }

        /// <summary>
        /// Turns on or off the single flag that belongs to the device's enum value. Every
        /// DeviceEnum member other than Unknown needs a case here; any member without one throws.
        /// </summary>
        private void TurnOnDeviceTab(IDevice device, bool turnOn)
        {
            // Uses the same DeviceHelp mapping as the add and remove handlers, so the flag
            // switched here matches the index they select.
            DeviceEnum deviceEnum = DeviceHelp.GetDeviceEnum(device);

            // The switch only writes flags. It does not change DeviceSelectIndex or HasDevice,
            // which the callers set beforehand.
            switch (deviceEnum)
            {
                // Devices without a known enum member change no flag and do not throw.
                case DeviceEnum.Unknown:
                    return;
                // Each case writes only its own flag and leaves the other flags as they are, so
                // several tabs can be enabled at once.
                case DeviceEnum.FDB_WRITER:
                    EnablefdbWriter = turnOn;
                    break;
                case DeviceEnum.QFDB_WRITER:
                    EnableQfdbWriter = turnOn;
                    break;
                case DeviceEnum.ROMTER:
                    EnableRomter = turnOn;
                    break;
                case DeviceEnum.OTP_WRITER_VERB:
                    EnableOtpWriterB = turnOn;
                    break;
                case DeviceEnum.OTP_WRITER_VERC:
                    EnableOtpWriterC = turnOn;
                    break;
                case DeviceEnum.NY8_OTP_WRITER_VERA:
                    EnableNy8OtpWriterA = turnOn;
                    break;
                case DeviceEnum.NY8_OTP_WRITER_VERB:
                    EnableNy8OtpWriterB = turnOn;
                    break;
                case DeviceEnum.MULTI_OTP_WRITER:
                    EnableMultiOtpWriter = turnOn;
                    break;
                case DeviceEnum.ROMTER_NY3L:
                    EnableRomterNy3L = turnOn;
                    break;
                case DeviceEnum.NX_Programmer:
                    EnableNxProgrammer = turnOn;
                    break;
                case DeviceEnum.LAPIS_OTP_WRITER:
                    EnableLapisOtpWriter = turnOn;
                    break;
                case DeviceEnum.SMART_WRITER_VERA:
                    EnableSmartWriterA = turnOn;
                    break;
                case DeviceEnum.ROMTER_VERC:
                    EnableRomterC = turnOn;
                    break;
                case DeviceEnum.QLINK_DEVICE:
                    EnableQLink = turnOn;
                    break;
                case DeviceEnum.QLINK_DEVICE_VERB:
                    EnableQLinkB = turnOn;
                    break;
                case DeviceEnum.MCU_WRITER:
                    EnableMcuWriter = turnOn;
                    break;
                case DeviceEnum.NYLINK_DEVICE:
                    EnableNYLink = turnOn;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
