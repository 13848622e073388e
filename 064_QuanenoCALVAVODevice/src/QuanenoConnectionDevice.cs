/*
 * Wraps an in-system-programming device with a display text so device lists can be sorted and
 * matched. Sorting ranks devices first by where their type sits in DeviceUtil.DEVICE_COLLECTION,
 * then by text. Equality depends only on the wrapped device.
 */
using Quaneno.CALVAVO.Core;
using Quaneno.USBClassLibrary;
using System;

namespace Quaneno.CALVAVO.Device
{
    public class QuanenoConnectionDevice : NotifyData, IQuanenoConnectionDevice
    {
        #region 屬性
        public string Text { get; }
        public IInSystemProgramingDevice Device { get; }
        /// <summary>
        /// -1 cast to DeviceType marks an entry that has no device.
        /// </summary>
        public DeviceType Type => Device != null ? Device.Type : (DeviceType)(-1);
        #endregion

        #region 建構子
        internal QuanenoConnectionDevice(string text, IInSystemProgramingDevice device)
        {
            Text = text;
            Device = device;
        }
        #endregion

        #region 方法
        public int CompareTo(IQuanenoConnectionDevice other)
        {
            // A type missing from the list gets index -1 and sorts before every listed type. For
            // example, Bluetooth (0) comes before USB (1) whatever their texts are.
            int index1 = DeviceUtil.DEVICE_COLLECTION.IndexOf(Device.Type);
            int index2 = DeviceUtil.DEVICE_COLLECTION.IndexOf(other.Device.Type);
            if (index1 > index2) { return 1; }
            else if (index1 < index2) { return -1; }
            return Text.CompareTo(other.Text);
        }

        /// <summary>
        /// Equal only when both entries wrap the same device instance; the text is not compared.
        /// </summary>
        public bool Equals(IQuanenoConnectionDevice other) => other.Device == Device;
        #endregion
    }

    public interface IQuanenoConnectionDevice : IComparable<IQuanenoConnectionDevice>, IEquatable<IQuanenoConnectionDevice>
    {
        string Text { get; }
        DeviceType Type { get; }
        IInSystemProgramingDevice Device { get; }
    }
}
