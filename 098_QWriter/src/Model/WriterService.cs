/*
 * Tracks writer devices as they are plugged in and out and turns user commands such as download,
 * write, erase, blank check, program, verify, protect, FDB write and multi-device download into
 * action objects. Device-service add and remove notifications update ConnectedDevices, HasDevice
 * and ActiveDevice, and then raise events so view models can follow. Most commands run a chain of
 * capability checks, bin-file checks and user dialogs, and may switch firmware and refresh the
 * device info. They then build an action, attach the shared start, end and log handlers, and
 * execute it. State shared across calls includes BinFileDownloaded, SelectedBody,
 * CurretBinSelectedBody, _fdbActionDevice and the per-type lock objects. DeviceIsLocked acquires
 * those locks and DeviceLockRelease gives them back when an action ends or a device is removed.
 */
using GalaSoft.MvvmLight.Messaging;
using CommonServiceLocator;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Utils;
using Quaneno.Configure.Core;
using Quaneno.Core;
using Quaneno.Gui;
using Quaneno.QWriter.Actions;
using Quaneno.QWriter.Core;
using Quaneno.QWriter.Core.Factory;
using Quaneno.Tools;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Util;
using Quaneno.Web.Plugin;
using Quaneno.Windows;
using QWriter;
using Q_Writer.View;
using Quaneno.Web.Plugin.View;
using Q_Writer.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using MessageBoxService = Q_Writer.MessageBoxService;

namespace Q_Writer.Model
{
    public class WriterService
    {
        #region Fields

        /// <summary>
        /// Holds at most one entry per device instance. Removal works by instance, see
        /// DeviceRemovedFunction.
        /// </summary>
        internal List<IDevice> ConnectedDevices { get; } = new List<IDevice>();
        public event Action<IDevice> DevicAddedEvent;
        public event Action<IDevice> DevicRemovedEvent;
        /// <summary>
        /// Raised after ActiveDevice is assigned, with this service as the sender. The device
        /// argument is null when the last connected device has just been removed.
        /// </summary>
        public event Action<object, IDevice> ActiveDeviceChangeEvent;
        public event Action<IDevice> FdbDeviceStartExecuteEvent;
        public event Action<ActionResult> FdbDeviceEndExecuteEvent;
        /// <summary>
        /// Carries the NX programmer and a flag. CheckNxProgrammerChip and the NxProgrammer add
        /// handler pass true, false or RegistryService.IsFdbScreen, depending on whether the FDB
        /// screen should be shown.
        /// </summary>
        public event Action<IDevice, bool> SetNxProgrammerScreenEvent;
        /// <summary>
        /// Raised by SetOtpActionCommnad. ActiveDeviceChange passes the factory's
        /// SupportOtpActionCommand for the new device, and the NxProgrammer add handler passes
        /// true.
        /// </summary>
        public event Action<bool> OtpActionCommandEvent;
        public event Action<IDevice> OtpDeviceStartExecuteEvent;
        public event Action<ActionResult> OtpDeviceEndExecuteEvent;
        /// <summary>
        /// Arguments are text, errorColor and keepText. The event is raised only through
        /// OtpActionStatus, which invokes it synchronously on the application dispatcher.
        /// </summary>
        public event Action<string, bool, bool> OtpActionStatusEvent;
        /// <summary>
        /// Hands the config's DeviceAction to subscribers before Download, Write and
        /// MultiDeviceDownload go on. MultiDeviceDownload reads ActionInValid straight after this
        /// call, so changes made by subscribers affect that check.
        /// </summary>
        public event Action<DeviceAction> GetDeviceAction;
        /// <summary>
        /// Starts as the NA body. SelectedOtp overwrites it whenever it picks a body without
        /// reading one from the device. It hands the stored body back when
        /// CheckSelectedBodyOnceTime reports that a choice was already made.
        /// </summary>
        public Otp CurretBinSelectedBody { get; internal set; } = OtpManager.GetBody(OtpId.NA);
        #endregion

        #region Constructor

        /// <summary>
        /// The device events are wired before the bug check list is built. BugCheckList is only
        /// read later by FdbWriteProcess, OtpDownload and OtpWrite.
        /// </summary>
        public WriterService()
        {
            InitialDevicePlugEvent();
            CreateBugCheckList();
        }
        private void CreateBugCheckList()
        {
            // The bug-list data lives under the local application data folder in a
            // Quaneno\Q-Writer sub-path. The current language comes from the registry, and the
            // remaining arguments are fixed strings passed as they stand.
            var rootInfo = new BugListConfig(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Quaneno", "Q-Writer"), "Q-Writer_BugList", "Q-Writer", "6.32", "250911", RegistryService.Language);
            BugCheckList = new BugCheckList(true, rootInfo);
        }
        /// <summary>
        /// Routes each device family to a handler. FDB, Romter and link devices go straight to the
        /// generic add and remove functions. OTP-writer families go through the OTP handlers, which
        /// add phase-out, lock and firmware checks. Mass-storage and older SmartWriterA devices are
        /// never put in the list and are only disposed on removal. OTPWriter and MultiOTPWriter
        /// only get a not-supported message when added.
        /// </summary>
        private void InitialDevicePlugEvent()
        {
            DeviceService.FDBWriterAdded += DeviceAddedFunction;
            DeviceService.FDBWriterRemoved += DeviceRemovedFunction;
            DeviceService.QFDBWriterAdded += DeviceAddedFunction;
            DeviceService.QFDBWriterRemoved += DeviceRemovedFunction;
            DeviceService.NYRomterAdded += DeviceAddedFunction;
            DeviceService.NYRomterRemoved += DeviceRemovedFunction;
            DeviceService.NY3LRomterAdded += DeviceAddedFunction;
            DeviceService.NY3LRomterRemoved += DeviceRemovedFunction;
            DeviceService.NYRomterCAdded += DeviceAddedFunction;
            DeviceService.NYRomterCRemoved += DeviceRemovedFunction;
            DeviceService.NY8OTPWriterBAdded += DeviceServiceOnOtpWriterAdded;
            DeviceService.NY8OTPWriterBRemoved += DeviceServiceOnOtpWriterRemoved;
            // This method group binds to whichever DeviceServiceOnOtpWriterAdded overload matches
            // the event's delegate parameter type. The NxProgrammer overload is picked only when
            // the delegate's parameter is NxProgrammer, because that conversion is the better
            // match.
            DeviceService.NX1ICEAdded += DeviceServiceOnOtpWriterAdded;
            DeviceService.NX1ICERemoved += DeviceServiceOnOtpWriterRemoved;
            DeviceService.SmartWriterAAdded += DeviceServiceOnOtpWriterAdded;
            DeviceService.SmartWriterARemoved += DeviceServiceOnOtpWriterRemoved;
            DeviceService.MCUWriterAAdded += DeviceServiceOnOtpWriterAdded;
            DeviceService.MCUWriterARemoved += DeviceServiceOnOtpWriterRemoved;
            DeviceService.QLinkAdded += DeviceAddedFunction;
            DeviceService.QLinkRemoved += DeviceRemovedFunction;
            DeviceService.NYLinkAdded += DeviceAddedFunction;
            DeviceService.NYLinkRemoved += DeviceRemovedFunction;
            // The empty add handler leaves these devices out of ConnectedDevices. On removal the
            // null-conditional Dispose does nothing for a null device.
            DeviceService.SmartWriterMassStorageAdded += device => { };
            DeviceService.SmartWriterMassStorageRemoved += device => { device?.Dispose(); };
            DeviceService.MCUWriterMassStorageAdded += device => { };
            DeviceService.MCUWriterMassStorageRemoved += device => { device?.Dispose(); };
            DeviceService.NY8OTPWriterAdded += DeviceServiceOnOtpWriterAdded;
            DeviceService.NY8OTPWriterRemoved += DeviceServiceOnOtpWriterRemoved;
            DeviceService.OTPWriterCAdded += DeviceServiceOnOtpWriterAdded;
            DeviceService.OTPWriterCRemoved += DeviceServiceOnOtpWriterRemoved;
            DeviceService.OTPWriterAdded += DeviceNotSupportFunction;
            DeviceService.OTPWriterRemoved += device => { device?.Dispose(); };
            DeviceService.MultiOTPWriterAdded += DeviceNotSupportFunction;
            DeviceService.MultiOTPWriterRemoved += device => { device?.Dispose(); };
            DeviceService.SmartWriterAOldAdded += device => { };
            DeviceService.SmartWriterAOldRemoved += device => { device?.Dispose(); };
        }
        #endregion

        #region Properties

        public BugCheckList BugCheckList { get; private set; }

        /// <summary>
        /// Recomputed from ConnectedDevices.Count after every add and every remove, so it is true
        /// whenever at least one entry is in the list.
        /// </summary>
        internal bool HasDevice { get; private set; }

        /// <summary>
        /// Changed only through ActiveDeviceChange. It can be null once the list empties, so
        /// callers such as CheckDeviceValid test it before use.
        /// </summary>
        internal IDevice ActiveDevice { get; private set; }

        /// <summary>
        /// Both conditions must hold. A device object that is still held but whose DeviceExist has
        /// turned false counts as invalid.
        /// </summary>
        private bool DeviceValid => ActiveDevice != null && ActiveDevice.DeviceExist;

        /// <summary>
        /// OtpActionEnded sets this to true only when a run reports both Success and
        /// OtpDeviceDownloadOk. OtpDownload, OtpWrite, SpiWrite, SpiProgram and SpiVerify read it
        /// to skip first-download checks or to ask before writing without a download.
        /// </summary>
        public bool BinFileDownloaded { get; internal set; }
        /// <summary>
        /// Set to true after the user confirms the OTP body dialog in SelectedOtp.
        /// CheckSelectedBodyOnceTime reads it to reuse that choice for bins that ask to show the
        /// dialog only once.
        /// </summary>
        public bool SelectedBody { get; internal set; }
        #endregion

        #region Events
        /// <summary>
        /// One lock object shared by every NXP_PROGRAMMER device. DeviceIsLocked tries to take it
        /// and DeviceLockRelease releases it.
        /// </summary>
        readonly NX_ProgrammerLock _nxplockInfo = new NX_ProgrammerLock(MessageTable.Product);

        /// <summary>
        /// One lock per listed device type. DeviceIsLocked and DeviceLockRelease look devices up
        /// here by Type, so a type missing from this table never reaches TryLock or Release here.
        /// </summary>
        readonly Dictionary<DeviceType, NYDevice_Lock> _nyDeviceLockDict = new Dictionary<DeviceType, NYDevice_Lock>
        {
            { DeviceType.NEXXTOR_ROMTERCB, new NYDevice_Lock(DeviceType.NEXXTOR_ROMTERCB, MessageTable.Product) },
            { DeviceType.NEXXTOR_ROMTERB, new NYDevice_Lock(DeviceType.NEXXTOR_ROMTERB, MessageTable.Product) },
            { DeviceType.NEXXTOR_ROMTER_C, new NYDevice_Lock(DeviceType.NEXXTOR_ROMTER_C, MessageTable.Product) },
            { DeviceType.SMART_WRITERC, new NYDevice_Lock(DeviceType.SMART_WRITERC, MessageTable.Product) }
        };

        /// <summary>
        /// The command-enable event is raised before ActiveDevice is assigned. A handler of
        /// OtpActionCommandEvent that reads ActiveDevice therefore still sees the previous device,
        /// and only ActiveDeviceChangeEvent comes after the switch.
        /// </summary>
        internal void ActiveDeviceChange(IDevice device)
        {
            SetOtpActionCommnad(DeviceFactory.GetDevice(device).SupportOtpActionCommand);

            ActiveDevice = device;

            ActiveDeviceChangeEvent?.Invoke(this, device);
        }

        private void DeviceAddedFunction(IDevice device)
        {
            // The Contains test keeps a second notification for the same instance from adding a
            // duplicate. The device is still made active and announced again.
            if (!ConnectedDevices.Contains(device))
                ConnectedDevices.Add(device);

            HasDevice = ConnectedDevices.Count != 0;

            // A newly added device always becomes the active one, even if another device was
            // active before.
            ActiveDeviceChange(device);

            // Raised last so subscribers already see the updated list, HasDevice and ActiveDevice.
            DevicAddedEvent?.Invoke(device);
        }

        /// <summary>
        /// Removes only this instance. With two identical writers plugged in, unplugging one keeps
        /// the other in the list.
        /// </summary>
        private void DeviceRemovedFunction(IDevice device)
        {
            ConnectedDevices.Remove(device);

            HasDevice = ConnectedDevices.Count != 0;

            // The first remaining entry becomes active, not the device that was active before.
            // Example: the list is [A, B, C] with C active, and B is unplugged; A becomes active.
            // With an empty list, null is passed on.
            ActiveDeviceChange(HasDevice ? ConnectedDevices.First() : null);

            DevicRemovedEvent?.Invoke(device);
        }

        private void DeviceNotSupportFunction(IDevice device)
        {
            // The device's name is formatted into the message. The device is not added to
            // ConnectedDevices.
            MessageBoxService.ShowMessage(string.Format(MessageTable.DeviceNotSupport, device.DeviceName));
        }

        private void DeviceServiceOnOtpWriterAdded(IDevice otpwriter)
        {
            var device = DeviceFactory.GetDevice(otpwriter);
            // IsPhaseOut holds a flag, a prompt and a target string. When the flag is set the user
            // may open the target through Process.Start, and either way the device is left
            // untracked.
            if (device.IsPhaseOut.Item1)
            {
                if (MessageBoxService.ShowYesNo(device.IsPhaseOut.Item2) == MessageBoxResult.Yes)
                    System.Diagnostics.Process.Start(device.IsPhaseOut.Item3);
                return;
            }

            // For SMART_WRITERC, a true result from DeviceIsLocked leaves the device out of the
            // list. Otherwise the lock for that type has been handled by DeviceIsLocked, and
            // DeviceServiceOnOtpWriterRemoved calls DeviceLockRelease on unplug.
            if (otpwriter.Type == DeviceType.SMART_WRITERC && DeviceIsLocked(otpwriter))
                return;

            DeviceAddedFunction(otpwriter);

            if (otpwriter is IWritingTimeDevice writingTimeDevice)
            {
                // Subscribed on every add of a writing-time device. The callback's flag goes to
                // CheckRemainWritingTime as doCpRecall, with enforce false and showError false, so
                // recall failures raised this way show no box.
                writingTimeDevice.RecallWritingTimesEvent += (executeUpdateFirmware) => CheckRemainWritingTime(otpwriter, executeUpdateFirmware, false, false);
            }

            // Runs after the device is already listed and active, so a firmware update it starts
            // targets the device just added.
            CheckFirmwareVersion(otpwriter);
        }

        private void DeviceServiceOnOtpWriterRemoved(IDevice otpwriter)
        {
            if (otpwriter == null)
                return;
            // The order is: release the type lock, dispose the device if it is an absDeviceBase,
            // then drop it from the list and pick a new active device.
            DeviceLockRelease(otpwriter);
            (otpwriter as absDeviceBase)?.Dispose();
            DeviceRemovedFunction(otpwriter);
        }

        private void DeviceServiceOnOtpWriterAdded(NxProgrammer otpwriter)
        {
            // The programmer is listed, made active and given OTP commands before its lock and
            // existence are checked. If it has already vanished it is removed again at once.
            DeviceAddedFunction(otpwriter);
            SetOtpActionCommnad(true);
            // The return value is not used. The call is made for its side effect of trying to take
            // the NX lock, or showing the lock message.
            DeviceIsLocked(otpwriter);
            if (!otpwriter.DeviceExist)
            {
                DeviceRemovedFunction(otpwriter);
                return;
            }

            // Blocks the calling thread for two seconds before the lock state and firmware version
            // are read.
            Thread.Sleep(2000);

            // When the NX lock object reports IsLocked and the firmware version is 258 or above,
            // the chip check runs as an FDB action. Otherwise only the screen event is raised,
            // using the registry's screen choice.
            if (_nxplockInfo.IsLocked && otpwriter.FirmwareVersion >= 258)
            {
                CheckNxProgrammerChip(otpwriter, true);

                if (!RegistryService.IsFdbScreen)
                {
                    if (otpwriter.ReadOtpWriterConfig(out var config).Success)
                    {
                        // The empty status is sent first, the same sequence used before buffer
                        // errors elsewhere. The standalone-mode line and the combination text of
                        // the stored actions follow it.
                        OtpActionStatus(string.Empty);
                        OtpActionStatus(MessageTable.StandAloneMode);
                        OtpActionStatus(config.DeviceAction.DeviceActionCombinationText());
                    }
                    // Called with doCpRecall false, enforce false and showError true, so a failed
                    // read shows a warning but no recall is started.
                    CheckRemainWritingTime(otpwriter, false, false, true);
                }
            }
            else
            {
                SetNxProgrammerScreenEvent?.Invoke(otpwriter, RegistryService.IsFdbScreen);
            }
        }
        #endregion

        #region Command

        /// <summary>
        /// Returns true silently when the active device exists. Otherwise the not-connected error
        /// is shown and false is returned.
        /// </summary>
        internal bool CheckDeviceValid()
        {
            if (DeviceValid)
                return true;

            MessageBoxService.ShowError(MessageTable.DEVICE_NOT_CONNECT);
            return false;
        }

        internal void SetOtpActionCommnad(bool enable)
        {
            OtpActionCommandEvent?.Invoke(enable);
        }

        /// <summary>
        /// The checks run in a fixed order: EV support, EV body for the chip family, a selected
        /// action, then the lock. Only after those does the preview run, and once the lock has been
        /// taken every later early return depends on the preview or the bug list.
        /// </summary>
        internal void FdbWriteProcess(absBinFile binFile, WriterConfigData configData)
        {
            var deviceInfo = DeviceFactory.GetDevice(ActiveDevice);
            if (!deviceInfo.SupportEvWriter)
            {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                return;
            }

            if (!deviceInfo.SupportEvBody(binFile.BinFile.Chip.ChipFamily))
            {
                MessageBoxService.ShowError(MessageTable.DeviceNotSupportIC);
                return;
            }

            if (configData.DeviceAction.DeviceProgramType == DeviceProgramType.None)
            {
                MessageBoxService.ShowError(MessageTable.SelectItem);
                return;
            }

            if (DeviceIsLocked(ActiveDevice))
                return;

            // The preview gets the stored remind date. PreviewMessageShow returns true only for an
            // Error result, and that path releases the lock before returning.
            var previewResult = deviceInfo.WritePreview(binFile, RegistryService.RemindDate);
            if (PreviewMessageShow(previewResult))
            {
                DeviceLockRelease(ActiveDevice);
                return;
            }

            // The device enum goes in as an int, together with the OTP id from the preview and the
            // FDB-write function. A true result stops the command.
            if (BugCheckList.CheckBugList((int)deviceInfo.Device.GetDeviceEnum(), previewResult.GetOtp.Id, binFile, FunctionEnum.FDBWrite))
                return;

            // Only writes a .fdb file in internal engineer mode. Any failure is reported inside
            // OutputFdbFile and does not stop the write.
            OutputFdbFile(binFile, previewResult.GetEv, previewResult.GetOtp);

            if (DeviceIsLocked(ActiveDevice))
                return;

            var action = new FdbDownloadAction(ActiveDevice)
            {
                SetLanguage = RegistryService.Language
            };

            // Stored before Execute because FdbActionStarted and FdbActionEnded are called back by
            // the action. The end handler detaches from the same device.
            _fdbActionDevice = ActiveDevice;
            action.ActionStarted += FdbActionStarted;
            action.ActionEnded += FdbActionEnded;
            action.Execute(binFile, configData);
        }

        /// <summary>
        /// Overwritten by each FdbWriteProcess call. It holds the device of the latest FDB action.
        /// </summary>
        private IDevice _fdbActionDevice;

        private void FdbActionStarted(IDevice device)
        {
            // Attached when the action starts and removed in FdbActionEnded, so device messages
            // are handled only while an FDB action runs.
            device.DeviceMessageEvent += Device_MessageEvent;
            FdbDeviceStartExecuteEvent?.Invoke(device);
        }

        private void FdbActionEnded(ActionResult result)
        {
            // Unsubscribes from the device that started the action, even if the active device
            // changed meanwhile.
            _fdbActionDevice.DeviceMessageEvent -= Device_MessageEvent;
            DeviceLockRelease(_fdbActionDevice);
            FdbDeviceEndExecuteEvent?.Invoke(result);
        }

        private bool Device_MessageEvent(MessageCode code, string message)
        {
            var remindDate = RegistryService.GetMessageRemindDate(code);
            // Suppresses the box when the registry holds a remind flag for this code whose stored
            // date equals today. Example: the user ticks "don't show today" for a code,
            // SetMessageRemindDate stores it, and later calls that day return at once.
            if (remindDate.Item1 && DateTime.Compare(remindDate.Item2, DateTime.Today) == 0)
                return true;

            var clickNeverRemind = false;
            // Invoke is synchronous, so clickNeverRemind holds the user's answer before the check
            // below. The method returns true on every path.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                clickNeverRemind = MessageBoxService.ShowMessage(MessageType.Warning, message, true, MessageTable.DontShowToday);
            });

            if (clickNeverRemind)
                RegistryService.SetMessageRemindDate(code);

            return true;
        }

        private void OtpActionStarted(IDevice device)
        {
            // If DeviceIsLocked reports a lock, the start event is not raised.
            if (DeviceIsLocked(device))
                return;

            OtpDeviceStartExecuteEvent?.Invoke(device);
        }

        private void OtpActionStatus(string text, bool errorColor = false, bool keepText = false)
        {
            // Marshalled synchronously onto the application dispatcher, so handlers of
            // OtpActionStatusEvent run on the UI thread whichever thread calls this.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                OtpActionStatusEvent?.Invoke(text, errorColor, keepText);
            });
        }

        private void OtpActionEnded(ActionResult result)
        {
            // Releases the lock of the current ActiveDevice, which can differ from the action's
            // device if the active device changed during the run.
            DeviceLockRelease(ActiveDevice);
            OtpDeviceEndExecuteEvent?.Invoke(result);
            // Both flags are compared with true, so a null or false value for either leaves
            // BinFileDownloaded unchanged. Nothing here sets it back to false.
            if (result.Success == true && result.OtpDeviceDownloadOk == true)
            {
                BinFileDownloaded = true;
            }
        }

        private void OtpSingleActionEnded(ActionResult result)
        {
            // Shows the OK status with keepText. Commands subscribe this before OtpActionEnded,
            // and a multicast event calls handlers in subscription order, so OK appears before the
            // end event.
            if (result.Success == true)
                OtpActionStatus(MessageTable.OK, keepText: true);
        }

        internal void Download(IWriter_Device deviceInfo, absBinFile binFile, WriterConfigData configData)
        {
            // Device questions are answered by a yes/no box, and the handler returns true only for
            // Yes. It is attached on every call.
            deviceInfo.ShowMessageEvent += s => MessageBoxService.ShowYesNo(s) == MessageBoxResult.Yes;

            // A true result means the NX programmer belongs on the FDB screen, so the OTP download
            // stops.
            if (CheckNxProgrammerChip(deviceInfo.Device))
                return;

            if (!deviceInfo.SupportOtpWriter)
            {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                return;
            }

            // CheckCpSmartWriterDeviceID returns true for an id in the supported list that is not
            // in the test list, and such a device is refused here with DeviceIdNotMatch.
            if (deviceInfo.SupportCheckDeviceID && CheckCpSmartWriterDeviceID(deviceInfo.Device))
            {
                MessageBoxService.ShowError(MessageTable.DeviceIdNotMatch);
                return;
            }
            if (binFile != null && !DeviceHelp.IsDeviceEnumSupports(deviceInfo.Device, binFile.Chip.ChipFamily))
            {
                MessageBoxService.ShowError(MessageTable.DeviceNotSupportIC);
                return;
            }

            // Uses doCpRecall true, so a CP download id triggers a CP recall before downloading. A
            // false result stops the download.
            if (!CheckRemainWritingTime(deviceInfo.Device, true))
                return;

            GetDeviceAction?.Invoke(configData.DeviceAction);

            // Routing: a null bin on a device with rolling-code support runs rolling code only. A
            // null bin or one with family None is refused, and so is a bin still needing writing
            // times. An SPI flash pack file is routed by program type, a ROMPack goes to SPI, and
            // everything else goes to OTP. Example: an SPI pack with ExternalMemory selected goes
            // to SpiDownload.
            if (binFile == null && deviceInfo.SupportRollingCode(null))
            {
                OtpRollingCodeProcess(deviceInfo.Device, configData);
            }
            else if (binFile == null || binFile.Chip.ChipFamily == ChipFamily.None)
            {
                MessageBoxService.ShowError(MessageTable.NO_BIN_FILE);
                return;
            }
            else if (binFile.DownloadWritingTimesLimit)
            {
                MessageBoxService.ShowError(MessageTable.NeedWritingTimes);
                return;
            }
            else if (binFile.IsSpiFlashPackFile)
            {
                switch (configData.DeviceAction.DeviceProgramType)
                {
                    case DeviceProgramType.MainChip:
                    case DeviceProgramType.MainChipOrExternalMemory:
                        OtpDownload(deviceInfo, binFile, configData);
                        break;
                    case DeviceProgramType.ExternalMemory:
                        SpiDownload(deviceInfo, binFile, configData);
                        break;
                    default:
                        MessageBoxService.ShowError(MessageTable.SelectItem);
                        return;
                }
            }
            else
            {
                if (binFile.Chip.ChipFamily == ChipFamily.ROMPack)
                {
                    SpiDownload(deviceInfo, binFile, configData);
                    return;
                }
                OtpDownload(deviceInfo, binFile, configData);
            }

        }

        /// <summary>
        /// Mirrors Download without the writing-times gate and without the rolling-code branch. A
        /// null bin is passed on to OtpWrite, which needs a bin only when Program or Verify is
        /// selected.
        /// </summary>
        internal void Write(IWriter_Device deviceInfo, absBinFile binFile, WriterConfigData configData)
        {
            deviceInfo.ShowMessageEvent += s => MessageBoxService.ShowYesNo(s) == MessageBoxResult.Yes;

            if (CheckNxProgrammerChip(deviceInfo.Device))
                return;

            if (!deviceInfo.SupportOtpWriter)
            {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                return;
            }

            if (deviceInfo.SupportCheckDeviceID && CheckCpSmartWriterDeviceID(deviceInfo.Device))
            {
                MessageBoxService.ShowError(MessageTable.DeviceIdNotMatch);
                return;
            }
            if (binFile != null && !DeviceHelp.IsDeviceEnumSupports(deviceInfo.Device, binFile.Chip.ChipFamily))
            {
                MessageBoxService.ShowError(MessageTable.DeviceNotSupportIC);
                return;
            }

            GetDeviceAction?.Invoke(configData.DeviceAction);

            if (binFile != null && binFile.IsSpiFlashPackFile)
            {
                switch (configData.DeviceAction.DeviceProgramType)
                {
                    case DeviceProgramType.MainChip:
                    case DeviceProgramType.MainChipOrExternalMemory:
                        OtpWrite(deviceInfo, binFile, configData);
                        break;
                    case DeviceProgramType.ExternalMemory:
                        SpiWrite(deviceInfo, binFile, configData);
                        break;
                    default:
                        MessageBoxService.ShowError(MessageTable.SelectItem);
                        return;
                }
            }
            else
            {
                // The null test is needed here because a null bin reaches this branch. A ROMPack
                // bin goes to SpiWrite and anything else to OtpWrite.
                if (binFile != null && binFile.Chip.ChipFamily == ChipFamily.ROMPack)
                {
                    SpiWrite(deviceInfo, binFile, configData);
                    return;
                }
                OtpWrite(deviceInfo, binFile, configData);
            }
        }

        internal void MtpErase(IDevice device, absBinFile binFile, WriterConfigData config)
        {
            var deviceInfo = DeviceFactory.GetDevice(device);
            if (!deviceInfo.SupportOtpWriter)
            {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                return;
            }

            deviceInfo.ShowMessageEvent += s => MessageBoxService.ShowYesNo(s) == MessageBoxResult.Yes;
            if (binFile != null)
            {
                if (!DeviceHelp.IsDeviceEnumSupports(deviceInfo.Device, binFile.Chip.ChipFamily))
                {
                    MessageBoxService.ShowError(MessageTable.DeviceNotSupportIC);
                    return;
                }
                // ChangeFirmware returns two flags. Item1 true stops the command. Item2 true means
                // the firmware was switched, so UpdateDeviceInfo waits and rebuilds the info from
                // ActiveDevice, not from the device parameter, and the command stops if that
                // device is gone.
                var changeFw = deviceInfo.ChangeFirmware(binFile);
                if (changeFw.Item1)
                    return;
                if (changeFw.Item2)
                {
                    var updateInfo = UpdateDeviceInfo();
                    if (!updateInfo.Item1)
                        return;
                    deviceInfo = updateInfo.Item2;
                }
            }

            // The chip type is captured before the action runs so the start status can name it.
            var chipType = config.DeviceAction.ChipAction.ChipType;
            var action = new MtpEraseAction(deviceInfo.Device)
            {
                SetLanguage = RegistryService.Language
            };

            action.ActionStarted += b =>
            {
                OtpActionStarted(deviceInfo.Device);
                OtpActionStatus(chipType.GetDescription() + " " + MessageTable.Erasing);
            };

            // OtpSingleActionEnded is subscribed first so the OK status is posted before
            // OtpActionEnded releases the lock and raises the end event.
            action.ActionEnded += OtpSingleActionEnded;
            action.ActionEnded += OtpActionEnded;
            action.LogMessageEvent += OtpActionStatus;
            // Nothing is passed for bin or config. The erase works only from the device the action
            // was built with.
            action.Execute(null, null);
        }

        internal void OtpBlankCheck(IDevice device, absBinFile binFile)
        {
            // The same sequence as MtpErase is preceded by the NX programmer screen check. The
            // blank-check status names the OTP IC.
            if (CheckNxProgrammerChip(device))
                return;

            var deviceInfo = DeviceFactory.GetDevice(device);
            if (!deviceInfo.SupportOtpWriter)
            {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                return;
            }

            deviceInfo.ShowMessageEvent += s => MessageBoxService.ShowYesNo(s) == MessageBoxResult.Yes;
            if (binFile != null)
            {
                if (!DeviceHelp.IsDeviceEnumSupports(deviceInfo.Device, binFile.Chip.ChipFamily))
                {
                    MessageBoxService.ShowError(MessageTable.DeviceNotSupportIC);
                    return;
                }
                var changeFw = deviceInfo.ChangeFirmware(binFile);
                if (changeFw.Item1)
                    return;
                if (changeFw.Item2)
                {
                    var updateInfo = UpdateDeviceInfo();
                    if (!updateInfo.Item1)
                        return;
                    deviceInfo = updateInfo.Item2;
                }
            }

            var action = new OtpBlankCheckAction(deviceInfo.Device)
            {
                SetLanguage = RegistryService.Language
            };

            action.ActionStarted += b =>
            {
                OtpActionStarted(deviceInfo.Device);
                OtpActionStatus(string.Format(MessageTable.BlankChecking, MessageTable.OtpIC));
            };

            action.ActionEnded += OtpSingleActionEnded;
            action.ActionEnded += OtpActionEnded;
            action.LogMessageEvent += OtpActionStatus;
            action.Execute(null, null);
        }

        internal void OtpProgram(IDevice device, absBinFile binFile, WriterConfigData config)
        {
            if (CheckNxProgrammerChip(device))
                return;

            // Order matters here. CheckDeviceAndBin rejects a null device or bin before
            // binFile.IsSupportOtp and the device casts are used.
            if (!CheckDeviceAndBin(device, binFile))
                return;
            if (!DeviceFactory.GetDevice(device).SupportOtpWriter)
            {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                return;
            }

            if (!binFile.IsSupportOtp)
            {
                MessageBoxService.ShowError(MessageTable.BIN_FILE_WITHOUT_OTP);
                return;
            }

            // Compares the checksum stored in the writer with the bin's checksum. A mismatch or a
            // read failure stops programming.
            if (!CheckOtpAndBinChecksum(device, binFile))
                return;

            // The target body is read from the device. The wrapper marks the selection as both
            // valid and device-read.
            var result = GetTargetOtp(device, out var otp);
            if (!result.Success)
            {
                MessageBoxService.ShowError(result.Messages);
                return;
            }
            var wrapper = new OtpSelectResult(true, true, otp);

            var action = new OtpProgramAction(device, wrapper)
            {
                SetLanguage = RegistryService.Language
            };

            action.ActionStarted += b =>
            {
                OtpActionStarted(device);
                OtpActionStatus(MessageTable.Programming);
            };

            action.ActionEnded += OtpSingleActionEnded;
            action.ActionEnded += OtpActionEnded;
            action.LogMessageEvent += OtpActionStatus;
            action.Execute(binFile, config);
        }

        internal void OtpVerify(IDevice device, absBinFile binFile, WriterConfigData config)
        {
            if (CheckNxProgrammerChip(device))
                return;

            if (!CheckDeviceAndBin(device, binFile))
                return;
            if (!DeviceFactory.GetDevice(device).SupportOtpWriter)
            {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                return;
            }

            if (!binFile.IsSupportOtp)
            {
                MessageBoxService.ShowError(MessageTable.BIN_FILE_WITHOUT_OTP);
                return;
            }

            // Verify makes the same checksum comparison as program but does not read the target
            // body. The action gets only the device.
            if (!CheckOtpAndBinChecksum(device, binFile))
                return;

            var action = new OtpVerifyAction(device)
            {
                SetLanguage = RegistryService.Language
            };

            action.ActionStarted += b =>
            {
                OtpActionStarted(device);
                OtpActionStatus(MessageTable.Verifying);
            };

            action.ActionEnded += OtpSingleActionEnded;
            action.ActionEnded += OtpActionEnded;
            action.LogMessageEvent += OtpActionStatus;
            action.Execute(binFile, config);
        }

        internal void OtpProtect(IDevice device, absBinFile binFile)
        {
            if (CheckNxProgrammerChip(device))
                return;
            // Null is tested after CheckNxProgrammerChip. A missing device is reported with the
            // not-connected message.
            if (device == null)
            {
                MessageBoxService.ShowError(MessageTable.OTP_WRITER_NOT_CONNECTED);
                return;
            }


            var deviceInfo = DeviceFactory.GetDevice(device);
            if (!deviceInfo.SupportOtpWriter)
            {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                return;
            }
            deviceInfo.ShowMessageEvent += (s) =>
            {
                return MessageBoxService.ShowYesNo(s) == MessageBoxResult.Yes;
            };

            if (binFile != null)
            {
                if (!DeviceHelp.IsDeviceEnumSupports(deviceInfo.Device, binFile.Chip.ChipFamily))
                {
                    MessageBoxService.ShowError(MessageTable.DeviceNotSupportIC);
                    return;
                }
                var changeFw = deviceInfo.ChangeFirmware(binFile);
                if (changeFw.Item1)
                    return;
                if (changeFw.Item2)
                {
                    var updateInfo = UpdateDeviceInfo();
                    if (!updateInfo.Item1)
                        return;
                    deviceInfo = updateInfo.Item2;
                }
            }

            var action = new OtpProtectAction(deviceInfo.Device)
            {
                SetLanguage = RegistryService.Language
            };

            action.ActionStarted += b =>
            {
                OtpActionStarted(deviceInfo.Device);
                OtpActionStatus(MessageTable.Protecting);
            };

            action.ActionEnded += OtpSingleActionEnded;
            action.ActionEnded += OtpActionEnded;
            action.LogMessageEvent += OtpActionStatus;
            action.Execute(null, null);
        }

        internal void OtpConfigFileProgram(IWriter_Device deviceInfo, absBinFile binFile, OTPConifgFile otpConifgFile)
        {
            if (!CheckDeviceAndBin(deviceInfo.Device, binFile))
                return;
            if (!deviceInfo.SupportOtpWriter)
            {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                return;
            }
            // Config-file programming needs CP version support and a config file. It refuses bins
            // that use writing times.
            if (!deviceInfo.SupportCpVersion)
            {
                MessageBoxService.ShowError(LanguageMessage.GetMessageString("E2044"));
                return;
            }

            if (!binFile.IsSupportOtp)
            {
                MessageBoxService.ShowError(MessageTable.BIN_FILE_WITHOUT_OTP);
                return;
            }

            if(otpConifgFile == null)
            {
                MessageBoxService.ShowError(LanguageMessage.GetMessageString("E2045"));
                return;
            }
            if (BinFileUtility.IsWritingTime(binFile))
            {
                MessageBoxService.ShowError(MessageTable.NOT_SUPPORT_WRITING_TIMES);
                return;
            }

            var result = GetTargetOtp(deviceInfo.Device, out var otp);
            if (!result.Success)
            {
                MessageBoxService.ShowError(result.Messages);
                return;
            }

            var configOtp = OtpManager.GetBody(otpConifgFile.Body);
            // The chip read from the device must match the body named in the config file. In the
            // error text an NA id on either side is shown as "IC" or "Body" instead of a
            // description.
            if (otp.Id != configOtp.Id)
            {
                MessageBoxService.ShowError(string.Format(LanguageMessage.GetMessageString("E2046"), otp.Id == OtpId.NA ? "IC": otp.Id.GetDescription(), configOtp.Id == OtpId.NA ? "Body": configOtp.Id.GetDescription()));
                return;
            }

            // Trim VDD, trim offset and the IR code come from the config file. The offset enum's
            // int value is turned into a float by the helper.
            var config = new WriterConfigData(binFile, default(CancellationToken))
            {
                TrimVDD = otpConifgFile.TrimVDD,
                TrimOffset = Helper.TrimOffsetEnumValueToFloat(((int)otpConifgFile.TrimOffset)),
                IRSelectedCode = otpConifgFile.IRSelectedCode
            };
            // Fixed action set: chip actions enabled, program and verify on, blank check and
            // protect off, whatever the UI selected.
            config.DeviceAction.ChipAction.Enable = true;
            config.DeviceAction.ChipAction.BlankCheck = false;
            config.DeviceAction.ChipAction.Program = true;
            config.DeviceAction.ChipAction.Verify = true;
            config.DeviceAction.ChipAction.Protect = false;

            // Runs with doCpRecall true after the config is built and before the action is
            // created. A false result stops the command.
            if (!CheckRemainWritingTime(deviceInfo.Device, true))
                return;

            var wrapper = new OtpSelectResult(true, true, configOtp);

            // The third argument is true, the same position OtpWrite fills with isDownload, and
            // the body comes from the config file.
            var action = new OtpWriteAction(deviceInfo.Device, wrapper, true)
            {
                SetLanguage = RegistryService.Language
            };

            action.ActionStarted += OtpActionStarted;
            action.ActionEnded += OtpActionEnded;
            action.LogMessageEvent += OtpActionStatus;
            action.Execute(binFile, config);
        }



        internal void SpiErase(IDevice device, absBinFile binFile, WriterConfigData config)
        {
            // SPI support is checked before the NX screen check and the device/bin check. An
            // unsupported device is refused even when no bin is loaded.
            if(!DeviceFactory.GetDevice(device).SupportSpiFlash)
            {
                MessageBoxService.ShowError(MessageTable.NotSupportSPIFlash);
                return;
            }
            if (CheckNxProgrammerChip(device))
                return;

            if (!CheckDeviceAndBin(device, binFile))
                return;

            var action = new SpiEraseAction(device)
            {
                SetLanguage = RegistryService.Language
            };

            action.ActionStarted += b =>
            {
                OtpActionStarted(device);
                OtpActionStatus(string.Format(MessageTable.ExternalErasing, ExternalMemoryType.Serial_Flash.GetDescription()));
            };

            action.ActionEnded += OtpSingleActionEnded;
            action.ActionEnded += OtpActionEnded;
            action.LogMessageEvent += OtpActionStatus;
            action.Execute(binFile, config);
        }

        internal void SpiBlankCheck(IDevice device, absBinFile binFile, WriterConfigData config)
        {
            if (!DeviceFactory.GetDevice(device).SupportSpiFlash)
            {
                MessageBoxService.ShowError(MessageTable.NotSupportSPIFlash);
                return;
            }
            if (CheckNxProgrammerChip(device))
                return;

            if (!CheckDeviceAndBin(device, binFile))
                return;

            var action = new SpiBlankCheckAction(device)
            {
                SetLanguage = RegistryService.Language
            };

            action.ActionStarted += b =>
            {
                OtpActionStarted(device);
                OtpActionStatus(string.Format(MessageTable.ExternalBlankCheck, ExternalMemoryType.Serial_Flash.GetDescription()));
            };

            action.ActionEnded += OtpSingleActionEnded;
            action.ActionEnded += OtpActionEnded;
            action.LogMessageEvent += OtpActionStatus;
            action.Execute(binFile, config);
        }

        internal void SpiProgram(IDevice device, absBinFile binFile, WriterConfigData config)
        {
            if (!DeviceFactory.GetDevice(device).SupportSpiFlash)
            {
                MessageBoxService.ShowError(MessageTable.NotSupportSPIFlash);
                return;
            }
            if (CheckNxProgrammerChip(device))
                return;

            if (!CheckDeviceAndBin(device, binFile))
                return;
            // If nothing has been downloaded yet, the user is asked. Only an explicit No stops the
            // command, and any other answer continues.
            if (!BinFileDownloaded)
            {
                if ((MessageBoxService.ShowYesNo(MessageTable.BIN_NOT_DOWNLOADED) == MessageBoxResult.No))
                    return;
            }
            var action = new SpiProgramAction(device)
            {
                SetLanguage = RegistryService.Language
            };

            action.ActionStarted += b =>
            {
                OtpActionStarted(device);
                OtpActionStatus(string.Format(MessageTable.ExternalProgramming, ExternalMemoryType.Serial_Flash.GetDescription()));
            };

            action.ActionEnded += OtpSingleActionEnded;
            action.ActionEnded += OtpActionEnded;
            action.LogMessageEvent += OtpActionStatus;
            action.Execute(binFile, config);
        }

        internal void SpiVerify(IDevice device, absBinFile binFile, WriterConfigData config)
        {
            if (!DeviceFactory.GetDevice(device).SupportSpiFlash)
            {
                MessageBoxService.ShowError(MessageTable.NotSupportSPIFlash);
                return;
            }
            if (CheckNxProgrammerChip(device))
                return;

            if (!CheckDeviceAndBin(device, binFile))
                return;
            if (!BinFileDownloaded)
            {
                if ((MessageBoxService.ShowYesNo(MessageTable.BIN_NOT_DOWNLOADED) == MessageBoxResult.No))
                    return;
            }
            var action = new SpiVerifyAction(device)
            {
                SetLanguage = RegistryService.Language
            };

            action.ActionStarted += b =>
            {
                OtpActionStarted(device);
                OtpActionStatus(string.Format(MessageTable.ExternalVerifying, ExternalMemoryType.Serial_Flash.GetDescription()));
            };

            action.ActionEnded += OtpSingleActionEnded;
            action.ActionEnded += OtpActionEnded;
            action.LogMessageEvent += OtpActionStatus;
            action.Execute(binFile, config);
        }
        internal void EepromErase(IDevice device, absBinFile binFile, WriterConfigData config)
        {
            var deviceInfo = DeviceFactory.GetDevice(device);
            if (!deviceInfo.SupportEeprom)
            {
                MessageBoxService.ShowError(MessageTable.NotSupportEeprom);
                return;
            }

            // CheckDeviceAndBin has already rejected a null bin, so the binFile != null block
            // below always runs on this path.
            if (!CheckDeviceAndBin(device, binFile))
                return;

            deviceInfo.ShowMessageEvent += (s) =>
            {
                var result = MessageBoxService.ShowYesNo(s);
                return result == MessageBoxResult.Yes;
            };
            if (binFile != null)
            {
                if (!DeviceHelp.IsDeviceEnumSupports(deviceInfo.Device, binFile.Chip.ChipFamily))
                {
                    MessageBoxService.ShowError(MessageTable.DeviceNotSupportIC);
                    return;
                }
                var changeFw = deviceInfo.ChangeFirmware(binFile);
                if (changeFw.Item1)
                    return;
                if (changeFw.Item2)
                {
                    var updateInfo = UpdateDeviceInfo();
                    if (!updateInfo.Item1)
                        return;
                    deviceInfo = updateInfo.Item2;
                }
            }

            var action = new EepromEraseAction(deviceInfo.Device)
            {
                SetLanguage = RegistryService.Language
            };

            action.ActionStarted += b =>
            {
                OtpActionStarted(deviceInfo.Device);
                // The EEPROM enum value is formatted with ToString, giving its member name, while
                // the SPI commands use GetDescription.
                OtpActionStatus(string.Format(MessageTable.ExternalErasing, ExternalMemoryType.EEPROM));
            };

            action.ActionEnded += OtpSingleActionEnded;
            action.ActionEnded += OtpActionEnded;
            action.LogMessageEvent += OtpActionStatus;
            action.Execute(binFile, config);

        }
        internal void EepromBlankCheck(IDevice device, absBinFile binFile, WriterConfigData config)
        {
            var deviceInfo = DeviceFactory.GetDevice(device);
            if (!deviceInfo.SupportEeprom)
            {
                MessageBoxService.ShowError(MessageTable.NotSupportEeprom);
                return;
            }

            if (!CheckDeviceAndBin(device, binFile))
                return;

            deviceInfo.ShowMessageEvent += (s) =>
            {
                var result = MessageBoxService.ShowYesNo(s);
                return result == MessageBoxResult.Yes;
            };
            if (binFile != null)
            {
                if (!DeviceHelp.IsDeviceEnumSupports(deviceInfo.Device, binFile.Chip.ChipFamily))
                {
                    MessageBoxService.ShowError(MessageTable.DeviceNotSupportIC);
                    return;
                }
                var changeFw = deviceInfo.ChangeFirmware(binFile);
                if (changeFw.Item1)
                    return;
                if (changeFw.Item2)
                {
                    var updateInfo = UpdateDeviceInfo();
                    if (!updateInfo.Item1)
                        return;
                    deviceInfo = updateInfo.Item2;
                }
            }

            var action = new EepromBlankCheckAction(deviceInfo.Device)
            {
                SetLanguage = RegistryService.Language
            };

            action.ActionStarted += b =>
            {
                OtpActionStarted(deviceInfo.Device);
                OtpActionStatus(string.Format(MessageTable.ExternalBlankCheck, ExternalMemoryType.EEPROM));
            };

            action.ActionEnded += OtpSingleActionEnded;
            action.ActionEnded += OtpActionEnded;
            action.LogMessageEvent += OtpActionStatus;
            action.Execute(binFile, config);

        }
        internal void EepromProgram(IDevice device, absBinFile binFile, WriterConfigData config)
        {
            var deviceInfo = DeviceFactory.GetDevice(device);
            if (!deviceInfo.SupportEeprom)
            {
                MessageBoxService.ShowError(MessageTable.NotSupportEeprom);
                return;
            }
            // EEPROM program and verify need either an EEPROM pack or a custom EEPROM setting. A
            // missing bin is left to CheckDeviceAndBin.
            if (binFile != null && !binFile.IsEepromPackFile && !config.EnableCustomEEPROM)
            {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                return;
            }

            if (!CheckDeviceAndBin(device, binFile))
                return;

            deviceInfo.ShowMessageEvent += s => MessageBoxService.ShowYesNo(s) == MessageBoxResult.Yes;

            if (binFile != null)
            {
                if (!DeviceHelp.IsDeviceEnumSupports(deviceInfo.Device, binFile.Chip.ChipFamily))
                {
                    MessageBoxService.ShowError(MessageTable.DeviceNotSupportIC);
                    return;
                }
                var changeFw = deviceInfo.ChangeFirmware(binFile);
                if (changeFw.Item1)
                    return;
                if (changeFw.Item2)
                {
                    var updateInfo = UpdateDeviceInfo();
                    if (!updateInfo.Item1)
                        return;
                    deviceInfo = updateInfo.Item2;
                }
            }

            var action = new EepromProgramAction(deviceInfo.Device)
            {
                SetLanguage = RegistryService.Language
            };

            action.ActionStarted += b =>
            {
                OtpActionStarted(deviceInfo.Device);
                OtpActionStatus(string.Format(MessageTable.ExternalProgramming, ExternalMemoryType.EEPROM));
            };

            action.ActionEnded += OtpSingleActionEnded;
            action.ActionEnded += OtpActionEnded;
            action.LogMessageEvent += OtpActionStatus;
            action.Execute(binFile, config);

        }
        internal void EepromVerify(IDevice device, absBinFile binFile, WriterConfigData config)
        {
            var deviceInfo = DeviceFactory.GetDevice(device);
            if (!deviceInfo.SupportEeprom)
            {
                MessageBoxService.ShowError(MessageTable.NotSupportEeprom);
                return;
            }
            // The rule from EepromProgram applies here too: a plain bin is refused unless custom
            // EEPROM is enabled in the config.
            if (binFile != null && !binFile.IsEepromPackFile && !config.EnableCustomEEPROM)
            {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                return;
            }

            if (!CheckDeviceAndBin(device, binFile))
                return;
            deviceInfo.ShowMessageEvent += (s) =>
            {
                var result = MessageBoxService.ShowYesNo(s);
                return result == MessageBoxResult.Yes;
            };
            if (binFile != null)
            {
                if (!DeviceHelp.IsDeviceEnumSupports(deviceInfo.Device, binFile.Chip.ChipFamily))
                {
                    MessageBoxService.ShowError(MessageTable.DeviceNotSupportIC);
                    return;
                }
                var changeFw = deviceInfo.ChangeFirmware(binFile);
                if (changeFw.Item1)
                    return;
                if (changeFw.Item2)
                {
                    var updateInfo = UpdateDeviceInfo();
                    if (!updateInfo.Item1)
                        return;
                    deviceInfo = updateInfo.Item2;
                }
            }

            var action = new EepromVerifyAction(deviceInfo.Device)
            {
                SetLanguage = RegistryService.Language
            };

            action.ActionStarted += b =>
            {
                OtpActionStarted(deviceInfo.Device);
                OtpActionStatus(string.Format(MessageTable.ExternalVerifying, ExternalMemoryType.EEPROM));
            };

            action.ActionEnded += OtpSingleActionEnded;
            action.ActionEnded += OtpActionEnded;
            action.LogMessageEvent += OtpActionStatus;
            action.Execute(binFile, config);
        }
        #endregion

        #region Private Functions

        private void OtpDownload(IWriter_Device deviceInfo, absBinFile binFile, WriterConfigData configData)
        {
            // With external memory actions enabled, the bin's pack type must be supported by the
            // writer. An SPI pack needs SPI support and an EEPROM pack needs EEPROM support.
            if (configData.DeviceAction.ExternalMemoryAction.Enable)
            {
                if (binFile.IsSpiFlashPackFile && !deviceInfo.SupportSpiFlash)
                {
                    MessageBoxService.ShowError(MessageTable.NotSupportSPIFlash);
                    return;
                }
                if (binFile.IsEepromPackFile && !deviceInfo.SupportEeprom)
                {
                    MessageBoxService.ShowError(MessageTable.NotSupportEeprom);
                    return;
                }
            }
            if (!binFile.IsSupportOtp)
            {
                MessageBoxService.ShowError(MessageTable.BIN_FILE_WITHOUT_OTP);
                return;
            }
            if (BinFileUtility.IsWritingTime(binFile) && !deviceInfo.SupportWritingTimes)
            {
                MessageBoxService.ShowWarning(MessageTable.NOT_SUPPORT_WRITING_TIMES);
                return;
            }

            // May open the OTP body dialog. A false Result means the device cannot take the chip
            // family or the user cancelled, and the error has already been shown where one
            // applies.
            var selectOtp = SelectedOtp(deviceInfo, binFile);
            if (!selectOtp.Result)
                return;
            // A null support result places no restriction. Only a result with Support false stops
            // the download.
            var supportResult = deviceInfo.SupportOtpBody(selectOtp.TargetOtp);
            if (supportResult != null)
            {
                if (!supportResult.Support)
                {
                    MessageBoxService.ShowError(supportResult.NotSupportErrorMsg(selectOtp.TargetOtp.Id).Messages);
                    return;
                }
            }

            // The OTP buffer is built for the chosen body id and revision with the current config.
            // On failure the reason goes to the status area in error colour instead of a message
            // box.
            var buffer = binFile.GetOtpBuffer(selectOtp.TargetOtp.Id, selectOtp.TargetOtp.Revision, configData);
            if (!buffer.Ok)
            {
                OtpActionStatus(string.Empty);
                OtpActionStatus(binFile.BufferErrorMessage(buffer, selectOtp.TargetOtp), true);
                return;
            }

            if (!BinFileUtility.CheckLicenseRule(binFile, selectOtp.TargetOtp))
            {
                MessageBoxService.ShowError(MessageTable.CyberonVrError);
                return;
            }

            // The free-sample check runs only before the first successful download in this
            // service. Once BinFileDownloaded is true it is skipped.
            if (BinFileUtility.IsFreeSampleDownload(binFile, selectOtp.TargetOtp) && !BinFileDownloaded)
            {
                if (!deviceInfo.SupportFreeSample)
                {
                    MessageBoxService.ShowError(MessageTable.NotSupportFreeSample);
                    return;
                }
                var freeSampleMessage = binFile.FreeSampleMessage;
                if (freeSampleMessage.Item1)
                    MessageBoxService.ShowMessage(MessageType.Information, freeSampleMessage.Item2);
            }

            // Cancelling the IR code dialog stops the download. Confirming it writes the chosen
            // value into configData before the action runs.
            if (binFile.SupportIrSelectedCode)
            {
                var viewModel = new IrSelectedCodeListViewModel(configData.IRSelectedCode);
                var result = DialogService.ShowDialog<IrSelectedCodeList>(this, viewModel);
                if (result == true)
                {
                    configData.IRSelectedCode = viewModel.IrSelectedCodeValue;
                }
                else
                {
                    return;
                }
            }

            if (!PwmAntiNoise(binFile, configData, selectOtp))
                return;

            // The LVR answer is stored in configData. Any answer other than Yes sets
            // IsDefaultLVRVoltage to false.
            var showLvr = binFile.ShowLvrQuestion(selectOtp.TargetOtp);
            if (showLvr.Item1)
            {
                var result = MessageBoxService.ShowYesNo(string.Format(MessageTable.LvrQuestion, showLvr.Item2.GetDescription()));
                configData.IsDefaultLVRVoltage = (result == MessageBoxResult.Yes);
            }

            var message = binFile.ShowOtpWarningMessage(selectOtp.TargetOtp);
            // A non-empty warning with Item2 set needs a Yes to continue. Without Item2 it is
            // shown as a plain warning and the download goes on.
            if (!string.IsNullOrEmpty(message.Item1))
            {
                if (message.Item2)
                {
                    if (MessageBoxService.ShowYesNo(message.Item1) != MessageBoxResult.Yes)
                        return;
                }
                else
                {
                    MessageBoxService.ShowWarning(message.Item1);
                }
            }

            if (!DownloadBinWithActionForm(deviceInfo.Device, configData))
                return;

            var actionSetting = ConvertWriterActionSetting(configData);
            if (BugCheckList.CheckBugList((int)deviceInfo.Device.GetDeviceEnum(), selectOtp.TargetOtp.Id, binFile, actionSetting))
                return;

            if (!CheckCanDownloadNy3Pb(binFile))
                return;

            // The second argument is true. Only Item2 is looked at here, and a switched firmware
            // leads to a refreshed device info or a stop.
            if (deviceInfo.ChangeFirmware(binFile, true).Item2)
            {
                var updateInfo = UpdateDeviceInfo();
                if (!updateInfo.Item1)
                    return;
                deviceInfo = updateInfo.Item2;
            }

            // Buzzer and display settings from the registry are pushed to writers that support it
            // before the download action starts.
            if (deviceInfo.SupportDownloadWriterSetting)
            {
                deviceInfo.SetBuzzerSwitch(RegistryService.NY8WriterBuzzer);
                deviceInfo.SetWriterDisplaySwitch(RegistryService.WriterDisplay);
            }

            var action = new OtpDownloadAction(deviceInfo.Device, selectOtp)
            {
                SetLanguage = RegistryService.Language,
                EngineerMode = ApplicationInfo.QuanenoInternalEngineerMode
            };

            action.ActionStarted += b =>
            {
                OtpActionStarted(deviceInfo.Device);
                OtpActionStatus(DownloadText(deviceInfo.Device.DeviceName, configData.DeviceAction));
            };

            action.ActionEnded += OtpSingleActionEnded;
            action.ActionEnded += OtpActionEnded;
            action.LogMessageEvent += OtpActionStatus;
            action.Execute(binFile, configData);
        }

        private void OtpWrite(IWriter_Device deviceInfo, absBinFile binFile, WriterConfigData configData)
        {
            if (configData.DeviceAction.ExternalMemoryAction.Enable)
            {
                if (binFile.IsSpiFlashPackFile && !deviceInfo.SupportSpiFlash)
                {
                    MessageBoxService.ShowError(MessageTable.NotSupportSPIFlash);
                    return;
                }
                if (binFile.IsEepromPackFile && !deviceInfo.SupportEeprom)
                {
                    MessageBoxService.ShowError(MessageTable.NotSupportEeprom);
                    return;
                }
            }
            // isDownload becomes true only when the first-download checks below are run and
            // passed. It then tells OtpWriteAction and the buzzer/display step that this write
            // also downloads.
            var isDownload = false;
            var chipDeviceAction = configData.DeviceAction.ChipAction;
            var externalMemoryDeviceAction = configData.DeviceAction.ExternalMemoryAction;
            if (chipDeviceAction.Program || chipDeviceAction.Verify)
            {
                if (binFile == null || binFile.Chip.ChipFamily == ChipFamily.None)
                {
                    MessageBoxService.ShowError(MessageTable.NO_BIN_FILE);
                    return;
                }
            }

            if (!chipDeviceAction.Enable && !externalMemoryDeviceAction.Enable)
            {
                MessageBoxService.ShowError(MessageTable.AUTO_WITHOUT_ACTION);
                return;
            }

            // If the target body cannot be read, a firmware change is tried and, after a refresh,
            // the read is repeated. Example: the first read fails, ChangeFirmware gives Item2
            // true, and the device is refreshed and read again.
            var result = GetTargetOtp(deviceInfo.Device, out var otp);
            if (!result.Success)
            {
                var changeFw = deviceInfo.ChangeFirmware(binFile);
                if (changeFw.Item1)
                    return;
                if (changeFw.Item2)
                {
                    var updateInfo = UpdateDeviceInfo();
                    if (!updateInfo.Item1)
                        return;
                    deviceInfo = updateInfo.Item2;
                    result = GetTargetOtp(deviceInfo.Device, out otp);
                }
            }

            if (!result.Success)
            {
                MessageBoxService.ShowError(result.Messages);
                return;
            }

            var selectOtp = new OtpSelectResult(true, true, otp);

            // The full download checks run only when Program or Verify is selected and no download
            // has succeeded yet. After a successful download, later writes go straight to the
            // action form.
            if (chipDeviceAction.Program || chipDeviceAction.Verify)
            {
                if (!BinFileDownloaded)
                {
                    var supportResult = deviceInfo.SupportOtpBody(otp);
                    if (supportResult != null)
                    {
                        if (!supportResult.Support)
                        {
                            MessageBoxService.ShowError(supportResult.NotSupportErrorMsg(otp.Id).Messages);
                            return;
                        }
                    }
                    if (binFile.DownloadWritingTimesLimit)
                    {
                        MessageBoxService.ShowError(MessageTable.NeedWritingTimes);
                        return;
                    }
                    if (BinFileUtility.IsWritingTime(binFile) && !deviceInfo.SupportWritingTimes)
                    {
                        MessageBoxService.ShowWarning(MessageTable.NOT_SUPPORT_WRITING_TIMES);
                        return;
                    }
                    if (!CheckRemainWritingTime(deviceInfo.Device, true))
                        return;

                    var buffer = binFile.GetOtpBuffer(otp.Id, otp.Revision, configData);
                    if (!buffer.Ok)
                    {
                        OtpActionStatus(string.Empty);
                        OtpActionStatus(binFile.BufferErrorMessage(buffer, selectOtp.TargetOtp), true);
                        return;
                    }

                    if (!BinFileUtility.CheckLicenseRule(binFile, selectOtp.TargetOtp))
                    {
                        MessageBoxService.ShowError(MessageTable.CyberonVrError);
                        return;
                    }
                    if (BinFileUtility.IsFreeSampleDownload(binFile, selectOtp.TargetOtp))
                    {
                        if (!deviceInfo.SupportFreeSample)
                        {
                            MessageBoxService.ShowError(MessageTable.NotSupportFreeSample);
                            return;
                        }
                        var freeSampleMessage = binFile.FreeSampleMessage;
                        if (freeSampleMessage.Item1)
                            MessageBoxService.ShowMessage(MessageType.Information, freeSampleMessage.Item2);
                    }

                    if (!PwmAntiNoise(binFile, configData, selectOtp))
                        return;

                    var showLvr = binFile.ShowLvrQuestion(selectOtp.TargetOtp);
                    if (showLvr.Item1)
                    {
                        var dResult = MessageBoxService.ShowYesNo(string.Format(MessageTable.LvrQuestion, showLvr.Item2.GetDescription()));
                        configData.IsDefaultLVRVoltage = (dResult == MessageBoxResult.Yes);
                    }

                    var message = binFile.ShowOtpWarningMessage(selectOtp.TargetOtp);
                    if (!string.IsNullOrEmpty(message.Item1))
                    {
                        if (message.Item2)
                        {
                            if (MessageBoxService.ShowYesNo(message.Item1) != MessageBoxResult.Yes)
                                return;
                        }
                        else
                        {
                            MessageBoxService.ShowWarning(message.Item1);
                        }
                    }

                    isDownload = true;
                }
            }

            if (!WriteBinWithActionForm(deviceInfo.Device, configData))
                return;

            var actionSetting = ConvertWriterActionSetting(configData);
            if (BugCheckList.CheckBugList((int)deviceInfo.Device.GetDeviceEnum(), selectOtp.TargetOtp.Id, binFile, actionSetting))
                return;

            if (isDownload && deviceInfo.SupportDownloadWriterSetting)
            {
                deviceInfo.SetBuzzerSwitch(RegistryService.NY8WriterBuzzer);
                deviceInfo.SetWriterDisplaySwitch(RegistryService.WriterDisplay);
            }

            var action = new OtpWriteAction(deviceInfo.Device, selectOtp, isDownload)
            {
                SetLanguage = RegistryService.Language,
            };

            // OtpSingleActionEnded is not subscribed here, so a write posts no OK status line of
            // its own.
            action.ActionStarted += OtpActionStarted;
            action.ActionEnded += OtpActionEnded;
            action.LogMessageEvent += OtpActionStatus;
            action.Execute(binFile, configData);
        }

        private void OtpRollingCodeProcess(IDevice activeDevice, WriterConfigData configData)
        {
            // A missing config or disabled rolling code is reported as NO_BIN_FILE, since this
            // path runs only when no bin is loaded.
            if (configData == null || !configData.RollingCode.Enable)
            {
                MessageBoxService.ShowError(MessageTable.NO_BIN_FILE);
                return;
            }

            // Passes rollingCodeOnly true, which sets ProgramRollingCodeOnly on the chip action
            // before the form is shown.
            if (!DownloadBinWithActionForm(activeDevice, configData, true))
                return;

            var rollingCodeActionMode = configData.DeviceAction.ChipAction.Mode;

            var action = new OtpRollingCodeAction(activeDevice)
            {
                SetLanguage = RegistryService.Language,
            };

            action.ActionStarted += b =>
            {
                OtpActionStarted(activeDevice);
                OtpActionStatus(string.Format(MessageTable.DwonloadRollingCodeSetting, rollingCodeActionMode, activeDevice.DeviceName));
            };

            action.ActionEnded += OtpSingleActionEnded;
            action.ActionEnded += OtpActionEnded;
            action.LogMessageEvent += OtpActionStatus;
            action.Execute(null, configData);
        }

        private void SpiDownload(IWriter_Device deviceInfo, absBinFile binFile, WriterConfigData configData)
        {
            if (!deviceInfo.SupportSpiFlash)
            {
                MessageBoxService.ShowError(MessageTable.NotSupportSPIFlash);
                return;
            }


            if (!DownloadBinWithActionForm(deviceInfo.Device, configData))
                return;

            var action = new SpiDownloadAction(deviceInfo.Device)
            {
                SetLanguage = RegistryService.Language,
                EngineerMode = ApplicationInfo.QuanenoInternalEngineerMode
            };

            action.ActionStarted += b =>
            {
                OtpActionStarted(deviceInfo.Device);
                OtpActionStatus(DownloadText(deviceInfo.Device.DeviceName, configData.DeviceAction));
            };

            action.ActionEnded += OtpSingleActionEnded;
            action.ActionEnded += OtpActionEnded;
            action.LogMessageEvent += OtpActionStatus;
            action.Execute(binFile, configData);
        }

        private void SpiWrite(IWriter_Device deviceInfo, absBinFile binFile, WriterConfigData configData)
        {
            // A null bin returns without any message.
            if (binFile == null)
                return;

            if (!deviceInfo.SupportSpiFlash)
            {
                MessageBoxService.ShowError(MessageTable.NotSupportSPIFlash);
                return;
            }
            if (!configData.DeviceAction.ExternalMemoryAction.Enable)
            {
                MessageBoxService.ShowError(MessageTable.AUTO_WITHOUT_ACTION);
                return;
            }
            if (!WriteBinWithActionForm(deviceInfo.Device, configData))
                return;

            var action = new SpiWriteAction(deviceInfo.Device)
            {
                SetLanguage = RegistryService.Language
            };

            // Before the first successful download, the writing times are checked with enforce
            // false and showError true, and the action is told to download as well.
            if (!BinFileDownloaded)
            {
                if (!CheckRemainWritingTime(deviceInfo.Device, true, false, true))
                    return;
                action.ExecuteDownloading = true;
            }

            action.ActionStarted += OtpActionStarted;
            action.ActionEnded += OtpActionEnded;
            action.LogMessageEvent += OtpActionStatus;
            action.Execute(binFile, configData);
        }

        /// <summary>
        /// Returns false after showing one error. A bin whose chip family is None is treated the
        /// same as no bin.
        /// </summary>
        private static bool CheckDeviceAndBin(IDevice device, IBinFile binFile)
        {
            if (device == null)
            {
                MessageBoxService.ShowError(MessageTable.OTP_WRITER_NOT_CONNECTED);
                return false;
            }

            if (binFile == null || binFile.Chip.ChipFamily == ChipFamily.None)
            {
                MessageBoxService.ShowError(MessageTable.NO_BIN_FILE);
                return false;
            }

            return true;
        }

        private static string DownloadText(string deviceName, DeviceAction deviceAction)
        {
            // The action mode text and the device name are formatted into the downloading message.
            // The name is passed through the resource helper's Replace first.
            return string.Format(MessageTable.Downloading, deviceAction.ShowActionMode(),
                ResourceHelp.ResourceHelper().Replace(deviceName));
        }

        private static IDeviceResult GetTargetOtp(IDevice device, out Otp otp)
        {
            // otp is preset to the NA body so the out value is set on every path. A device that is
            // not an IOTPDevice gets a failed TARGET_NOT_READ result.
            otp = OtpManager.GetBody(OtpId.NA);

            if (device is IOTPDevice otpDevice)
            {
                return otpDevice.GetChip(out otp);
            }

            return new DeviceResult(MessageCode.TARGET_NOT_READ, device.DeviceName, false);
        }

        /// <summary>
        /// Order: the chip family must be supported, then a body read from the device wins (flags
        /// true, true). Next comes an earlier once-only choice, then the dialog for multi-OTP bins
        /// on writers that cannot mix chips. Otherwise the bin's recommended body is used, falling
        /// back to its unknown default when the recommended id is NA. Only the device-read case
        /// sets the second flag.
        /// </summary>
        private OtpSelectResult SelectedOtp(IWriter_Device deviceInfo, absBinFile binfile)
        {
            var result = OtpManager.GetBody(OtpId.NA);
            if (!DeviceHelp.IsDeviceEnumSupports(deviceInfo.Device, binfile.Chip.ChipFamily))
            {
                MessageBoxService.ShowMessage(MessageTable.DeviceNotSupportIC);
                return new OtpSelectResult(false, false, result);
            }
            
            var deviceResult = GetTargetOtp(deviceInfo.Device, out var deviceOtp);
            if(deviceResult.Success)
            {
                return new OtpSelectResult(true, true, deviceOtp);
            }

            //已選過
            if (CheckSelectedBodyOnceTime(binfile))
            {
                return new OtpSelectResult(true, false, CurretBinSelectedBody);
            }

            if (binfile.IsSelectMultiOtp && !deviceInfo.SupportMixedChipDownload(binfile))
            {
                var viewModel = new OtpSelectViewModel(binfile, deviceInfo.Device);
                var dialogResult = DialogService.ShowDialog<OtpSelectView>(this, viewModel);
                if (dialogResult != true)
                {
                    // A cancelled dialog returns Result false and leaves CurretBinSelectedBody
                    // unchanged.
                    return new OtpSelectResult(false, false, viewModel.TargetBody);
                }
                result = viewModel.TargetBody;
                SelectedBody = true;
            }
            else
            {
                var otp = OtpManager.GetBody(binfile.BaseRecommendedOTP);
                result = (otp.Id == OtpId.NA) ? OtpManager.GetBody(binfile.UnknownDefaultOtpId) : otp;
            }
            CurretBinSelectedBody = result;
            return new OtpSelectResult(true, false, result);
        }
        private bool CheckSelectedBodyOnceTime(absBinFile binfile)
        {
            // Reuse needs both bin flags. For any other bin the body is chosen again on each call.
            if (binfile.SelectBodyShowOnceTime && binfile.IsSelectMultiOtp)
                return SelectedBody;
            return false;
        }
        private bool DownloadBinWithActionForm(IDevice device, WriterConfigData writerConfig, bool rollingCodeOnly = false)
        {
            // At least one of chip or external memory actions must be enabled.
            // ProgramRollingCodeOnly is then set on every call, which clears it back to false for
            // a normal download.
            if (!writerConfig.DeviceAction.ChipAction.Enable && !writerConfig.DeviceAction.ExternalMemoryAction.Enable)
            {
                MessageBoxService.ShowError(MessageTable.AUTO_WITHOUT_ACTION);
                return false;
            }
            writerConfig.DeviceAction.ChipAction.ProgramRollingCodeOnly = rollingCodeOnly;

            // The dialog is skipped when the registry remind setting is true and the action is
            // valid. An invalid action always shows the dialog and never updates that setting.
            // Only a dialog result of true lets the caller go on.
            if (RegistryService.OtpDownloadRemind && !writerConfig.DeviceAction.ActionInValid)
                return true;

            var viewModel = new OtpDownloadMgViewModel(true, writerConfig.DeviceAction, device);
            var result = DialogService.ShowDialog<OtpDownloadMessageBox>(this, viewModel);

            if (!writerConfig.DeviceAction.ActionInValid)
            {
                RegistryService.OtpDownloadRemind = viewModel.DisableRemindMessage;
            }
            return result == true;
        }
        /// <summary>
        /// Same as the download form, but the view model is built with false and OtpWriteRemind is
        /// used. There is no check for an empty action set here.
        /// </summary>
        private bool WriteBinWithActionForm(IDevice device, WriterConfigData writerConfig)
        {
            var isvalid = !writerConfig.DeviceAction.ActionInValid;
            if (RegistryService.OtpWriteRemind && isvalid)
                return true;

            var viewModel = new OtpDownloadMgViewModel(false, writerConfig.DeviceAction, device);
            var result = DialogService.ShowDialog<OtpDownloadMessageBox>(this, viewModel);

            if (!writerConfig.DeviceAction.ActionInValid)
            {
                RegistryService.OtpWriteRemind = viewModel.DisableRemindMessage;
            }
            return result == true;
        }

        private static bool CheckCanDownloadNy3Pb(IBinFile binfile)
        {
            // Only NY3Pb bins are examined. Every other family passes.
            if (binfile.Chip.ChipFamily != ChipFamily.NY3Pb)
                return true;

            foreach (var pinOption in binfile.GetPins<KeyValuePair<PinType, IOption>>())
            {
                // Only the first Busy pin is looked at, because every path inside this block
                // breaks or returns. The user is asked only when that pin is an output set to
                // AlwaysHigh or PseudoOutputMode, and No blocks the download.
                if (pinOption.Key == PinType.Busy)
                {
                    if (!pinOption.Value.TryGetOption(OptionItem.Mode, out Option<PinType> pinType))
                        break;

                    if (!pinOption.Value.TryGetOption(OptionItem.IoMode, out Option<PinIoModeType> ioMode))
                        break;
                            
                    if (ioMode.Value != PinIoModeType.Output)
                        break;

                    if (!pinOption.Value.TryGetOption(OptionItem.OutputMode, out Option<PinOutputType> outputType))
                        break;

                    if (outputType.Value != PinOutputType.AlwaysHigh && outputType.Value != PinOutputType.PseudoOutputMode)
                        break;

                    if (MessageBoxService.ShowYesNo(string.Format(MessageTable.NOT_SUPPORT_STOP_BUSY_HIGH, pinType.Text, outputType.Text)) == MessageBoxResult.No)
                        return false;
                    break;
                }
            }

            return true;
        }
        private static bool CheckOtpAndBinChecksum(IDevice device, IBinFile binfile)
        {
            // Devices that cannot read the writer config pass unchecked.
            var supportResult = (device as IReadOtpDevice);
            if (supportResult == null)
                return true;

            OtpWriterConfigData config;
            IDeviceResult result;
            try
            {
                result = supportResult.ReadOtpWriterConfig(out config); 
            }
            catch (Exception)
            {
                MessageBoxService.ShowWarning(MessageTable.DEVICE_READ_ERROR);
                return false;
            }

            if (!result.Success)
            {
                MessageBoxService.ShowWarning(result.Messages);
                return false;
            }

            if (config == null)
            {
                MessageBoxService.ShowWarning(MessageTable.DEVICE_READ_ERROR);
                return false;
            }

            // Ordinal, case-insensitive comparison, so "ab12" and "AB12" count as equal.
            if (!string.Equals(config.CodeChecksum, binfile.Checksum, StringComparison.OrdinalIgnoreCase))
            {
                MessageBoxService.ShowError(MessageTable.BIN_IN_DEVICE_NOT_MATCH);
                return false;
            }
            return true;
        }

        private bool PwmAntiNoise(absBinFile binFile, ConfigData configData, OtpSelectResult selectOtp)
        {
            // The anti-noise dialog is skipped when the bin does not support it, when it comes
            // from the matching tool id with an application version where CompareTo(3, 72) is not
            // negative, or when the chosen body cannot change it. Cancelling the dialog returns
            // false.
            if (!binFile.SupportPwmAntiNoise)
                return true;
            if (binFile.ApplicationName == ToolId.MTK_Audio_Writer.GetDescription() && binFile.ApplicationVersion.CompareTo(3, 72) >= 0)
                return true;
            if (!ChipInformationService.SupportPWMAntiNoiseChange(selectOtp.TargetOtp))
                return true;

            var viewModel = new PowerCableViewModel(selectOtp.TargetOtp, configData.PWMAntiNoise);
            var result = DialogService.ShowDialog<PowerCableView>(this, viewModel);

            if (result == true)
            {
                configData.PWMAntiNoise = viewModel.DecibelValue;
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Devices without writing-time support pass. A readable device with a CP download id
        /// passes, with an optional CP recall. A license id, or enforce, returns the recall result.
        /// A plain download-time id asks the user and returns true whatever the recall does. A
        /// supporting device that cannot read writing times is refused.
        /// </summary>
        internal bool CheckRemainWritingTime(IDevice device, bool doCpRecall, bool enforce = false, bool showError = true)
        {
            if (!DeviceFactory.GetDevice(device).SupportWritingTimes)
                return true;

            if (device is IReadOtpDevice readDevice)
            {
                var result = readDevice.ReadOtpWritingTimes(out var writingTimes);
                if (!result.Success)
                {
                    if (showError)
                    {
                        MessageBoxService.ShowWarning(result.Messages);
                    }
                    return false;
                }

                if (writingTimes.IsCpDownloadId)
                {
                    if(doCpRecall)
                        ExecuteRecallCpWritingTimes(readDevice);
                    return true;
                }

                if (writingTimes.IsLicense || enforce)
                {
                    return ExecuteRecallWritingTimes(device, writingTimes);
                }
                else if (writingTimes.HasDownloadTimeId)
                {
                    // The recall result is ignored here, so declining or a failed recall still
                    // lets the command go on.
                    if (MessageBoxService.ShowYesNo(MessageTable.RecallWriteTime) == MessageBoxResult.Yes)
                        ExecuteRecallWritingTimes(device, writingTimes);
                    return true;
                }
                else
                {
                    return true;
                }
            }
            MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
            return false;
        }
        private bool ExecuteRecallCpWritingTimes(IReadOtpDevice readOtpDevice)
        {
            OtpActionStatus(string.Empty);

            if(readOtpDevice == null)
                return false;

            if (!(readOtpDevice is IEraseWriterConfig erase))
            {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                return false;
            }

            // Only on a successful read are the CP download log and upload data copied to the
            // registry and the writer config erased. A CP-mismatch error is shown, and other
            // failures only return false.
            var result = readOtpDevice.ReadOtpWriterConfig(out var config);
            if (result.Success)
            {
#pragma warning disable CA1416  
                CpDataService.SetDownloadDataToRegistry(config.WritingTimesInfo.CpDownloadLogText);
                CpDataService.SetUploadDataToRegistry(config, readOtpDevice as IDeviceInfo);
#pragma warning restore CA1416
                erase.EraseWriterConfig();
                return true;
            }

            if (result.ErrorCode == MessageCode.USER_UPGRADE_CONFIGURATION_NOT_MATCH_CP)
            {
                MessageBoxService.ShowError(result.Messages);
            }
            return false;
        }
        private bool ExecuteRecallWritingTimes(IDevice device, IWritingTimes writingTimes)
        {
            OtpActionStatus(string.Empty);

            if (writingTimes == null)
                return false;

            if (!(device is IEraseWriterConfig erase))
            {
                MessageBoxService.ShowError(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                return false;
            }

            if (!writingTimes.HasDownloadTimeId)
            {
                MessageBoxService.ShowError(MessageTable.NO_WRITING_TIME);
                return false;
            }

            var action = new WritingTimeAction();            
            var result = RecallWritingTime(action, writingTimes, erase);

            // A failed server link shows the error in the status area and an error box, and
            // returns false.
            if (!result.LinkServerOk)
            {
                OtpActionStatus(result.ErrorMessage, true);
                MessageBoxService.ShowMessage(MessageType.Error, MessageTable.RecallTimesLinkFail);
                return false;
            }

            if (result.Success)
            {
                var isLicense = writingTimes.IsLicense;
                // If charging the server license fails, the recalled times are shown as
                // non-license.
                if (!BinFileUtility.ChargeLicense(writingTimes.ServerLicenseId))
                {
                    isLicense = false;
                }
                action.ShowRecallWritingTimes(isLicense);
            }
            else
            {
                // An unlock result counts as success for the caller. Any message is shown as plain
                // information.
                if (result.WriterUnlock)
                {
                    if (!string.IsNullOrEmpty(result.ErrorMessage))
                        MessageBoxService.ShowMessage(result.ErrorMessage);
                    return true;
                }
                MessageBoxService.ShowError(result.ErrorMessage);
            }

            return result.Success;
        }

        private RecallWritingTimeResult RecallWritingTime(IWritingTimeAction writingTimeAction, IWritingTimes writingTimes, IEraseWriterConfig eraseWriter)
        {
           
            // The server work runs on a BackgroundWorker while the connecting dialog is shown
            // modally. The completion handler runs on the UI thread, closes the dialog and stores
            // the result, so result is set when ShowDialog returns.
            var internet = new InternetConnecting(true);
            RecallWritingTimeResult result = null;
            var worker = new BackgroundWorker();
            worker.DoWork += (sender, args) =>
            {
                var returnProcess = WritingTimeDeviceActionService.RecallWritingTimeProcess(writingTimeAction, writingTimes, eraseWriter);
                args.Result = returnProcess;
            };
            worker.RunWorkerCompleted += (sender, args) =>
            {
                internet.Close();
                result = (RecallWritingTimeResult) args.Result;
            };
            worker.RunWorkerAsync();
            internet.ShowDialog();
            return result;
        }

        private static void OutputFdbFile(absBinFile binFile, Ev ev, Otp otp)
        {
            if (!ApplicationInfo.QuanenoInternalEngineerMode)
                return;

            try
            {
                // The output sits next to the bin with the extension changed. Example: "x.bin"
                // becomes "x.fdb".
                var outputPath = Path.ChangeExtension(binFile.FilePath, ".fdb");
                // Protected access rules stop a non-administrator. The exception is caught below
                // and reported as an output failure.
                if (SystemInfo.AreAccessRulesProtected(outputPath))
                {
                    if (!SystemInfo.IsUserAdministrator)
                    {
                        throw new Exception(string.Format(MessageTable.CREATE_FILE_DENIED, outputPath));
                    }
                }

                if (File.Exists(outputPath))
                {
                    File.Delete(outputPath);
                }

                BinBufferResult buffer = null;

                // An EV buffer is built unless the id is EOTP. A valid OTP body then replaces it,
                // so the OTP buffer wins when both are present. Rolling code is disabled in the
                // temporary config.
                if (ev != null && ev.Id != EvId.EOTP)
                {
                    buffer = binFile.GetEvBuffer(ev.Id, ev.Revision,
                        new WriterConfigData(default(CancellationToken))
                        {
                            RollingCode = { Enable = false }
                        });
                }

                if (otp != null && otp.Id != OtpId.NA)
                {
                    buffer = binFile.GetOtpBuffer(otp.Id, otp.Revision, new WriterConfigData(default(CancellationToken))
                    {
                        RollingCode = { Enable = false }
                    });
                }

                // No buffer, or a failed one, means nothing is written. An existing .fdb has
                // already been deleted by then.
                if (buffer == null || !buffer.Ok)
                    return;

                using (var bw = new BinaryWriter(new FileStream(outputPath, FileMode.Create, FileAccess.Write)))
                {
                    //write buffer
                    foreach (var data in buffer.Buffer)
                    {
                        bw.Write(data);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowError("Output .fdb file fail: " + ex.Message);
            }
        }
        private static bool PreviewMessageShow(FdbPreviewResult previewResult)
        {
            // Only Error stops the caller. WarningWithCheck stores today as the remind date when
            // the box's check is ticked. An unknown result type throws.
            switch (previewResult.ResultType)
            {
                case PreviewResultType.Ok:
                    break;
                case PreviewResultType.Error:
                    MessageBoxService.ShowError(previewResult.Message);
                    return true;
                case PreviewResultType.Warning:
                    MessageBoxService.ShowWarning(previewResult.Message);
                    break;
                case PreviewResultType.WarningWithCheck:
                    if (MessageBoxService.ShowMessage(MessageType.Warning, previewResult.Message, true, previewResult.RemindMessage))
                        RegistryService.RemindDate = DateTime.Today;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return false;
        }

        private static void CheckFirmwareVersion(IDevice device)
        {
            var deviceInfo = DeviceFactory.GetDevice(device);
            if (!deviceInfo.SupportCheckFirmwareVersion)
                return;
            // The stored version is read before the device refreshes its own. Example: stored 5,
            // device reports 6 after the update, so the user is told and, unless the debug setting
            // forbids downgrades and the device still exists, a manual update starts.
            var oldVersion = deviceInfo.CurrentFirmwareVersion;
            if (device is IUpdateFirmwareVersion dev)
                dev.UpdateFirmwareVersion();

            if (oldVersion < device.FirmwareVersion)
            {
                MessageBoxService.ShowMessage(ResourceHelp.ResourceHelper().Replace(MessageTable.CheckFirmwareVersion));
                if (DebugService.NoDowngradeFirmware())
                    return;
                if (device.DeviceExist)
                    (device as IUpdateFirmware)?.ManualUpdateFirmware(true);
            }
        }
        /// <summary>
        /// Returns false when the caller may go ahead. Devices whose info does not ask for lock
        /// checks pass at once. If the NXP lock or the lock for the device's type already reports
        /// IsLocked, or TryLock succeeds, the result is false. A failed TryLock shows its message
        /// when showMessage is set and returns true. A checked type that is neither NXP_PROGRAMMER
        /// nor a table key returns true with no message.
        /// </summary>
        internal bool DeviceIsLocked(IDevice device, bool showMessage = true)
        {
            if (!DeviceFactory.GetDevice(device).CheckDeviceLock)
                return false;
            
            string message = string.Empty;
            if (device.Type == DeviceType.NXP_PROGRAMMER)
            {
                if (_nxplockInfo.IsLocked)
                {
                    return false;
                }
                var nxResult = _nxplockInfo.TryLock(OCCUPIED.NY3_LINK_1);
                if (nxResult.Success)
                {
                    return false;
                }
                message = nxResult.Message;
            }
            if (_nyDeviceLockDict.ContainsKey(device.Type))
            {
                var occupied = OCCUPIED.NY3_LINK_1;
                // SMART_WRITERC takes the lock under its own occupier value, and every other
                // listed type uses the NY3 link value.
                if(device.Type == DeviceType.SMART_WRITERC)
                {
                    occupied = OCCUPIED.SMART_WRITER_C_1;
                }

                var nyLockInfo = _nyDeviceLockDict[device.Type];
                if (nyLockInfo.IsLocked)
                {
                    return false;
                }
                var nyResult = nyLockInfo.TryLock(occupied);
                if (nyResult.Success)
                {
                    return false;
                }
                message = nyResult.Message;
            }
            if(showMessage && !string.IsNullOrEmpty(message))
                MessageBoxService.ShowError(message);

            return true;
        }
        /// <summary>
        /// Releases the NXP lock or the lock for the device's type. Devices without lock checks,
        /// and types with no lock here, are left alone.
        /// </summary>
        internal void DeviceLockRelease(IDevice device)
        {
            if (!DeviceFactory.GetDevice(device).CheckDeviceLock)
                return;

            if (device.Type == DeviceType.NXP_PROGRAMMER)
            {
                _nxplockInfo.Release();
                return;
            }
            if (_nyDeviceLockDict.ContainsKey(device.Type))
            {
                _nyDeviceLockDict[device.Type].Release();
                return;
            }

        }

        /// <summary>
        /// Returns true only for an NX programmer that has an EV chip, or when the FDB screen is
        /// selected, and only when this is not an FDB action. Example: an OTP command with no EV
        /// chip on the OTP screen raises the screen event with false and returns false. An FDB
        /// action with an EV chip raises it with true and still returns false.
        /// </summary>
        internal bool CheckNxProgrammerChip(IDevice device, bool isFdbAction = false)
        {
            if (device.Type != DeviceType.NXP_PROGRAMMER)
                return false;

            if (!(device is NxProgrammer nxDevice))
                return false;
            
            if (HasNX1EVChip(device) || RegistryService.IsFdbScreen)
            {
                SetNxProgrammerScreenEvent?.Invoke(nxDevice, true);
                return !isFdbAction;
            }
            else
            {
                if (!isFdbAction && !RegistryService.IsFdbScreen)
                {
                    SetNxProgrammerScreenEvent?.Invoke(nxDevice, false);
                    return false;
                }
                SetNxProgrammerScreenEvent?.Invoke(nxDevice, RegistryService.IsFdbScreen);
            }
            return false;
        }

        internal bool HasNX1EVChip(IDevice device)
        {
            if (device.Type != DeviceType.NXP_PROGRAMMER)
                return false;

            if (!(device is NxProgrammer nxDevice))
                return false;
            var result = false;
            try
            {
                // A lock held elsewhere makes this return true, which CheckNxProgrammerChip treats
                // like an EV chip being present. The finally block releases the lock on every
                // path, including that one.
                if (DeviceIsLocked(nxDevice))
                    return true;

                // Power is switched according to the screen setting before HasEvChip is read. Any
                // exception gives false.
                nxDevice.PowerSwitch(RegistryService.IsFdbScreen);
                result = GetNxpEvChip(nxDevice);
            }
            catch (Exception)
            {
                result = false;
            }
            finally
            {
                DeviceLockRelease(nxDevice);
            }

            return result;
        }

        private static bool GetNxpEvChip(NxProgrammer nxDevice)
        {
            if (nxDevice == null)
                return false;

            // Reads HasEvChip up to two times and returns true as soon as one read is true.
            for (var i = 0; i < 2; i++)
            {
                if (nxDevice.HasEvChip)
                    return true;
            }
            return false;
        }

        private static bool CheckCpSmartWriterDeviceID(IDevice device)
        {
            try
            {
                // Devices without device info are not matched. Ids in the test list are not
                // matched even if they also appear in the supported list. Any exception counts as
                // no match.
                if (!(device is IDeviceInfo info))
                    return false;

                var id = info.GetDeviceID();
                if (CpDataService.SmartWriterTestDeviceIDList.Contains(id))
                    return false;
                return CpDataService.SupportSmartWriterDeviceIDList.Contains(id);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Flattens the chip, external memory, rolling code and writing-time flags into the setting
        /// object that the bug check list compares against.
        /// </summary>
        private WriterActionSetting ConvertWriterActionSetting(WriterConfigData writerConfigData)
        {
            var action = writerConfigData.DeviceAction;
            return new WriterActionSetting()
            {
                ChipEnable = action.ChipAction.Enable,
                MtpErase = action.ChipAction.MtpErase,
                ChipBlankCheck = action.ChipAction.BlankCheck,
                ChipProgram = action.ChipAction.Program,
                ChipVerify = action.ChipAction.Verify,
                ChipProtect = action.ChipAction.Protect,
                ExtMemEnable = action.ExternalMemoryAction.Enable,
                ExtMemErase = action.ExternalMemoryAction.Erase,
                ExtMemBlankCheck = action.ExternalMemoryAction.BlankCheck,
                ExtMemProgram = action.ExternalMemoryAction.Program,
                ExtMemVerify = action.ExternalMemoryAction.Verify,
                RollingCodeEnable = writerConfigData.RollingCode.Enable,
                EnforceProgram = writerConfigData.EnforceProgram,
                IsSupportWritingTimes = writerConfigData.IsSupportWritingTimes
            };
        }

        internal void MultiDeviceDownload(IWriter_Device deviceInfo, absBinFile binFile, WriterConfigData configData)
        {
            // Multi-device download refuses bins with no OTP, with a writing-time server link,
            // with a free sample, or with rolling code enabled. Each refusal is shown as plain
            // information before any device check.
            if (!binFile.IsSupportOtp)
            {
                MessageBoxService.ShowError(MessageTable.BIN_FILE_WITHOUT_OTP);
                return;
            }
            if (BinFileUtility.WritingTimeServerLink(binFile))
            {
                MessageBoxService.ShowMessage(MessageTable.NOT_SUPPORT_WRITING_TIMES);
                return;
            }
            if (BinFileUtility.IsFreeSample(binFile))
            {
                MessageBoxService.ShowMessage(MessageTable.NotSupportFreeSample);
                return;
            }
            if (configData.RollingCode.Enable)
            {
                MessageBoxService.ShowMessage(MessageTable.NOT_SUPPORT_ROLLING_CODE);
                return;
            }

            GetDeviceAction?.Invoke(configData.DeviceAction);
            if (configData.DeviceAction.ActionInValid)
            {
                // The invalid-action message names ActiveDevice, not the device passed in.
                MessageBoxService.ShowMessage(string.Format(MessageTable.DownloadActionLabel2, ActiveDevice.DeviceName));
                return;
            }

            // The writer must be an IOTPDevice as well as support OTP writing, because the dialog
            // below gets the device cast to IOTPDevice.
            if (!(deviceInfo.Device is IOTPDevice _) || !deviceInfo.SupportOtpWriter)
            {
                MessageBoxService.ShowMessage(MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                return;
            }

            if (binFile != null && !DeviceHelp.IsDeviceEnumSupports(deviceInfo.Device, binFile.Chip.ChipFamily))
            {
                MessageBoxService.ShowError(MessageTable.DeviceNotSupportIC);
                return;
            }

            if (binFile.DownloadWritingTimesLimit)
            {
                MessageBoxService.ShowError(MessageTable.NeedWritingTimes);
                return;
            }

            if (configData.DeviceAction.ExternalMemoryAction.Enable)
            {
                if (binFile.IsSpiFlashPackFile && !deviceInfo.SupportSpiFlash)
                {
                    MessageBoxService.ShowError(MessageTable.NotSupportSPIFlash);
                    return;
                }
                if (binFile.IsEepromPackFile && !deviceInfo.SupportEeprom)
                {
                    MessageBoxService.ShowError(MessageTable.NotSupportEeprom);
                    return;
                }
            }
            
            var selectOtp = SelectedOtp(deviceInfo, binFile);
            if (!selectOtp.Result)
                return;
            var supportResult = deviceInfo.SupportOtpBody(selectOtp.TargetOtp);
            if (supportResult != null)
            {
                if (!supportResult.Support)
                {
                    MessageBoxService.ShowError(supportResult.NotSupportErrorMsg(selectOtp.TargetOtp.Id).Messages);
                    return;
                }
            }

            var buffer = binFile.GetOtpBuffer(selectOtp.TargetOtp.Id, selectOtp.TargetOtp.Revision, configData);
            if (!buffer.Ok)
            {
                OtpActionStatus(string.Empty);
                OtpActionStatus(binFile.BufferErrorMessage(buffer, selectOtp.TargetOtp), true);
                return;
            }

            if (binFile.SupportIrSelectedCode)
            {
               
                var viewModel = new IrSelectedCodeListViewModel(configData.IRSelectedCode);
                var result = DialogService.ShowDialog<IrSelectedCodeList>(this, viewModel);
                if (result == true)
                {
                    configData.IRSelectedCode = viewModel.IrSelectedCodeValue;
                }
                else
                {
                    return;
                }
            }

            if (!PwmAntiNoise(binFile, configData, selectOtp))
                return;


            var showLvr = binFile.ShowLvrQuestion(selectOtp.TargetOtp);
            if (showLvr.Item1)
            {
                var result = MessageBoxService.ShowYesNo(string.Format(MessageTable.LvrQuestion, showLvr.Item2.GetDescription()));
                configData.IsDefaultLVRVoltage = (result == MessageBoxResult.Yes);
            }

            var message = binFile.ShowOtpWarningMessage(selectOtp.TargetOtp);
            if (!string.IsNullOrEmpty(message.Item1))
            {
                if (message.Item2)
                {
                    if (MessageBoxService.ShowYesNo(message.Item1) != MessageBoxResult.Yes)
                        return;
                }
                else
                {
                    MessageBoxService.ShowWarning(message.Item1);
                }
            }

            // Unlike the other commands, no action object is built here. The multi-download dialog
            // takes over and its result is not used.
            var viewmodel = new MultiDownloadViewModel(deviceInfo.Device as IOTPDevice, binFile, configData, selectOtp.TargetOtp.Id);
            DialogService.ShowDialog<MultiDownloadView>(this, viewmodel);
        }

        private Tuple<bool, IWriter_Device> UpdateDeviceInfo()
        {
            var updated = false;
            IWriter_Device deviceInfo = null;
            var result = Tuple.Create(updated, deviceInfo);
            // An invisible borderless window is shown modally so the UI waits without blocking the
            // dispatcher, while the worker sleeps for two seconds to give the device time to come
            // back.
            var hiddenWindow = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Opacity = 0
            };
            var worker = new BackgroundWorker();
            worker.DoWork += (sender, args) =>
            {
                Thread.Sleep(2000);
            };
            worker.RunWorkerCompleted += (sender, args) =>
            {
                // The info is rebuilt from the current ActiveDevice. A missing info or a device
                // that no longer exists gives false with a busy error, otherwise true with the new
                // info.
                deviceInfo = DeviceFactory.GetDevice(ActiveDevice);
                if (deviceInfo == null || !deviceInfo.Device.DeviceExist)
                {
                    MessageBoxService.ShowError(MessageTable.DEVICE_BUSY);
                    result = Tuple.Create(false, deviceInfo);
                }
                else
                {
                    result = Tuple.Create(true, deviceInfo);
                }

                hiddenWindow.Close();
            };
            worker.RunWorkerAsync();
            hiddenWindow.ShowDialog();
            return result;
        }

        #endregion
    }
}
