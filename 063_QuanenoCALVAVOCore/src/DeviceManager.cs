/*
 * Keeps the project's serial port option list in step with the COM ports present on the machine. A
 * WMI watcher for device arrival and removal events (EventType 2 and 3) and an explicit
 * StartSelectDevice call both run the same refresh. The refresh adds new port names, drops
 * vanished ones, re-sorts, picks a default port when the current one is gone, and enables the
 * selector only when ports exist. The refresh runs under Lock because WMI raises EventArrived on a
 * watcher thread while StartSelectDevice runs on the caller's thread.
 */
using System;
using System.Linq;
using System.IO.Ports;
using System.Management;
using System.Collections.Generic;

namespace Quaneno.CALVAVO.Core
{
    internal class DeviceManager
    {
        protected CALVAVOProject Project { get; }

        protected bool IsCapture { get; private set; } = false;

        protected object Lock { get; } = new object();

        protected ManagementEventWatcher Watcher = new ManagementEventWatcher(new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 2 or EventType = 3"));

        internal DeviceManager(CALVAVOProject project)
        {
            this.Project = project;
            this.Watcher.EventArrived += (sender, args) =>
            {
                this.DispatcherTimerWatcher();
            };
        }

        internal void StartSelectDevice()
        {
            // The list is filled once before watching starts, so it is populated even if no device
            // is ever plugged or removed.
            this.DispatcherTimerWatcher();
            this.Watcher?.Start();
        }

        private void DispatcherTimerWatcher()
        {
            lock (this.Lock)
            {
                string[] lists = SerialPort.GetPortNames();
                foreach (string item in lists.Where(list => !this.Project.Connection.Port.List.Keys.Contains(list)))
                {
                    this.Project.Connection.Port.List.Add(item, new OptionBase<string>(item, true));
                }
                // Keys are copied with ToArray first so that removing entries does not alter the
                // sequence being enumerated.
                foreach (string key in this.Project.Connection.Port.List.Where(item => lists.All(list => list != item.Key)).Select(item => item.Key).ToArray())
                {
                    this.Project.Connection.Port.List.Remove(key);
                }
                this.Project.Connection.Port.List.Sort();
                if (this.Project.Connection.Port.Value == null || !this.Project.Connection.Port.List.Keys.Contains(this.Project.Connection.Port.Value))
                {
                    // If no entry is enabled, Value is left as it was.
                    KeyValuePair<string, OptionBase<string>> keyValuePair = this.Project.Connection.Port.List.FirstOrDefault((item) => item.Value.Enabled);
                    if (keyValuePair.Value != null)
                    {
                        this.Project.Connection.Port.Value = keyValuePair.Key;
                    }
                }
                this.Project.Connection.Port.Enabled = this.Project.Connection.Port.List.Count == 0 ? false : true;
            }
        }

        public void Dispose()
        {
            this.Watcher?.Stop();
            this.Watcher?.Dispose();
            this.Watcher = null;
        }
    }
}
