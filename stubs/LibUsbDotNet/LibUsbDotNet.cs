// Stand-in for LibUsbDotNet, the USB library the writers' recovery kernel talks to the hardware
// through; no registry serves it. It has no USB backend, so it finds no device: OpenUsbDevice
// answers null and nothing can be opened. Only the members the project calls are here.
using LibUsbDotNet.Info;
using LibUsbDotNet.Main;

namespace LibUsbDotNet
{
    /// <summary>
    /// An opened USB device. None is ever found by this stand-in.
    /// </summary>
    public abstract class UsbDevice
    {
        /// <summary>
        /// Finds and opens the first device the finder matches; null when there is none, which is
        /// always the case here.
        /// </summary>
        public static UsbDevice OpenUsbDevice(UsbDeviceFinder usbDeviceFinder)
        {
            return null;
        }

        public abstract UsbDeviceInfo Info { get; }

        public abstract bool IsOpen { get; }

        public abstract UsbEndpointReader OpenEndpointReader(ReadEndpointID readEndpointID);

        public abstract UsbEndpointWriter OpenEndpointWriter(WriteEndpointID writeEndpointID);

        public abstract bool Close();
    }

    /// <summary>
    /// The part of a device that sets its configuration and claims interfaces.
    /// </summary>
    public interface IUsbDevice
    {
        bool SetConfiguration(byte config);

        bool ClaimInterface(int interfaceID);

        bool ReleaseInterface(int interfaceID);
    }

    public abstract class UsbEndpointReader
    {
        public abstract ErrorCode Read(byte[] buffer, int timeout, out int transferLength);
    }

    public abstract class UsbEndpointWriter
    {
        public abstract ErrorCode Write(byte[] buffer, int timeout, out int transferLength);
    }
}

namespace LibUsbDotNet.Main
{
    /// <summary>
    /// Matches devices by vendor and product id.
    /// </summary>
    public class UsbDeviceFinder
    {
        public UsbDeviceFinder(int vid, int pid)
        {
            this.Vid = vid;
            this.Pid = pid;
        }

        public int Vid { get; }

        public int Pid { get; }
    }

    public enum ErrorCode
    {
        None = 0,
        Ok = 0,
        Error = -5,
        IoTimedOut = -7,
        DeviceNotFound = -11,
    }

    public enum ReadEndpointID : byte
    {
        Ep01 = 0x81,
        Ep02 = 0x82,
        Ep03 = 0x83,
        Ep04 = 0x84,
    }

    public enum WriteEndpointID : byte
    {
        Ep01 = 0x01,
        Ep02 = 0x02,
        Ep03 = 0x03,
        Ep04 = 0x04,
    }
}

namespace LibUsbDotNet.Info
{
    public abstract class UsbDeviceInfo
    {
        public abstract UsbDeviceDescriptor Descriptor { get; }
    }

    public class UsbDeviceDescriptor
    {
        /// <summary>
        /// The device release number in binary coded decimal.
        /// </summary>
        public short BcdDevice { get; set; }
    }
}
