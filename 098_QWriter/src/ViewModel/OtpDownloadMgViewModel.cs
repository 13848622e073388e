/*
 * Builds the text of a confirmation dialog shown before a download or a write to a chip and its
 * external memory, and reports whether the user may proceed. The constructor stores the mode,
 * action and device, then fills the title, headline, per-target action lines and visibility flags
 * through either ShowDownloadText or ShowWriteText. In write mode, OtpWriteString and
 * SpiWriteString list the enabled steps joined by " + ", with AppendPlus counting down the steps
 * still to come. OkCommand then sets DialogResult; in download mode it repeats the validity and
 * device-support check, so a rejected action yields false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.QWriter.Core;
using Quaneno.QWriter.Core.Factory;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Util;

namespace Q_Writer.ViewModel
{
    public class OtpDownloadMgViewModel : ViewModelBase
    {
        /// <summary>
        /// Kept for ExecuteOkCommand, which runs after construction and must judge the same mode,
        /// action and device the text was built from.
        /// </summary>
        private readonly bool _isDownloadMode;
        private readonly DeviceAction _deviceAction;
        private readonly IDevice _device;

        private bool? _dialogResult;
        private string _title;
        private bool _showOtpAction;
        private bool _showSpiAction;

        private string _downloadText1;
        private string _otpActionText;
        private string _spiActionText;
        private string _deviceName;
        private string _showMessageText;
        private bool _disableRemindMessage;

        private RelayCommand _oKCommand;

        /// <summary>
        /// ShowMessageText is set in both modes. The mode flag then chooses exactly one fill path.
        /// </summary>
        public OtpDownloadMgViewModel(bool isDownloadMode, DeviceAction deviceAction, IDevice device)
        {
            _isDownloadMode = isDownloadMode;
            _deviceAction = deviceAction;
            _device = device;

            ShowMessageText = MessageTable.DontShowAgain;

            if (isDownloadMode)
            {
                ShowDownloadText(deviceAction, device);
                return;
            }

            ShowWriteText(deviceAction);
        }

        /// <summary>
        /// Starts by marking both action lines visible per their Enable flags and filling their
        /// text, then overrides these for error and single-target cases. The cases are checked in
        /// order and each one that ends the method returns: first an invalid or unsupported action,
        /// then both targets enabled, then chip only, then external memory only.
        /// </summary>
        private void ShowDownloadText(DeviceAction deviceAction, IDevice device)
        {
            Title = "Download";

            string deviceName = device.DeviceName;
            ChipDeviceAction chipDeviceAction = deviceAction.ChipAction;
            ExternalMemoryDeviceAction spinorDeviceAction = deviceAction.ExternalMemoryAction;

            ShowOtpAction = chipDeviceAction.Enable;
            ShowSpiAction = spinorDeviceAction.Enable;

            OtpActionText = string.Format("({0}) : ({1})", chipDeviceAction.Mode, chipDeviceAction.ActionDescription);
            SpiActionText = string.Format("({0}) : ({1})", spinorDeviceAction.Mode, spinorDeviceAction.ActionDescription);

            // An invalid action, or one the device type rejects, shows DownloadActionLabel2 with
            // the device name and hides both action lines.
            if (deviceAction.ActionInValid || DeviceFactory.GetDevice(_device).UnsupportedtDeviceAction(deviceAction))
            {
                DownloadText1 = string.Format(MessageTable.DownloadActionLabel2, deviceName);
                ShowOtpAction = false;
                ShowSpiAction = false;
                return;
            }

            // With both targets enabled, the headline joins the two modes as
            // "chipMode/memoryMode".
            if (deviceAction.ChipAction.Enable && deviceAction.ExternalMemoryAction.Enable)
            {
                DeviceName = deviceName;
                DownloadText1 = string.Format(MessageTable.DownloadActionLabel1, string.Format("{0}/{1}",
                    chipDeviceAction.Mode, spinorDeviceAction.Mode));
                return;
            }

            // Reached only when at most one target is enabled, because the both-enabled case has
            // already returned.
            if (deviceAction.ChipAction.Enable)
            {
                switch (chipDeviceAction.Mode)
                {
                    // A chip action with mode None is treated the same as an invalid action.
                    case ChipActionMode.None:
                        DownloadText1 = string.Format(MessageTable.DownloadActionLabel2, deviceName);
                        ShowOtpAction = false;
                        ShowSpiAction = false;
                        return;
                    // Both rolling-code modes share the rolling-code headline. The switch breaks
                    // instead of returning, so control reaches the external memory check. That
                    // check does nothing on this path, because the external memory is disabled
                    // here.
                    case ChipActionMode.RollingCode:
                    case ChipActionMode.SetRollingCode:
                        DownloadText1 = string.Format(MessageTable.DwonloadRollingCodeAction, chipDeviceAction.Mode);
                        DeviceName = deviceName;
                        OtpActionText = string.Format("({0}) : ({1})",
                            chipDeviceAction.Mode, chipDeviceAction.ActionDescription);
                        break;
                    default:
                        DownloadText1 = string.Format(MessageTable.DownloadActionLabel1, chipDeviceAction.Mode);
                        DeviceName = deviceName;
                        OtpActionText = string.Format("({0}) : ({1})",
                            chipDeviceAction.Mode, chipDeviceAction.ActionDescription);
                        break;
                }
            }

            // Reached with the external memory enabled only when the chip action is disabled. If
            // neither target is enabled, no case matches and DownloadText1 and DeviceName stay
            // null.
            if (deviceAction.ExternalMemoryAction.Enable)
            {
                if (spinorDeviceAction.Mode == ExternalMemoryActionMode.None ||
                    DeviceFactory.GetDevice(_device).UnsupportedtDeviceAction(deviceAction))
                {
                    DownloadText1 = string.Format(MessageTable.DownloadActionLabel2, deviceName);
                    ShowOtpAction = false;
                    ShowSpiAction = false;
                    return;
                }

                DownloadText1 = string.Format(MessageTable.DownloadActionLabel1, spinorDeviceAction.Mode);
                DeviceName = deviceName;
                // Here the text pairs the mode with the mode's own description instead of the
                // action's ActionDescription used for the initial SpiActionText.
                SpiActionText = string.Format("({0}) : ({1})",
                    spinorDeviceAction.Mode, spinorDeviceAction.Mode.GetDescription());
            }
        }

        /// <summary>
        /// Write mode builds the step lists from the action flags and picks DeviceName from the
        /// type descriptions. Unlike download mode, it checks only ActionInValid and not whether
        /// the device type supports the action.
        /// </summary>
        private void ShowWriteText(DeviceAction deviceAction)
        {
            Title = "Write";

            ChipDeviceAction chipDeviceAction = deviceAction.ChipAction;
            ExternalMemoryDeviceAction spinorDeviceAction = deviceAction.ExternalMemoryAction;
            ShowOtpAction = chipDeviceAction.Enable;
            ShowSpiAction = spinorDeviceAction.Enable;

            DownloadText1 = MessageTable.WriteToOtp;
            // Each helper returns an empty string for a disabled target, which gives "()" here.
            // The matching ShowOtpAction or ShowSpiAction flag is false in that case.
            OtpActionText = "(" + OtpWriteString(chipDeviceAction) + ")";
            SpiActionText = "(" + SpiWriteString(spinorDeviceAction) + ")";

            if (deviceAction.ActionInValid)
            {
                DownloadText1 = string.Format(MessageTable.DownloadActionLabel2, _device.DeviceName);
                ShowOtpAction = false;
                ShowSpiAction = false;
            }
            else if (ShowOtpAction && ShowSpiAction)
            {
                // With both targets shown, the name joins the chip type and memory type
                // descriptions with " + ".
                DeviceName = chipDeviceAction.ChipType.GetDescription() + " + " + spinorDeviceAction.Type.GetDescription();
            }
            else if (ShowOtpAction)
            {
                DeviceName = chipDeviceAction.ChipType.GetDescription();
            }
            else if (ShowSpiAction)
            {
                DeviceName = spinorDeviceAction.Type.GetDescription();
            }
        }

        /// <summary>
        /// Produces "ChipType : step + step ..." with the enabled steps in the fixed order Erase,
        /// Blank Check, Program, Verify, Protect. count holds the number of enabled steps so that
        /// no separator follows the last one. For example, with MtpErase, Program and Protect on,
        /// count starts at 3. Erase drops it to 2 and adds " + ", Program drops it to 1 and adds "
        /// + ", and Protect ends the text, giving "... : Erase + Program + Protect". With no steps
        /// enabled, the result is just the type description followed by " : ".
        /// </summary>
        private static string OtpWriteString(ChipDeviceAction otpAction)
        {
            if (!otpAction.Enable)
            {
                return string.Empty;
            }

            // The list order differs from the append order below, but only the number of true
            // entries is used.
            List<bool> actions = new List<bool>
            {
                otpAction.MtpErase,
                otpAction.BlankCheck,
                otpAction.Program,
                otpAction.Verify,
                otpAction.Protect
            };
            var count = actions.Count(action => action);

            var otpString = new StringBuilder();
            otpString.Append(otpAction.ChipType.GetDescription() + " : ");

            if (otpAction.MtpErase)
            {
                otpString.Append("Erase");
                otpString.Append(AppendPlus(ref count));
            }
            if (otpAction.BlankCheck)
            {
                otpString.Append("Blank Check");
                otpString.Append(AppendPlus(ref count));
            }
            if (otpAction.Program)
            {
                otpString.Append("Program");
                otpString.Append(AppendPlus(ref count));
            }
            if (otpAction.Verify)
            {
                otpString.Append("Verify");
                otpString.Append(AppendPlus(ref count));
            }
            // Protect is always last when enabled, so it takes no separator and never calls
            // AppendPlus.
            if (otpAction.Protect)
            {
                otpString.Append("Protect");
            }

            return otpString.ToString();
        }

        /// <summary>
        /// Uses the same counting scheme as OtpWriteString for the external memory, in the fixed
        /// order Erase, Blank Check, Program, Verify; Verify comes last and takes no separator.
        /// Only SpiFlash and EepromSpi are accepted, and any other type throws
        /// ArgumentOutOfRangeException. That check comes after the Enable test, so a disabled
        /// action of any type still returns an empty string.
        /// </summary>
        private static string SpiWriteString(ExternalMemoryDeviceAction spiAction)
        {
            if (!spiAction.Enable)
            {
                return string.Empty;
            }

            List<bool> actions = new List<bool>
            {
                spiAction.BlankCheck,
                spiAction.Erase,
                spiAction.Program,
                spiAction.Verify
            };
            var count = actions.Count(action => action);

            var spiString = new StringBuilder();
            switch (spiAction.Type)
            {
                case ExternalMemoryType.SpiFlash:
                    spiString.Append(ExternalMemoryType.SpiFlash.GetDescription() + " : ");
                    break;
                case ExternalMemoryType.EepromSpi:
                    spiString.Append(ExternalMemoryType.EepromSpi.GetDescription() + " : ");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            if (spiAction.Erase)
            {
                spiString.Append("Erase");
                spiString.Append(AppendPlus(ref count));
            }
            if (spiAction.BlankCheck)
            {
                spiString.Append("Blank Check");
                spiString.Append(AppendPlus(ref count));
            }
            if (spiAction.Program)
            {
                spiString.Append("Program");
                spiString.Append(AppendPlus(ref count));
            }
            if (spiAction.Verify)
            {
                spiString.Append("Verify");
            }

            return spiString.ToString();
        }

        /// <summary>
        /// Decrements the caller's counter and returns " + " while later steps remain, or an empty
        /// string when this step was the last. For example, with count 2 the first call leaves 1
        /// and returns " + ", and the second leaves 0 and returns an empty string.
        /// </summary>
        private static string AppendPlus(ref int count)
        {
            count--;
            if (count == 0)
            {
                return string.Empty;
            }
            return " + ";
        }

        /// <summary>
        /// Has no equality guard, so every assignment raises PropertyChanged, even when the same
        /// value is assigned again.
        /// </summary>
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                _dialogResult = value;
                RaisePropertyChanged("DialogResult");
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title == value) return;
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        public bool ShowOtpAction
        {
            get { return _showOtpAction; }
            set
            {
                if (_showOtpAction == value) return;
                _showOtpAction = value;
                RaisePropertyChanged("ShowOtpAction");
            }
        }

        public bool ShowSpiAction
        {
            get { return _showSpiAction; }
            set
            {
                if (_showSpiAction == value) return;
                _showSpiAction = value;
                RaisePropertyChanged("ShowSpiAction");
            }
        }

        public string DownloadText1
        {
            get { return _downloadText1; }
            set
            {
                if (_downloadText1 == value) return;
                _downloadText1 = value;
                RaisePropertyChanged("DownloadText1");
            }
        }

        public string OtpActionText
        {
            get { return _otpActionText; }
            set
            {
                if (_otpActionText == value) return;
                _otpActionText = value;
                RaisePropertyChanged("OtpActionText");
            }
        }

        public string SpiActionText
        {
            get { return _spiActionText; }
            set
            {
                if (_spiActionText == value) return;
                _spiActionText = value;
                RaisePropertyChanged("SpiActionText");
            }
        }

        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                if (_deviceName == value) return;
                _deviceName = value;
                RaisePropertyChanged("DeviceName");
            }
        }

        public string ShowMessageText
        {
            get { return _showMessageText; }
            set
            {
                if (_showMessageText == value) return;
                _showMessageText = value;
                RaisePropertyChanged("ShowMessageText");
            }
        }

        public bool DisableRemindMessage
        {
            get { return _disableRemindMessage; }
            set
            {
                if (_disableRemindMessage == value) return;
                _disableRemindMessage = value;
                RaisePropertyChanged("DisableRemindMessage");
            }
        }

        #region commands

        /// <summary>
        /// Created on first access and then cached, so every later read returns the same command
        /// instance.
        /// </summary>
        public RelayCommand OkCommand
        {
            get { return _oKCommand ?? (_oKCommand = new RelayCommand(ExecuteOkCommand)); }
        }

        /// <summary>
        /// In download mode, OK gives true only if the action is valid and the device type supports
        /// it, and false otherwise. In write mode, OK always gives true.
        /// </summary>
        private void ExecuteOkCommand()
        {
            if (_isDownloadMode)
            {
                DialogResult = !_deviceAction.ActionInValid && !DeviceFactory.GetDevice(_device).UnsupportedtDeviceAction(_deviceAction);
            }
            else
            {
                DialogResult = true;
            }
        }
        #endregion
    }
}
