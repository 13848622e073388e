// Stand-in for InTheHand.Net (32feet.NET), the Bluetooth library the CALVAVO device layer finds
// paired devices and opens their serial-port service through; no registry serves it. It has no
// radio behind it: discovery finds no device, and connecting answers that no device is there.
// Only the members the project calls are here.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using InTheHand.Net.Bluetooth;

namespace InTheHand.Net
{
    /// <summary>
    /// The 48-bit address of a Bluetooth device.
    /// </summary>
    public sealed class BluetoothAddress : IEquatable<BluetoothAddress>
    {
        private readonly ulong _value;

        public BluetoothAddress(ulong value)
        {
            _value = value & 0xFFFFFFFFFFFFUL;
        }

        public bool Equals(BluetoothAddress other) => other != null && other._value == _value;

        public override bool Equals(object obj) => Equals(obj as BluetoothAddress);

        public override int GetHashCode() => _value.GetHashCode();

        public override string ToString() => _value.ToString("X12");
    }
}

namespace InTheHand.Net.Bluetooth
{
    /// <summary>
    /// Service class ids of the Bluetooth profiles.
    /// </summary>
    public static class BluetoothService
    {
        /// <summary>
        /// The Serial Port Profile (SPP) service class, 0x1101 on the Bluetooth base UUID.
        /// </summary>
        public static readonly Guid SerialPort = new Guid("00001101-0000-1000-8000-00805F9B34FB");
    }
}

namespace InTheHand.Net.Sockets
{
    /// <summary>
    /// What is known of one remote device.
    /// </summary>
    public sealed class BluetoothDeviceInfo : IEquatable<BluetoothDeviceInfo>
    {
        public BluetoothDeviceInfo(BluetoothAddress address)
        {
            DeviceAddress = address;
            DeviceName = address?.ToString() ?? string.Empty;
        }

        public BluetoothAddress DeviceAddress { get; }

        public string DeviceName { get; }

        /// <summary>
        /// There is no radio, so no device is ever connected.
        /// </summary>
        public bool Connected => false;

        /// <summary>
        /// Reads the device state again; there is nothing to read.
        /// </summary>
        public void Refresh()
        {
        }

        public bool Equals(BluetoothDeviceInfo other) => other != null && Equals(DeviceAddress, other.DeviceAddress);

        public override bool Equals(object obj) => Equals(obj as BluetoothDeviceInfo);

        public override int GetHashCode() => DeviceAddress?.GetHashCode() ?? 0;
    }

    /// <summary>
    /// The client side of a Bluetooth connection.
    /// </summary>
    public class BluetoothClient : IDisposable
    {
        private bool _disposed;

        /// <summary>
        /// Whether the client has an open connection: never, as no device is there to answer.
        /// </summary>
        public bool Connected => false;

        /// <summary>
        /// The devices paired with this machine: none, as there is no radio.
        /// </summary>
        public IEnumerable<BluetoothDeviceInfo> PairedDevices
        {
            get
            {
                ThrowIfDisposed();
                return new BluetoothDeviceInfo[0];
            }
        }

        /// <summary>
        /// Connects to the service of the device; no device is there to answer.
        /// </summary>
        public void Connect(BluetoothAddress address, Guid service)
        {
            ThrowIfDisposed();
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            throw new SocketException((int)SocketError.HostNotFound);
        }

        /// <summary>
        /// The stream of an open connection; there never is one.
        /// </summary>
        public NetworkStream GetStream()
        {
            ThrowIfDisposed();
            throw new InvalidOperationException("The client is not connected.");
        }

        public void Close()
        {
            Dispose();
        }

        public void Dispose()
        {
            _disposed = true;
        }

        private void ThrowIfDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(BluetoothClient));
            }
        }
    }
}
