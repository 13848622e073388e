/*
 * Tracks which USB programming devices are connected, and routes download and validation requests
 * to the right one. InitializeDeviceEvent subscribes private handlers to the static DeviceService
 * arrival and removal events. Those handlers fill or clear one property per device and raise a
 * matching Connected event with true or false. Download and ValidateDevice pick a device from the
 * DeviceType enum, read its property once into a local, and return an IDeviceResult. They return
 * null for unmapped types, and for downloads to a missing device. Dispose detaches the same
 * handlers and clears every device property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using System.Windows;
using Microsoft.Win32;
using Mp3Like.Dictionary;
using Mp3Like.Utils;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Gui;
using Quaneno.Mp3Like.Core.Dictionary;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Utils;
using Quaneno.Tools;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Web.Plugin;
using DeviceType = Quaneno.Mp3Like.Core.Enums.DeviceType;

namespace Mp3Like.Service
{
    public sealed partial class UsbDeviceService : IDisposable
    {
        /// <summary>
        /// Each Connected event is raised from a DeviceService handler, with true when that device
        /// arrives and false when it leaves. Subscribers run on whatever thread the library raises
        /// its events on.
        /// </summary>
        public event RomterConnectedEventHandler RomterConnected;
        public event QFdbConnectedEventHandler QFdbConnected;
        public event FdbConnectedEventHandler FdbConnected;
        public event OtpWriterConnectedEventHandler OtpWriterConnected;
        public event OtpWriterCConnectedEventHandler OtpWriterCConnected;
        public event NxProgrammerConnectedEventHandler NxProgrammerConnected;
        public event SmartWriterAConnectedEventHandler SmartWriterAConnected;
        /// <summary>
        /// Raised only while a download is running, because the forwarding handler is attached just
        /// for the length of each download call.
        /// </summary>
        public event ProgressValueChangedEventHandler ProgressValueChanged;

        /// <summary>
        /// Every connection delegate has the same shape: the sender is this service and the flag is
        /// the new connection state.
        /// </summary>
        public delegate void RomterConnectedEventHandler(object sender, bool isConnected);

        public delegate void QFdbConnectedEventHandler(object sender, bool isConnected);

        public delegate void FdbConnectedEventHandler(object sender, bool isConnected);

        public delegate void OtpWriterConnectedEventHandler(object sender, bool isConnected);

        public delegate void OtpWriterCConnectedEventHandler(object sender, bool isConnected);

        public delegate void NxProgrammerConnectedEventHandler(object sender, bool isConnected);

        public delegate void SmartWriterAConnectedEventHandler(object sender, bool isConnected);

        /// <summary>
        /// The value is the TotalValue taken from the library's progress arguments, passed on
        /// unchanged.
        /// </summary>
        public delegate void ProgressValueChangedEventHandler(object sender, int value);

        /// <summary>
        /// Used as the caption of the license error box raised from RecallWritingTimesEvent.
        /// DeviceIsLocked passes its own string literal to the lock, so changing this title does
        /// not change the lock name.
        /// </summary>
        public string ToolTitle { get; set; } = "MP3-Like";

        /// <summary>
        /// Each device property is null when that device is absent. It is set only by the arrival
        /// and removal handlers and by Dispose. Callers that read one should expect it to become
        /// null between calls.
        /// </summary>
        public NYRomter Romter { get; private set; }

        public QFDBWriter QFdb { get; private set; }

        public FDBWriter Fdb { get; private set; }

        public OTPWriter OtpWriter { get; private set; }

        public OTPWriterC OtpWriterC { get; private set; }

        public SmartWriterA SmartWriterA { get; private set; }

        public NxProgrammer NxProgrammer { get; private set; }


        /// <summary>
        /// Does no work; nothing is tracked until InitializeDeviceEvent has been called.
        /// </summary>
        public UsbDeviceService()
        {
        }


        /// <summary>
        /// The property is cleared before the event is raised, so handlers that read NxProgrammer
        /// already see null.
        /// </summary>
        private void DeviceService_NxProgramRemoved(NxProgrammer ice)
        {
            NxProgrammer = null;
            NxProgrammerConnected?.Invoke(this, false);
        }

        /// <summary>
        /// One library device object serves both NxProgrammerToFdb and NxProgrammerToOtp; it is
        /// stored in this single property.
        /// </summary>
        private void DeviceService_NxProgramAdded(NxProgrammer ice)
        {
            NxProgrammer = ice;
            NxProgrammerConnected?.Invoke(this, true);
        }

        /// <summary>
        /// The property is cleared before SmartWriterAConnected fires, so subscribers see null.
        /// </summary>
        private void DeviceService_SmartWriterARemoved(SmartWriterA smartWriterA)
        {
            SmartWriterA = null;
            SmartWriterAConnected?.Invoke(this, false);
        }

        /// <summary>
        /// The property is cleared first, so OtpWriterCConnected handlers see null.
        /// </summary>
        private void DeviceService_OTPWriterCRemoved(OTPWriterC otpwriterC)
        {
            OtpWriterC = null;
            OtpWriterCConnected?.Invoke(this, false);
        }

        /// <summary>
        /// Besides storing the device and raising the event, this attaches a license gate to the
        /// device's RecallWritingTimesEvent. The gate ignores isUpdateFirmware. It returns true
        /// when CheckHasLicense succeeds; otherwise it shows the result messages in an error box
        /// and returns false.
        /// </summary>
        private void DeviceService_OTPWriterCAdded(OTPWriterC otpwriterC)
        {
            OtpWriterC = otpwriterC;
            OtpWriterCConnected?.Invoke(this, true);

            // The lambda captures the otpwriterC argument rather than the property, so it keeps
            // checking the object it was attached to. Each arrival attaches a new handler to the
            // newly supplied object.
            OtpWriterC.RecallWritingTimesEvent += (isUpdateFirmware) =>
            {
                var result = CheckHasLicense(otpwriterC, DeviceType.OtpWriterC);

                if (result.Success)
                    return true;

                // A new DialogService is created for each failed check; the caption comes from
                // ToolTitle at the time of the failure.
                DialogService service = new();
                service.ShowMessageBox(this, result.Messages, ToolTitle, MessageBoxButton.OK, MessageBoxImage.Error, true);

                return false;
            };
        }

        /// <summary>
        /// Works the same way as the OTPWriterC arrival: it stores, notifies, then attaches a
        /// license gate. The gate returns true only when CheckHasLicense succeeds for this captured
        /// smartWriterA.
        /// </summary>
        private void DeviceService_SmartWriterAAdded(SmartWriterA smartWriterA)
        {
            SmartWriterA = smartWriterA;
            SmartWriterAConnected?.Invoke(this, true);

            SmartWriterA.RecallWritingTimesEvent += (isUpdateFirmware) =>
            {
                var result = CheckHasLicense(smartWriterA, DeviceType.SmartWriterA);

                if (result.Success)
                    return true;

                DialogService service = new();
                service.ShowMessageBox(this, result.Messages, ToolTitle, MessageBoxButton.OK, MessageBoxImage.Error, true);

                return false;
            };
        }

        /// <summary>
        /// Clears the property before notifying, like most removal handlers here.
        /// </summary>
        private void DeviceService_OTPWriterRemoved(OTPWriter otpwriter)
        {
            OtpWriter = null;
            OtpWriterConnected?.Invoke(this, false);
        }

        /// <summary>
        /// No license gate is attached for this writer type, unlike OTPWriterC and SmartWriterA.
        /// </summary>
        private void DeviceService_OTPWriterAdded(OTPWriter otpwriter)
        {
            OtpWriter = otpwriter;
            OtpWriterConnected?.Invoke(this, true);
        }

        /// <summary>
        /// Unlike the NX, OTP and SmartWriterA removals, the event fires before the property is
        /// cleared. A FdbConnected handler can therefore still read the old Fdb object.
        /// </summary>
        private void DeviceService_FDBWriterRemoved(FDBWriter fdbwriter)
        {
            FdbConnected?.Invoke(this, false);
            Fdb = null;
        }

        private void DeviceService_FDBWriterAdded(FDBWriter fdbwriter)
        {
            Fdb = fdbwriter;
            FdbConnected?.Invoke(this, true);
        }

        /// <summary>
        /// The event fires before QFdb is cleared, so subscribers can still reach the departing
        /// writer.
        /// </summary>
        private void DeviceService_QFDBWriterRemoved(QFDBWriter qfdbwriter)
        {
            QFdbConnected?.Invoke(this, false);
            QFdb = null;
        }

        private void DeviceService_QFDBWriterAdded(QFDBWriter qfdbwriter)
        {
            QFdb = qfdbwriter;
            QFdbConnected?.Invoke(this, true);
        }

        /// <summary>
        /// The event is raised first and Romter is cleared afterwards, so handlers still see the
        /// old device.
        /// </summary>
        private void DeviceService_NYRomterRemoved(NYRomter romter)
        {
            RomterConnected?.Invoke(this, false);
            Romter = null;
        }

        /// <summary>
        /// Stores the device before notifying, so RomterConnected(true) handlers can use Romter at
        /// once.
        /// </summary>
        private void DeviceService_NYRomterAdded(NYRomter romter)
        {
            Romter = romter;
            RomterConnected?.Invoke(this, true);
        }

        /// <summary>
        /// Must run once before any device can be tracked. Calling it twice attaches every named
        /// handler twice, so each connection event would be raised twice. Dispose removes one copy
        /// of each named handler.
        /// </summary>
        public void InitializeDeviceEvent()
        {
            try
            {
                // Explicit delegate construction is used. Dispose removes the handlers by building
                // equal delegates from the same method on the same instance.
                DeviceService.NYRomterAdded += new NYRomterStatusEventHandler(DeviceService_NYRomterAdded);
                DeviceService.NYRomterRemoved += new NYRomterStatusEventHandler(DeviceService_NYRomterRemoved);
                DeviceService.QFDBWriterAdded += new QFDBWriterStatusEventHandler(DeviceService_QFDBWriterAdded);
                DeviceService.QFDBWriterRemoved += new QFDBWriterStatusEventHandler(DeviceService_QFDBWriterRemoved);
                DeviceService.FDBWriterAdded += new FDBWriterStatusEventHandler(DeviceService_FDBWriterAdded);
                DeviceService.FDBWriterRemoved += new FDBWriterStatusEventHandler(DeviceService_FDBWriterRemoved);
                DeviceService.OTPWriterAdded += new OTPWriterStatusEventHandler(DeviceService_OTPWriterAdded);
                DeviceService.OTPWriterRemoved += new OTPWriterStatusEventHandler(DeviceService_OTPWriterRemoved);
                DeviceService.OTPWriterCAdded += new OTPWriterCStatusEventHandler(DeviceService_OTPWriterCAdded);
                DeviceService.OTPWriterCRemoved += new OTPWriterCStatusEventHandler(DeviceService_OTPWriterCRemoved);
                DeviceService.SmartWriterAAdded += new SmartWriterAStatusEventHandler(DeviceService_SmartWriterAAdded);
                DeviceService.SmartWriterARemoved += new SmartWriterAStatusEventHandler(DeviceService_SmartWriterARemoved);
                // The library's NX1ICE events feed the NxProgrammer property and event.
                DeviceService.NX1ICEAdded += new NX1ICEStatusEventHandler(DeviceService_NxProgramAdded);
                DeviceService.NX1ICERemoved += new NX1ICEStatusEventHandler(DeviceService_NxProgramRemoved);

                // Arrivals of the older SmartWriterA model are accepted but not stored, so they
                // never appear in any property.
                DeviceService.SmartWriterAOldAdded += (SmartWriterA_Old device) =>
                {
                    // no implement
                };

                // A departing old-model device is disposed here, because this service keeps no
                // reference to it. These two lambdas are anonymous and are not detached by
                // Dispose.
                DeviceService.SmartWriterAOldRemoved += (SmartWriterA_Old device) =>
                {
                    device?.Dispose();
                };
            }
            catch (Exception e)
            {
                // Any exception is discarded. Handlers attached before the failing line stay
                // attached, and later ones are skipped.
                _ = e.Message;
            }
        }

        /// <summary>
        /// Asks the library to refresh device status with a new WritingTimeAction. Failures are
        /// swallowed, so the caller gets no signal.
        /// </summary>
        public void UpdateStatus()
        {
            try
            {
                DeviceService.UpdateStatus(new WritingTimeAction());
            }
            catch (Exception e)
            {
                _ = e.Message;
            }
        }

        /// <summary>
        /// Bridges a device's progress callback to this service's ProgressValueChanged event; it is
        /// attached and detached around each download.
        /// </summary>
        private void Usb_ProgressValueChanged(ProgressEventArgs e)
        {
            ProgressValueChanged?.Invoke(this, e.TotalValue);
        }

        /// <summary>
        /// Converts the tool's enum to the library enum and defers to the other overload. Unmapped
        /// values become UNKNOWN and so yield an empty string.
        /// </summary>
        public string GetDeviceName(DeviceType device)
        {
            Quaneno.USBClassLibrary.DeviceType deviceType = DeviceEnumConverter(device);

            return GetDeviceName(deviceType);
        }

        /// <summary>
        /// Every name shown in validation and license messages comes through this overload.
        /// </summary>
        public string GetDeviceName(Quaneno.USBClassLibrary.DeviceType device)
        {
            // UNKNOWN maps to an empty name without asking the library.
            return device switch
            {
                Quaneno.USBClassLibrary.DeviceType.UNKNOWN => string.Empty,
                
                _ => DeviceService.GetDeviceName(device),
            };
        }

        /// <summary>
        /// Both NX programmer modes map to one library type, so they share a display name. Unknown
        /// values map to UNKNOWN and so produce an empty name.
        /// </summary>
        public Quaneno.USBClassLibrary.DeviceType DeviceEnumConverter(DeviceType device)
        {
            // Example: DeviceType.SmartWriterA maps to SMART_WRITER_VERA, so
            // GetDeviceName(DeviceType.SmartWriterA) returns the library's name for that type.
            return device switch
            {
                DeviceType.OtpWriter => Quaneno.USBClassLibrary.DeviceType.OTP_WRITER,
                DeviceType.Fdb => Quaneno.USBClassLibrary.DeviceType.FDB_WRITER,
                DeviceType.QFdb => Quaneno.USBClassLibrary.DeviceType.QFDB_WRITER,
                DeviceType.Romter => Quaneno.USBClassLibrary.DeviceType.ROMTER,
                DeviceType.OtpWriterC => Quaneno.USBClassLibrary.DeviceType.OTP_WRITER_VERC,
                DeviceType.SmartWriterA => Quaneno.USBClassLibrary.DeviceType.SMART_WRITER_VERA,
                DeviceType.NxProgrammerToFdb => Quaneno.USBClassLibrary.DeviceType.ICE_Man,
                DeviceType.NxProgrammerToOtp => Quaneno.USBClassLibrary.DeviceType.ICE_Man,
                _ => Quaneno.USBClassLibrary.DeviceType.UNKNOWN,
            };
        }

        /// <summary>
        /// Dispatches by device type. The Romter, QFdb, Fdb and OtpWriter paths ignore actionType.
        /// </summary>
        public IDeviceResult Download(DeviceType device, string binFilePath, DownloadActionType actionType)
        {
            // These lines set the culture of the calling thread to en-US. The setting stays on
            // that thread after this call returns, and affects culture-sensitive formatting there.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");

            switch (device)
            {
                case DeviceType.Romter:
                    return DownloadToRomter(binFilePath);

                case DeviceType.QFdb:
                    return DownloadToQFdb(binFilePath);

                case DeviceType.Fdb:
                    return DownloadToFdb(binFilePath);

                case DeviceType.OtpWriter:
                    return DownloadToOtpWriter(binFilePath);

                case DeviceType.OtpWriterC:
                    return DownloadToOtpWriterC(binFilePath, actionType);

                case DeviceType.SmartWriterA:
                    return DownloadToSmartWriterA(binFilePath, actionType);

                // The caller's actionType is replaced with All here, so an NX FDB download always
                // goes through the full DownloadToOtp path.
                case DeviceType.NxProgrammerToFdb:
                    return DownloadToNxProgrammerFdb(binFilePath, DownloadActionType.All);

                case DeviceType.NxProgrammerToOtp:
                    return DownloadToNxProgrammerOtp(binFilePath, actionType);

                // Callers must handle a null result; it is also what a missing Romter, QFdb or Fdb
                // produces.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Chooses the same three strategies as the OTPWriterC and SmartWriterA paths: Otp means
        /// chip only, SpiFlash means external memory only, and any other value means both. The
        /// property may be null, and the strategies then return null.
        /// </summary>
        private IDeviceResult DownloadToNxProgrammerOtp(string binFilePath, DownloadActionType actionType)
        {
            NxProgrammer device = NxProgrammer;

            return actionType switch
            {
                DownloadActionType.Otp => DownloadToOtpOnly(device, binFilePath),
                DownloadActionType.SpiFlash => DownloadToSpiFlash(device, binFilePath),
                _ => DownloadToOtp(device, binFilePath)
            };
        }

        /// <summary>
        /// The null-conditional call means a missing programmer skips the power switch. The chosen
        /// strategy then returns null.
        /// </summary>
        private IDeviceResult DownloadToNxProgrammerFdb(string binFilePath, DownloadActionType actionType)
        {
            NxProgrammer device = NxProgrammer;

            // In FDB mode the programmer powers the EV board, as for the FDB validation.
            device?.PowerSwitch(true);

            return actionType switch
            {
                DownloadActionType.Otp => DownloadToOtpOnly(device, binFilePath),
                DownloadActionType.SpiFlash => DownloadToSpiFlash(device, binFilePath),
                _ => DownloadToOtp(device, binFilePath)
            };
        }

        /// <summary>
        /// Always uses the full two-phase OTP download; there is no chip-only or flash-only choice
        /// for this writer.
        /// </summary>
        private IDeviceResult DownloadToOtpWriter(string binFilePath)
        {
            OTPWriter device = OtpWriter;

            return DownloadToOtp(device, binFilePath);
        }

        /// <summary>
        /// The progress bridge is attached only for the single Download call and removed right
        /// after it.
        /// </summary>
        private IDeviceResult DownloadToRomter(string binFilePath)
        {
            NYRomter device = Romter;

            if (device == null)
                return null;

            device.ProgressValueChanged += Usb_ProgressValueChanged;
            // The device was already checked for null above, so this call always runs on a real
            // object.
            var result = device?.Download(binFilePath);
            device.ProgressValueChanged -= Usb_ProgressValueChanged;

            return result;
        }

        private IDeviceResult DownloadToQFdb(string binFilePath)
        {
            QFDBWriter device = QFdb;

            if (device == null)
                return null;

            device.ProgressValueChanged += Usb_ProgressValueChanged;
            var result = device?.Download(binFilePath);
            device.ProgressValueChanged -= Usb_ProgressValueChanged;

            return result;
        }

        private IDeviceResult DownloadToFdb(string binFilePath)
        {
            FDBWriter device = Fdb;

            if (device == null)
                return null;

            device.ProgressValueChanged += Usb_ProgressValueChanged;
            var result = device.Download(binFilePath);
            device.ProgressValueChanged -= Usb_ProgressValueChanged;

            return result;
        }

        /// <summary>
        /// Otp, SpiFlash or full download, chosen by actionType. A null OtpWriterC yields a null
        /// result.
        /// </summary>
        private IDeviceResult DownloadToOtpWriterC(string binFilePath, DownloadActionType actionType)
        {
            OTPWriterC device = OtpWriterC;

            return actionType switch
            {
                DownloadActionType.Otp => DownloadToOtpOnly(device, binFilePath),
                DownloadActionType.SpiFlash => DownloadToSpiFlash(device, binFilePath),
                _ => DownloadToOtp(device, binFilePath)
            };
        }

        /// <summary>
        /// Uses the same dispatch as OTPWriterC, with the SmartWriterA property as the target.
        /// </summary>
        private IDeviceResult DownloadToSmartWriterA(string binFilePath, DownloadActionType actionType)
        {
            SmartWriterA device = SmartWriterA;

            return actionType switch
            {
                DownloadActionType.Otp => DownloadToOtpOnly(device, binFilePath),
                DownloadActionType.SpiFlash => DownloadToSpiFlash(device, binFilePath),
                _ => DownloadToOtp(device, binFilePath)
            };
        }

        /// <summary>
        /// Writes in two Execute calls on the same file: setup first, then data. The data phase
        /// runs only if setup succeeded, and the progress bridge is detached on both return paths.
        /// </summary>
        private IDeviceResult DownloadToOtp(IOTPDevice device, string binFile)
        {
            string path = binFile;
            IOTPDevice writer = device;

            if (writer == null)
                return null;

            // Whether external-memory steps are added depends on the bin file's FirmwarePackBinary
            // option, not on the device.
            var isPackBin = IsPackBin(path);

            writer.ProgressValueChanged += Usb_ProgressValueChanged;

            // Example: for a pack bin, phase one is EvRegister|OtpId|OtpConfig|ExternalMemoryPara
            // and phase two is OtpData|OtpMask|ExternalMemoryData. For a plain bin, both phases
            // leave out the external-memory flags.
            ActionType action = ActionType.EvRegister | ActionType.OtpId | ActionType.OtpConfig;
            
            if (isPackBin)
                action |= ActionType.ExternalMemoryPara;

            var result = writer.Execute(action, path);

            //1. 確定燒錄失敗, 停止並 reture
            if (!result.Success)
            {
                writer.ProgressValueChanged -= Usb_ProgressValueChanged;
                return result;
            }

            // Phase two reuses the same writer and path, so any state left on the device by phase
            // one carries into it.
            action = ActionType.OtpData | ActionType.OtpMask;

            if (isPackBin)
                action |= ActionType.ExternalMemoryData;

            result = writer.Execute(action, path);
            writer.ProgressValueChanged -= Usb_ProgressValueChanged;

            return result;
        }

        /// <summary>
        /// Uses the same two phases as DownloadToOtp but never adds the external-memory flags, even
        /// for a pack bin.
        /// </summary>
        private IDeviceResult DownloadToOtpOnly(IOTPDevice device, string binFile)
        {
            string path = binFile;
            IOTPDevice writer = device;

            if (writer == null)
                return null;

            writer.ProgressValueChanged += Usb_ProgressValueChanged;

            // Setup phase: register, OTP id and configuration steps. It must succeed before the
            // data and mask are written.
            ActionType action = ActionType.EvRegister | ActionType.OtpId | ActionType.OtpConfig;
            var result = writer.Execute(action, path);

            //1. 確定燒錄失敗, 停止並 reture
            if (!result.Success)
            {
                writer.ProgressValueChanged -= Usb_ProgressValueChanged;
                return result;
            }

            action = ActionType.OtpData | ActionType.OtpMask;
            result = writer.Execute(action, path);
            writer.ProgressValueChanged -= Usb_ProgressValueChanged;

            return result;
        }

        /// <summary>
        /// Writes only external memory. It does not consult IsPackBin, so the flash steps are sent
        /// whatever the file's option says.
        /// </summary>
        private IDeviceResult DownloadToSpiFlash(IOTPDevice device, string binFile)
        {
            string path = binFile;
            IOTPDevice writer = device;

            if (writer == null)
                return null;

            writer.ProgressValueChanged += Usb_ProgressValueChanged;

            // Phase one sends EvRegister together with ExternalMemoryPara. Phase two, below, sends
            // only ExternalMemoryData.
            var action = ActionType.EvRegister | ActionType.ExternalMemoryPara;
            var result = writer.Execute(action, path);

            //1. 確定燒錄失敗, 停止並 reture
            if (!result.Success)
            {
                writer.ProgressValueChanged -= Usb_ProgressValueChanged;
                return result;
            }

            action = ActionType.ExternalMemoryData;
            result = writer.Execute(action, path);
            writer.ProgressValueChanged -= Usb_ProgressValueChanged;

            return result;
        }

        /// <summary>
        /// Returns true only when the file reads successfully and has a FirmwarePackBinary option
        /// set to true. A failed read, a missing option or any exception gives false.
        /// </summary>
        private bool IsPackBin(string binFilePath)
        {
            bool isPackBin = false;

            try
            {
                var binResult = BinFileManager.Read(binFilePath);

                if (binResult.IsReadOk)
                {
                    if (binResult.BinFile.TryGetOption(OptionDictionary.FirmwarePackBinary, out Option<bool> option))
                    {
                        isPackBin = option.Value;
                    }
                }
            }
            catch (Exception)
            {
                isPackBin = false;
            }

            return isPackBin;
        }

        /// <summary>
        /// Checks that the selected device can take a chip with the given OTP id, before a
        /// download. It returns null for unmapped types, and otherwise the first failing result or
        /// the device's own success result.
        /// </summary>
        public IDeviceResult ValidateDevice(DeviceType deviceType, NyOtpId nyOtpId)
        {
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");

            return deviceType switch
            {
                DeviceType.Romter => ValidateRomter(nyOtpId),
                DeviceType.OtpWriter => ValidateOtp(nyOtpId),
                DeviceType.OtpWriterC => ValidateOtpC(nyOtpId),
                DeviceType.SmartWriterA => ValidateSmartWriterA(nyOtpId),
                DeviceType.QFdb => ValidateQFdb(nyOtpId),
                DeviceType.Fdb => ValidateFdb(nyOtpId),
                DeviceType.NxProgrammerToFdb => ValidateNxProgrammerFdb(nyOtpId),
                DeviceType.NxProgrammerToOtp => ValidateNxProgrammerOtp(nyOtpId),
                _ => null,
            };
        }

        /// <summary>
        /// The chip family must be EV383F or EV399F, and an EV chip must be detected with the
        /// programmer powering the board. This path does not check NxProgrammer for null; the
        /// exception that follows is swallowed inside HasEvChipForNxProgrammer.
        /// </summary>
        private IDeviceResult ValidateNxProgrammerFdb(NyOtpId nyOtpId)
        {
            ChipService chipService = new();
            var chipFamily = chipService.GetChipFamily(nyOtpId);
            string chipFamilyName = EnumUtils.GetString(chipFamily);

            NxProgrammer device = NxProgrammer;
            string name = GetDeviceName(DeviceType.NxProgrammerToFdb);

            // The rejection message, id 34, is filled with this device's name, the chip family and
            // the QFdb device name.
            if (chipFamily != Quaneno.Core.ChipFamily.EV383F && chipFamily != Quaneno.Core.ChipFamily.EV399F)
            {
                string chipMessageFormat = Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(34);
                string fdbFamily = GetDeviceName(DeviceType.QFdb);

                string chipMessage = string.Format(chipMessageFormat, name, chipFamilyName, fdbFamily);
                return new DeviceResult(MessageCode.DEVICE_NOT_SUPPORT_IC, name, chipMessage, false);
            }

            // The no-op callback drops the lock and detection message. The user only sees message
            // 31 with the chip family.
            if (HasEvChipForNxProgrammer(message =>
            {

            }, device, true) == false)
            {
                string chipMessageFormat = Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(31);
                string chipMessage = string.Format(chipMessageFormat, chipFamilyName);
                return new DeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB, name, chipMessage, false);
            }

            // On success this builds a fresh SUCCESS result with an empty message instead of
            // returning a device result.
            return new DeviceResult(MessageCode.SUCCESS, name, string.Empty, true);
        }

        /// <summary>
        /// Checks run in order: connection, family (EV383F or EV399F only), lock probe, GetChip
        /// with power off, OTP id match, then license. The first failure is returned.
        /// </summary>
        private IDeviceResult ValidateNxProgrammerOtp(NyOtpId nyOtpId)
        {
            NxProgrammer device = NxProgrammer;
            string name = GetDeviceName(DeviceType.NxProgrammerToOtp);
            ChipService chipService = new();
            var otpId = chipService.ConvertOtpId(nyOtpId);
            var chipFamily = chipService.GetChipFamily(nyOtpId);
            string chipFamilyName = EnumUtils.GetString(chipFamily);

            if (device == null)
            {
                string message = string.Format(Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(24), name);
                return new DeviceResult(MessageCode.DEVICE_DISCONNECT, name, message, false);
            }

            // The suggested alternative is built by joining the OtpWriterC and SmartWriterA names
            // with " / ".
            if (chipFamily != Quaneno.Core.ChipFamily.EV383F && chipFamily != Quaneno.Core.ChipFamily.EV399F)
            {
                string chipMessageFormat = Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(34);
                string dev1 = GetDeviceName(DeviceType.OtpWriterC);
                string dev2 = GetDeviceName(DeviceType.SmartWriterA);
                string dev = dev1 + " / " + dev2;

                string chipMessage = string.Format(chipMessageFormat, name, chipFamilyName, dev);
                return new DeviceResult(MessageCode.DEVICE_NOT_SUPPORT_IC, name, chipMessage, false);
            }

            // Proceeds only when DeviceIsLocked returns true, meaning the lock was obtained and
            // released again. Otherwise it reports message 35 with the expected OTP id.
            if (DeviceIsLocked(message =>
            {

            }, device) == false)
            {
                string chipMessageFormat = Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(35);
                string chipMessage = string.Format(chipMessageFormat, name, otpId);
                return new DeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB, name, chipMessage, false);
            }

            // Power is switched off before reading the chip in OTP mode; the FDB path switches it
            // on instead.
            device.PowerSwitch(false);
            var result = device.GetChip(out Quaneno.Core.Otp otp);

            if (result.Success == false)
                return result;

            // Compares the id read from the chip with the id converted from nyOtpId; any mismatch
            // is reported as BIN_FILE_NOT_MATCH_COB.
            if (otp.Id != otpId)
            {
                string chipMessageFormat = Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(35);
                string chipMessage = string.Format(chipMessageFormat, name, otpId);
                return new DeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB, name, chipMessage, false);
            }

            // The license check runs last, so it is reached only for a connected, unlocked
            // programmer with the right chip.
            IDeviceResult deviceResult = CheckHasLicense(device, DeviceType.NxProgrammerToOtp);

            if (deviceResult.Success == false)
                return deviceResult;

            // Returns the GetChip result, not the license result, when everything passes.
            return result;
        }

        /// <summary>
        /// Reads the EV type from the Romter. Only the chip family is compared; no OTP id check is
        /// done.
        /// </summary>
        private IDeviceResult ValidateRomter(NyOtpId nyOtpId)
        {
            ChipService chipService = new();
            var chipFamily = chipService.GetChipFamily(nyOtpId);
            string chipFamilyName = Quaneno.Mp3Like.Core.Utils.EnumUtils.GetString(chipFamily);

            string name = GetDeviceName(DeviceType.Romter);

            NYRomter device = Romter;

            if (device == null)
            {
                string message = string.Format(Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(24), name);
                return new DeviceResult(MessageCode.DEVICE_DISCONNECT, name, message, false);
            }

            // A failed read is returned as is, so its code and message come from the device.
            var result = device.GetEvType(out Quaneno.Core.Ev ev);
            //1. 檢查是否 getchip 成功
            if (!result.Success)
                return result;

            //2. 檢查 chipfamily 是否相同
            if (ev.Family != chipFamily)
            {

                // Message 32 takes only the expected family name; the detected family is not
                // included.
                string chipMessageFormat = Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(32);
                string chipMessage = string.Format(chipMessageFormat, chipFamilyName);
                return new DeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB, name, chipMessage, false);

            }
            //3. 檢查是否連接到EV512 Rev. C之前的模組EV311
            if (ev.Family == Quaneno.Core.ChipFamily.EV512 && (int)ev.Revision < 3) //C0= 0 ,C1=1 ,D0=6 _Rev≦06B0 shows an error message
            {
                // Applies only to EV512. Message 33 gets both the family name and the detected
                // revision.
                string chipMessageFormat = Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(33);
                string chipMessage = string.Format(chipMessageFormat, chipFamilyName, ev.Revision);
                return new DeviceResult(MessageCode.COB_NOT_SUPPORT, name, chipMessage, false);
            }

            return result;
        }

        /// <summary>
        /// This writer refuses EV383F, EV399F and OTP4KX16 families and names OtpWriterC as the
        /// alternative. All other families go on to the GetChip and id comparison.
        /// </summary>
        private IDeviceResult ValidateOtp(NyOtpId nyOtpId)
        {
            string name = GetDeviceName(DeviceType.OtpWriter);
            ChipService chipService = new();
            var otpId = chipService.ConvertOtpId(nyOtpId);
            var chipFamily = chipService.GetChipFamily(nyOtpId);
            string chipFamilyName = EnumUtils.GetString(chipFamily);

            OTPWriter device = OtpWriter;

            if (device == null)
            {
                string throwMessage = string.Format(Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(24), name);
                return new DeviceResult(MessageCode.DEVICE_DISCONNECT, name, throwMessage, false);
            }

            if (chipFamily == Quaneno.Core.ChipFamily.EV383F ||
                chipFamily == Quaneno.Core.ChipFamily.EV399F ||
                chipFamily == Quaneno.Core.ChipFamily.OTP4KX16)
            {
                string chipMessageFormat = Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(34);
                string otpWriterCName = GetDeviceName(DeviceType.OtpWriterC);
                string chipMessage = string.Format(chipMessageFormat, name, chipFamilyName, otpWriterCName);
                return new DeviceResult(MessageCode.DEVICE_NOT_SUPPORT_IC, name, chipMessage, false);
            }

            // The chip is read only after the family filter, so refused families never touch the
            // device.
            IDeviceResult result = device.GetChip(out Quaneno.Core.Otp otp);

            if (result.Success == false)
                return result;

            if (otp.Id != otpId)
            {
                string chipMessageFormat = Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(35);
                string chipMessage = string.Format(chipMessageFormat, name, otpId);
                return new DeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB, name, chipMessage, false);
            }

            return result;
        }

        /// <summary>
        /// No chip-family filter is applied here; any family passes to GetChip and the id
        /// comparison, followed by the license check.
        /// </summary>
        private IDeviceResult ValidateOtpC(NyOtpId nyOtpId)
        {
            string name = GetDeviceName(DeviceType.OtpWriterC);

            ChipService chipService = new();
            var otpId = chipService.ConvertOtpId(nyOtpId);

            OTPWriterC device = OtpWriterC;

            if (device == null)
            {
                string throwMessage = string.Format(Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(24), name);
                return new DeviceResult(MessageCode.DEVICE_DISCONNECT, name, throwMessage, false);
            }

            IDeviceResult result = device.GetChip(out Quaneno.Core.Otp otp);

            if (result.Success == false)
                return result;

            if (otp.Id != otpId)
            {
                string chipMessageFormat = Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(35);
                string chipMessage = string.Format(chipMessageFormat, name, otpId);
                return new DeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB, name, chipMessage, false);
            }

            // License checking comes after the id match, so a wrong chip is reported before any
            // license problem.
            IDeviceResult hasLicenseResult = CheckHasLicense(device, DeviceType.OtpWriterC);

            if (hasLicenseResult.Success == false)
                return hasLicenseResult;

            return result;
        }

        /// <summary>
        /// Follows the same order as ValidateOtpC: connection, GetChip, id match, license; there is
        /// no family filter.
        /// </summary>
        private IDeviceResult ValidateSmartWriterA(NyOtpId nyOtpId)
        {
            string name = GetDeviceName(DeviceType.SmartWriterA);

            ChipService chipService = new();
            var otpId = chipService.ConvertOtpId(nyOtpId);

            SmartWriterA device = SmartWriterA;

            if (device == null)
            {
                string throwMessage = string.Format(Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(24), name);
                return new DeviceResult(MessageCode.DEVICE_DISCONNECT, name, throwMessage, false);
            }

            IDeviceResult result = device.GetChip(out Quaneno.Core.Otp otp);

            if (result.Success == false)
                return result;

            if (otp.Id != otpId)
            {
                string chipMessageFormat = Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(35);
                string chipMessage = string.Format(chipMessageFormat, name, otpId);
                return new DeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB, name, chipMessage, false);
            }

            IDeviceResult hasLicenseResult = CheckHasLicense(device, DeviceType.SmartWriterA);

            if (hasLicenseResult.Success == false)
                return hasLicenseResult;

            return result;
        }

        /// <summary>
        /// Compares the EV family read from the writer with the family derived from nyOtpId.
        /// Revision is not checked, unlike the Romter path.
        /// </summary>
        private IDeviceResult ValidateFdb(NyOtpId nyOtpId)
        {
            ChipService chipService = new();
            var chipFamily = chipService.GetChipFamily(nyOtpId);
            string chipFamilyName = Quaneno.Mp3Like.Core.Utils.EnumUtils.GetString(chipFamily);
            string name = GetDeviceName(DeviceType.Fdb);

            FDBWriter device = Fdb;

            if (device == null)
            {
                string message = string.Format(Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(24), name);

                return new DeviceResult(MessageCode.DEVICE_DISCONNECT, name, message, false);
            }

            // The EV read happens only when the writer is present; its failure result passes
            // straight through.
            IDeviceResult result = device.GetEvType(out Quaneno.Core.Ev ev);

            //1. 檢查是否 getchip 成功
            if (result.Success == false)
                return result;

            // Example: if nyOtpId gives EV383F but the board reports a different family, message
            // 31 is formatted with the name for EV383F.
            if (chipFamily != ev.Family)
            {
                string chipMessageFormat = Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(31);
                string chipMessage = string.Format(chipMessageFormat, chipFamilyName);
                return new DeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB, name, chipMessage, false);
            }

            return result;
        }

        /// <summary>
        /// Performs the same steps as ValidateFdb, on the QFdb property.
        /// </summary>
        private IDeviceResult ValidateQFdb(NyOtpId nyOtpId)
        {
            ChipService chipService = new();
            var chipFamily = chipService.GetChipFamily(nyOtpId);
            string chipFamilyName = Quaneno.Mp3Like.Core.Utils.EnumUtils.GetString(chipFamily);
            string name = GetDeviceName(DeviceType.QFdb);

            QFDBWriter device = QFdb;

            if (device == null)
            {
                string message = string.Format(Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(24), name);

                return new DeviceResult(MessageCode.DEVICE_DISCONNECT, name, message, false);
            }

            IDeviceResult result = device.GetEvType(out Quaneno.Core.Ev ev);

            //1. 檢查是否 getchip 成功
            if (result.Success == false)
                return result;

            if (chipFamily != ev.Family)
            {
                string chipMessageFormat = Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(31);
                string chipMessage = string.Format(chipMessageFormat, chipFamilyName);
                return new DeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB, name, chipMessage, false);
            }

            return result;
        }


        /// <summary>
        /// Tries to take a programmer lock named by a fixed literal for OCCUPIED.FDB and passes the
        /// lock message to the callback. If the lock was taken, it releases it at once. It returns
        /// whether the lock was obtained, so true means the lock was free at that moment. The
        /// device argument is not read.
        /// </summary>
        internal bool DeviceIsLocked(Action<string> message, IDevice device)
        {
            bool locked = false;
            // The using block disposes the lock object even when TryLock throws.
            using(NX_ProgrammerLock programmerLock = new ("MP3-Like"))
            {
                NX_ProgrammerLockResult _lock = programmerLock.TryLock(OCCUPIED.FDB);
                message(_lock.Message);

                locked = _lock.Success;
                if (locked)
                    programmerLock.Release();
            }
             
            return locked;
        }

        /// <summary>
        /// First requires DeviceIsLocked to return true. It then switches power according to isFdb
        /// and polls for an EV chip. Any exception gives false.
        /// </summary>
        private bool HasEvChipForNxProgrammer(Action<string> message, NxProgrammer device, bool isFdb)
        {
            NxProgrammer dev = device;
            bool fdb = isFdb;
            string errorMessage = string.Empty;

            try
            {
                // 防止被其他軟體 Lock
                if (DeviceIsLocked(new Action<string>(m => errorMessage = m), dev) == false)
                    return false;

                // true powers the board, as in the FDB path, and false switches it off.
                dev.PowerSwitch(fdb);

                return IsGetEvChip(dev);
            }
            catch (Exception e)
            {
                _ = e.Message;
                return false;
            }
            finally
            {
                // The callback always runs, even on success or after an exception. It receives the
                // lock message, or an empty string if DeviceIsLocked was never reached.
                message(errorMessage);
            }
        }

        /// <summary>
        /// Reads HasEvChip at most twice with no delay, and stops at the first true.
        /// </summary>
        private bool IsGetEvChip(NxProgrammer device)
        {
            NxProgrammer dev = device;
            bool isGetChip = false;
            for (int i = 0; i < 2; i++)
            {
                if (dev.HasEvChip == true)
                {
                    isGetChip = true;
                    break;
                }
            }

            return isGetChip;
        }

        /// <summary>
        /// Reads the writing-times record from the device. A failed read returns that failure, and
        /// a null device gives DEVICE_DISCONNECT.
        /// </summary>
        private IDeviceResult CheckHasLicense(IReadOtpDevice device, DeviceType type)
        {
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");

            IReadOtpDevice otpDevice = device;
            DeviceType type1 = type;

            string name = GetDeviceName(type1);

            if (otpDevice == null)
            {
                string message = string.Format(Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(24), name);

                return new DeviceResult(MessageCode.DEVICE_DISCONNECT, name, message, false);
            }

            // The record is read on every call, so each license check queries the device.
            IDeviceResult result = otpDevice.ReadOtpWritingTimes(out IWritingTimes wt);

            if (result.Success == false)
                return result;

            // When IsLicense is true the result is a failure with code CANCEL and message 37.
            // Otherwise the read result is returned as success.
            if (wt.IsLicense)
            {
                string message = string.Format(Quaneno.Mp3Like.Core.Dictionary.MessageDictionary.GetMessage(37), name);
                return new DeviceResult(MessageCode.CANCEL, name, message, false);
            }

            return result;
        }

        private WriterConfigData GetConfigDate(string binFilePath, DownloadActionType actionType)
        {

            try
            {
                WriterConfigData writeData = new (BinFileManager.Read(binFilePath).BinFile);

                switch (actionType)
                {
                    case DownloadActionType.Otp:
                        writeData.DeviceAction.ChipAction.Enable = true;
                        writeData.DeviceAction.ExternalMemoryAction.Enable = false;

                        break;

                    case DownloadActionType.SpiFlash:
                        writeData.DeviceAction.ChipAction.Enable = false;
                        writeData.DeviceAction.ExternalMemoryAction.Enable = true;
                        break;

                    default:
                        writeData.DeviceAction.ChipAction.Enable = true;
                        writeData.DeviceAction.ExternalMemoryAction.Enable = true;

                        break;
                }


                return writeData;
            }
            catch (Exception e)
            {
                _ = e.Message;
                return null;
            }
        }




        /// <summary>
        /// Mirrors InitializeDeviceEvent by removing each named handler once. It then clears every
        /// device property without raising any Connected event.
        /// </summary>
        public void Dispose()
        {
            

            try
            {
                // Removal works because a delegate built from the same method and instance
                // compares equal to the one added earlier.
                DeviceService.NYRomterAdded -= new NYRomterStatusEventHandler(DeviceService_NYRomterAdded);
                DeviceService.NYRomterRemoved -= new NYRomterStatusEventHandler(DeviceService_NYRomterRemoved);
                DeviceService.QFDBWriterAdded -= new QFDBWriterStatusEventHandler(DeviceService_QFDBWriterAdded);
                DeviceService.QFDBWriterRemoved -= new QFDBWriterStatusEventHandler(DeviceService_QFDBWriterRemoved);
                DeviceService.FDBWriterAdded -= new FDBWriterStatusEventHandler(DeviceService_FDBWriterAdded);
                DeviceService.FDBWriterRemoved -= new FDBWriterStatusEventHandler(DeviceService_FDBWriterRemoved);
                DeviceService.OTPWriterAdded -= new OTPWriterStatusEventHandler(DeviceService_OTPWriterAdded);
                DeviceService.OTPWriterRemoved -= new OTPWriterStatusEventHandler(DeviceService_OTPWriterRemoved);
                DeviceService.OTPWriterCAdded -= new OTPWriterCStatusEventHandler(DeviceService_OTPWriterCAdded);
                DeviceService.OTPWriterCRemoved -= new OTPWriterCStatusEventHandler(DeviceService_OTPWriterCRemoved);
                DeviceService.SmartWriterAAdded -= new SmartWriterAStatusEventHandler(DeviceService_SmartWriterAAdded);
                DeviceService.SmartWriterARemoved -= new SmartWriterAStatusEventHandler(DeviceService_SmartWriterARemoved);
                DeviceService.NX1ICEAdded -= new NX1ICEStatusEventHandler(DeviceService_NxProgramAdded);
                DeviceService.NX1ICERemoved -= new NX1ICEStatusEventHandler(DeviceService_NxProgramRemoved);

                // The device objects themselves are not disposed here; only the references are
                // dropped.
                Romter = null;
                Fdb = null;
                QFdb = null;
                OtpWriter = null;
                OtpWriterC = null;
                SmartWriterA = null;
                NxProgrammer = null;
            }
            catch (Exception e)
            {
                // Exceptions are discarded, so a failure part way through leaves the remaining
                // handlers attached and the properties unchanged.
                _ = e.Message;
            }
        }
    }
}
