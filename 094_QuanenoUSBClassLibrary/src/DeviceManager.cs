/*
 * Keeps a process-wide table of Plug and Play devices, filled once from WMI and then kept current
 * by a WMI event watcher. The static constructor captures the dispatcher of the first thread to
 * touch the class, builds the table, starts the watcher, and hooks both WPF and Windows Forms exit
 * so that Dispose stops the watcher. Only devices whose class GUID the table already holds as a
 * key are stored. Creation and deletion events update the table on the WMI thread, then post
 * DeviceAdded or DeviceRemved to the captured dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Windows;
using System.Windows.Threading;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    ///     Management Class to get Plug and Play((PnP))
    /// </summary>
    internal class DeviceManager
    {
        /// <summary>
        /// WQL event query: WMI polls every 0.5 seconds and reports creation, deletion and
        /// modification of Win32_PnPEntity instances, and the handler acts only on the first two.
        /// </summary>
        private const string QUERY = "Select * From __InstanceOperationEvent WITHIN 0.5 WHERE TargetInstance ISA \"Win32_PnPEntity\"";

        static DeviceManager()
        {
            // Enumeration runs before the watcher starts, so the table exists before the first
            // event reaches the handler; any exception in this setup is swallowed.
            try
            {
                // Handlers are later posted to this dispatcher, so subscribers run on the thread
                // that first used DeviceManager rather than on the WMI callback thread.
                Dispatcher = Dispatcher.CurrentDispatcher;
                EnumerateDevices();

                ManagementWatcher = new ManagementEventWatcher(QUERY);
                ManagementWatcher.EventArrived += ManagementWatcher_EventArrived;
                ManagementWatcher.Start();

                HookApplicationExit();
                // Both exit hooks lead to Dispose, which covers WPF hosts and Windows Forms hosts
                // alike.
                System.Windows.Forms.Application.ApplicationExit += Application_ApplicationExit;
            }
            catch
            { }
        }

        // The WPF application is reached in a method of its own, so that where WPF is missing (the
        // command line under Mono) the load failure is one the try above swallows.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void HookApplicationExit()
        {
            if (Application.Current != null)
            {
                Application.Current.Exit += Current_Exit;
            }
        }

        private static Dispatcher Dispatcher
        {
            get;
        }

        private static void Application_ApplicationExit(object sender, EventArgs e)
        {
            Dispose();
        }

        private static void Current_Exit(object sender, ExitEventArgs e)
        {
            Dispose();
        }

        internal static event DeviceChangeEventHandle DeviceAdded;
        internal static event DeviceChangeEventHandle DeviceRemved;

        internal static SolsaTiaiceCollection Devices
        {
            get; private set;
        }
        private static ManagementEventWatcher ManagementWatcher
        {
            get;
        }

        private static void ManagementWatcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            // TargetInstance is the Win32_PnPEntity the event concerns; ClassGuid is null for
            // entities with no device class, and those events are ignored.
            var targetInstance = (ManagementBaseObject)e.NewEvent.GetPropertyValue("TargetInstance");
            var classID = targetInstance.GetPropertyValue("ClassGuid");

            if (classID == null)
            {
                return;
            }
            // ClassGuid arrives as a braced string, which the Guid constructor parses; events for
            // classes the table has no key for are dropped.
            Guid clsID = new Guid((string)classID);
            if (!Devices.ContainsKey(clsID))
            {
                return;
            }
            // Built from the event's own instance, so on deletion its DeviceID is the same key the
            // entry was added under.
            var device = new USBDeviceInfo(targetInstance, clsID);
            // The event's WMI class name tells creation from deletion; modification events match
            // neither case and change nothing.
            switch (e.NewEvent.ClassPath.ClassName)
            {
                case "__InstanceDeletionEvent":
                    Devices[clsID].Remove(device.DeviceID);
                    if (DeviceRemved != null)
                    {
                        // BeginInvoke queues the handler with the device as its argument and
                        // returns at once, after the table has already been changed.
                        Dispatcher.BeginInvoke(DeviceRemved, device);
                    }
                    break;

                case "__InstanceCreationEvent":
                    Devices[clsID].Add(device.DeviceID, device);
                    RaiseDeviceAdded(device);
                    break;
            }
        }

        /// <summary>
        ///     To enumerate all PnP Devices
        /// </summary>
        public static void EnumerateDevices()
        {
            // A fresh table replaces the old one, and only class GUIDs that the newly built table
            // already holds as keys get filled; devices of any other class are skipped.
            Devices = new SolsaTiaiceCollection();
            ManagementObjectSearcher search = new ManagementObjectSearcher("Select * From Win32_PnPEntity");
            ManagementObjectCollection queryCollection = search.Get();
            search.Dispose();
            foreach (ManagementObject mo in queryCollection.OfType<ManagementObject>())
            {
                var classID = mo.GetPropertyValue("ClassGuid");
                if (classID == null)
                {
                    continue;
                }
                Guid clsID = new Guid((string)classID);
                if (Devices.ContainsKey(clsID))
                {
                    var deviceInfo = new USBDeviceInfo(mo, clsID);
                    Devices[clsID].Add(deviceInfo.DeviceID, deviceInfo);
                }
            }
            queryCollection.Dispose();
        }

        public static void EnumerateDevice(string hardwareID, Guid classID)
        {
            // Single quotes are backslash-escaped so the ID fits inside the WQL string literal; a
            // null ID becomes empty, which gives the pattern '%%' and matches every entity.
            var escapedHardwareID = (hardwareID ?? string.Empty).Replace("'", "\\'");
            ManagementObjectSearcher search = new ManagementObjectSearcher($"Select * From Win32_PnPEntity WHERE DeviceID Like '%{escapedHardwareID}%'");
            var queryCollection = search.Get();
            search.Dispose();
            // The class's entries are cleared only when the query found something, so a lookup
            // with no match leaves earlier entries in place. Each match is stored under the given
            // classID, whatever its own ClassGuid is.
            if (queryCollection.Count > 0)
            {
                if (Devices.ContainsKey(classID))
                {
                    Devices[classID].Clear();
                }
            }
            foreach (ManagementObject mo in queryCollection.OfType<ManagementObject>())
            {
                if (Devices.ContainsKey(classID))
                {
                    var deviceInfo = new USBDeviceInfo(mo, classID);
                    Devices[classID].Add(deviceInfo.DeviceID, deviceInfo);
                }
            }
            queryCollection.Dispose();
        }

        private static void RaiseDeviceAdded(USBDeviceInfo info)
        {
            if (DeviceAdded != null)
            {
                Dispatcher.BeginInvoke(DeviceAdded, info);
            }
        }

        private static void EnumerateDrivers()
        {
            ManagementObjectSearcher search = new ManagementObjectSearcher("Select * from Win32_PnPSignedDriver");
            var queryCollection = search.Get();
            search.Dispose();
            foreach (ManagementObject mo in queryCollection.OfType<ManagementObject>())
            {
                var hardwareID = mo.GetPropertyValue("HardWareID");
                if (hardwareID == null)
                {
                    continue;
                }
                hardwareID.ToString();
            }
            queryCollection.Dispose();
        }

        /// <summary>
        /// The event handler and both exit handlers are detached before the watcher is stopped and
        /// disposed.
        /// </summary>
        public static void Dispose()
        {
            if (Application.Current != null)
            {
                Application.Current.Exit -= Current_Exit;
            }
            System.Windows.Forms.Application.ApplicationExit -= Application_ApplicationExit;
            ManagementWatcher.EventArrived -= ManagementWatcher_EventArrived;
            ManagementWatcher.Stop();
            ManagementWatcher.Dispose();
        }
    }
}
