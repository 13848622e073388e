/*
 * Keeps a project's three connection choices (serial ports, paired Bluetooth devices and Quaneno
 * programming devices) in step with what is attached to the machine. The constructor wires WMI
 * device-change events, a Bluetooth watcher and DeviceService add/remove events to handlers, but
 * nothing is scanned until StartSelectDevice runs one pass and starts the watchers. Each handler
 * works under its own lock, edits its option list, sorts it, reselects the first enabled entry
 * when the current choice is gone, sets the list's Enabled flag and calls the UI refresh callback.
 * Dispose releases the MCU Writer lock, stops the watchers and detaches the DeviceService
 * handlers.
 */
using InTheHand.Net.Sockets;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.CALVAVO.Core;
using Quaneno.CALVAVO.Core.Util;
using Quaneno.USBClassLibrary;
using Quaneno.Util;
using Quaneno.Web.Plugin;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;

namespace Quaneno.CALVAVO.Device
{
    /// <summary>
    /// Owns the MCU Writer lock and the two watchers, so it must be disposed to give the lock back
    /// and stop event callbacks into the project.
    /// </summary>
    internal class DeviceManager : IDisposable
    {
        #region - Proeprty -
        /// <summary>
        /// 藍芽連結
        /// </summary>
        protected BluetoothClient BluetoothClient { get; private set; }

        /// <summary>獲取一個值，該值指定 DeviceManager 是否可以使用</summary>
        protected bool IsCapture { get; private set; }


        /// <summary>
        /// Device Manager 專案名稱
        /// </summary>
        protected CALVAVODeviceProject Project { get; }

        /// <summary>
        /// MCU Writer Lock
        /// </summary>
        protected NYDevice_Lock MCUWriterLock { get; private set; } = new NYDevice_Lock(DeviceType.MCU_Writer, "CALVAVO");

        /// <summary>
        /// 藍芽事件監控
        /// </summary>
        protected BluetoothtEventWatcher BluetootWatcher { get; private set; }

        /// <summary>
        /// 序列埠鎖
        /// </summary>
        protected object UARTLock { get; } = new object();

        /// <summary>
        /// 藍芽鎖
        /// </summary>
        protected object BluetoothLock { get; } = new object();

        /// <summary>
        /// Quaneno 裝置鎖
        /// </summary>
        protected object SolsaTiaiceLock { get; } = new object();

        /// <summary>
        /// 序列埠事件監控
        /// </summary>
        protected ManagementEventWatcher UARTWatcher;

        /// <summary>
        /// 更新畫面
        /// </summary>
        protected System.Action InvalidateRequerySuggestedAction { get; private set; }
        #endregion

        #region - Priavte Method - 
        /// <summary>建構式</summary>
        internal DeviceManager(CALVAVODeviceProject project, System.Action invalidateRequerySuggestedAction)
        {
            // Bluetooth is optional: if the client cannot be built, BluetootWatcher stays null and
            // every Bluetooth step below is skipped by its null checks.
            try
            {
                this.BluetoothClient = new BluetoothClient();
                if (this.BluetoothClient != null)
                {
                    this.BluetootWatcher = new BluetoothtEventWatcher(this.BluetoothClient);
                }
            }
            catch // 隔離Softdevice裝置時會造成exception
            {

            }

            // Without WMI (no device change events) the serial ports are listed once, at start.
            try
            {
                // In the WMI Win32_DeviceChangeEvent class, EventType 2 is a device arrival and 3
                // a removal, so any plug or unplug triggers a full serial port rescan.
                this.UARTWatcher = new ManagementEventWatcher(new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 2 or EventType = 3"));
                //監聽系統裝置狀態
                this.UARTWatcher.EventArrived += (sender, args) => this.DispatcherUARTTimerWatcher();
            }
            catch
            {
            }


            // The watchers are created but not started here, so no handler can run and read
            // Project before StartSelectDevice.
            this.InvalidateRequerySuggestedAction = invalidateRequerySuggestedAction;
            this.Project = project;

            if (this.BluetootWatcher != null)
            {
                this.BluetootWatcher.EventArrived += (sender, args) => this.DispatcherBluetoothTimerWatcher();
            }

            //監聽 Quaneno 系統裝置狀態
            DeviceService.QLinkAdded += this.SolsaTiaiceAdd;
            // The same add and remove handlers serve QLink, NYLink and MCU Writer A devices; the
            // device's Type decides what happens.
            DeviceService.QLinkRemoved += this.SolsaTiaiceRemoved;
            DeviceService.NYLinkAdded += this.SolsaTiaiceAdd;
            DeviceService.NYLinkRemoved += this.SolsaTiaiceRemoved;
            DeviceService.MCUWriterAAdded += this.SolsaTiaiceAdd;
            DeviceService.MCUWriterARemoved += this.SolsaTiaiceRemoved;
            // Mass storage arrivals are ignored and never reach the connection list.
            DeviceService.MCUWriterMassStorageAdded += device =>
            {
                // 不需要處理
            };
            // A removed mass storage device is only disposed; the list is not touched.
            DeviceService.MCUWriterMassStorageRemoved += device =>
            {
                device?.Dispose();
            };
        }

        /// <summary>
        /// SolsaTiaice - Added
        /// </summary>
        /// <param name="device"></param>
        private void SolsaTiaiceAdd(IInSystemProgramingDevice device)
        {
            try
            {
                // DeviceService callbacks may overlap, so this lock serialises edits to the
                // SolsaTiaice list between add and remove.
                lock (this.SolsaTiaiceLock)
                {
                    // Device types outside DeviceUtil.DEVICE_COLLECTION are dropped without any
                    // message.
                    if (!DeviceUtil.DEVICE_COLLECTION.Contains(device.Type))
                    {
                        return;
                    }

                    // 如果是 MCU Writer 要檢查 Lock
                    if (device.Type == DeviceType.MCU_Writer)
                    {
                        // Only one owner may hold the MCU Writer; if TryLock fails, the writer is
                        // reported and never listed. When the lock object is null, lockStatus is
                        // null, the Success test is not false, and the device is added.
                        NYDeviceLockResult lockStatus = this.MCUWriterLock?.TryLock(OCCUPIED.CALVAVO);
                        if (lockStatus?.Success == false)
                        {
                            // Earlier messages are kept while a connection is busy, so the lock
                            // warning is appended to them rather than replacing them.
                            if (this.Project.Connection.IsBusy == false)
                            {
                                this.Project.Messages.Clear();
                            }
                            this.Project.Messages.Add(new MessageInformation(MessageSeverity.Warning, lockStatus));
                            return;
                        }
                    }

                    string deviceName = device.Type.GetDescription();
                    // Entries are matched by type description, so a second device of a type
                    // already listed (for example, two MCU Writers) is skipped even if it is a
                    // different unit.
                    if (this.Project.Connection.SolsaTiaice.List.Any(item => item.Key.Text == deviceName))
                    {
                        return;
                    }

                    QuanenoConnectionDevice connecter = new QuanenoConnectionDevice(deviceName, device);
                    this.Project.Connection.SolsaTiaice.List.Add(connecter, new OptionBase<IQuanenoConnectionDevice>(connecter, true));
                    this.Project.Connection.SolsaTiaice.List.Sort();

                    // Reselect only when nothing is chosen or the choice left the list; after
                    // sorting, the first enabled entry wins. For example, with [A, B] and no
                    // choice, A becomes the value; if no entry is enabled, the old value stays.
                    if (this.Project.Connection.SolsaTiaice.Value == null || !this.Project.Connection.SolsaTiaice.List.Keys.Contains(this.Project.Connection.SolsaTiaice.Value))
                    {
                        var connect = this.Project.Connection.SolsaTiaice.List.FirstOrDefault(item => item.Value.Enabled);
                        if (connect.Value != null)
                        {
                            this.Project.Connection.SolsaTiaice.Value = connect.Key;
                        }
                    }
                    this.Project.Connection.SolsaTiaice.Enabled = this.Project.Connection.SolsaTiaice.List.Count != 0;

                    // Lets the UI re-evaluate command availability now that the device list
                    // changed.
                    this.InvalidateRequerySuggestedAction?.Invoke();
                }
            }
            catch { }
        }

        /// <summary>
        /// SolsaTiaice - Removed
        /// </summary>
        /// <param name="device"></param>
        private void SolsaTiaiceRemoved(IInSystemProgramingDevice device)
        {
            try
            {
                lock (this.SolsaTiaiceLock)
                {
                    // Removing any MCU Writer frees this manager's lock so a later arrival can
                    // take it again.
                    if (device?.Type == DeviceType.MCU_Writer)
                    {
                        // 如果是 MCU Writer 移除檢查 Lock
                        if (this.MCUWriterLock.IsLocked)
                        {
                            this.MCUWriterLock.Release();
                        }
                    }

                    // The entry is found by comparing its Device with the removed device object,
                    // not by name, so a device never listed leaves the list unchanged.
                    var remove = this.Project.Connection.SolsaTiaice.List.Keys.FirstOrDefault(item => item.Device == device);
                    if (remove != null)
                    {
                        this.Project.Connection.SolsaTiaice.List.Remove(remove);
                    }
                    this.Project.Connection.SolsaTiaice.List.Sort();

                    if (this.Project.Connection.SolsaTiaice.Value == null || !this.Project.Connection.SolsaTiaice.List.Keys.Contains(this.Project.Connection.SolsaTiaice.Value))
                    {
                        var connect = this.Project.Connection.SolsaTiaice.List.FirstOrDefault(item => item.Value.Enabled);
                        if (connect.Value != null)
                        {
                            this.Project.Connection.SolsaTiaice.Value = connect.Key;
                        }
                    }
                    this.Project.Connection.SolsaTiaice.Enabled = this.Project.Connection.SolsaTiaice.List.Count != 0;

                    this.InvalidateRequerySuggestedAction?.Invoke();
                }
            }
            catch { }
        }

        #endregion

        #region - Internal Mehtod - 

        /// <summary>
        /// Runs one scan first so the lists are filled at once, then starts the watchers that keep
        /// them current.
        /// </summary>
        internal void StartSelectDevice()
        {
            // 清查所有裝置狀態, 監聽系統裝置狀態
            this.DispatcherUARTTimerWatcher();
            if (this.BluetootWatcher != null)
            {
                this.DispatcherBluetoothTimerWatcher();
            }


            // Both watchers are null-checked because either may have failed to build in the
            // constructor.
            this.UARTWatcher?.Start();
            this.BluetootWatcher?.Start();
            DeviceService.UpdateStatus(new WritingTimeAction());
        }

        #endregion

        #region - Dispatcher Timer -

        /// <summary>
        /// Bluetooth Event Watcher : 監控系統事件
        /// </summary>
        private void DispatcherBluetoothTimerWatcher()
        {
            try
            {
                lock (this.BluetoothLock)
                {
                    // The query is lazy: each enumeration below reads PairedDevices again and
                    // wraps it in new objects, so matching relies on Equals, not reference
                    // identity.
                    IEnumerable<IConnectionDevice> items = this.BluetoothClient.PairedDevices.Select(list => new BluetoothConnectionDevice(list));
                    // Adds each paired device not already among the list's keys.
                    foreach (IConnectionDevice list in items.Where(list => this.Project.Connection.BluetoothDevice.List.Keys.All(item => !item.Equals(list))))
                    {
                        this.Project.Connection.BluetoothDevice.List.Add(list, new OptionBase<IConnectionDevice>(list, true));
                    }

                    // The ToArray snapshot lets entries be removed while iterating: devices no
                    // longer paired are dropped.
                    foreach (IConnectionDevice item in this.Project.Connection.BluetoothDevice.List.Keys.Where(item => items.All(list => !list.Equals(item))).ToArray())
                    {
                        this.Project.Connection.BluetoothDevice.List.Remove(item);
                    }

                    this.Project.Connection.BluetoothDevice.List.Sort();

                    // Same reselection rule as the other lists: keep a valid choice, otherwise
                    // take the first enabled entry.
                    if (this.Project.Connection.BluetoothDevice.Value == null || !this.Project.Connection.BluetoothDevice.List.Keys.Contains(this.Project.Connection.BluetoothDevice.Value))
                    {
                        var connect = this.Project.Connection.BluetoothDevice.List.FirstOrDefault(item => item.Value.Enabled);
                        if (connect.Value != null)
                        {
                            this.Project.Connection.BluetoothDevice.Value = connect.Key;
                        }
                    }

                    // An empty list disables the Bluetooth selector.
                    this.Project.Connection.BluetoothDevice.Enabled = this.Project.Connection.BluetoothDevice.List.Count != 0;

                    this.InvalidateRequerySuggestedAction?.Invoke();
                }
            }
            catch { }
        }

        /// <summary>
        /// UART Event Wather : 監控系統事件
        /// </summary>
        private void DispatcherUARTTimerWatcher()
        {
            lock (this.UARTLock)
            {
                // Each call rebuilds the port set from the names the system reports now, e.g. COM3
                // and COM5, and compares it with the listed keys.
                IEnumerable<IConnectionDevice> items = SerialPort.GetPortNames().Select(list => new UARTConnectionDevice(list));
                foreach (IConnectionDevice list in items.Where(list => this.Project.Connection.Port.List.Keys.All(item => !item.Equals(list))))
                {
                    this.Project.Connection.Port.List.Add(list, new OptionBase<IConnectionDevice>(list, true));
                }

                // A port whose name is gone is removed; ToArray avoids changing the key set while
                // it is enumerated.
                foreach (IConnectionDevice item in this.Project.Connection.Port.List.Keys.Where(item => items.All(list => !list.Equals(item))).ToArray())
                {
                    this.Project.Connection.Port.List.Remove(item);
                }

                this.Project.Connection.Port.List.Sort();
                // If the selected port was unplugged, selection moves to the first enabled port
                // after sorting, or stays unchanged when none is enabled.
                if (this.Project.Connection.Port.Value == null || !this.Project.Connection.Port.List.Keys.Contains(this.Project.Connection.Port.Value))
                {
                    var connect = this.Project.Connection.Port.List.FirstOrDefault(item => item.Value.Enabled);
                    if (connect.Value != null)
                    {
                        this.Project.Connection.Port.Value = connect.Key;
                    }
                }

                this.Project.Connection.Port.Enabled = this.Project.Connection.Port.List.Count != 0;

                this.InvalidateRequerySuggestedAction?.Invoke();
            }
        }

        #endregion

        /// <summary>
        /// 解除所有被鎖住的項目
        /// </summary>
        public void Dispose()
        {
            // Releases only when held, since an unlocked release is not needed.
            if (this.MCUWriterLock?.IsLocked == true)
            {
                this.MCUWriterLock.Release();
            }

            // Watchers are stopped before disposal and then set to null so their null checks skip
            // them afterward.
            this.UARTWatcher?.Stop();
            this.UARTWatcher?.Dispose();
            this.BluetootWatcher?.Stop();
            this.BluetootWatcher?.Dispose();
            this.UARTWatcher = null;
            this.BluetootWatcher = null;

            //監聽 Quaneno 系統裝置狀態
            DeviceService.QLinkAdded -= this.SolsaTiaiceAdd;
            // Removing these handlers stops DeviceService from calling into a disposed manager and
            // from keeping it referenced.
            DeviceService.QLinkRemoved -= this.SolsaTiaiceRemoved;
            DeviceService.NYLinkAdded -= this.SolsaTiaiceAdd;
            DeviceService.NYLinkRemoved -= this.SolsaTiaiceRemoved;
            DeviceService.MCUWriterAAdded -= this.SolsaTiaiceAdd;
            DeviceService.MCUWriterARemoved -= this.SolsaTiaiceRemoved;

            // Disposed last, after any held lock has been released above.
            this.MCUWriterLock?.Dispose();
        }
    }
}
