/*
 * Three EventArgs types carry status changes: an old and new DeviceStatus pair, an old and new
 * IcStatus pair, and a single visibility flag. Each value is set only in its constructor and
 * exposed through read-only properties, so an instance cannot change after it is raised.
 */
using System;
using Quaneno.USBClassLibrary;


namespace Miviria.ValneBex.Device
{
    public class DeviceStatusEventArgs : EventArgs
    {
        private DeviceStatus oldStatus;
        private DeviceStatus newStatus;

        public DeviceStatus OldStatus
        {
            get { return oldStatus; }
        }

        public DeviceStatus NewStatus
        {
            get { return newStatus; }
        }

        public DeviceStatusEventArgs(DeviceStatus oldStatus, DeviceStatus newStatus)
        {
            this.oldStatus = oldStatus;
            this.newStatus = newStatus;
        }
    }

    public class IcStatusEventArgs : EventArgs
    {
        private IcStatus _oldStatus;
        private IcStatus _newStatus;

        public IcStatus OldStatus
        {
            get { return _oldStatus; }
        }

        public IcStatus NewStatus
        {
            get { return _newStatus; }
        }

        public IcStatusEventArgs(IcStatus oldStatus, IcStatus newStatus)
        {
            _oldStatus = oldStatus;
            _newStatus = newStatus;
        }
    }

    /// <summary>
    /// Unlike the two status-change types above, this carries only the new visibility and no
    /// previous value.
    /// </summary>
    public class IcStatusVisibleEventArgs : EventArgs
    {
        private bool _isVisible;

        public bool IsVisible
        {
            get { return _isVisible; }
        }

        public IcStatusVisibleEventArgs(bool isVisible)
        {
            _isVisible = isVisible;
        }
    }
}
