/*
 * Defines a selectable connection target that can be sorted, compared and turned into a link at a
 * chosen baud rate. It is implemented here for a named serial port, whose parity, data bits and
 * stop bits come from the Connection.
 */
using System;

namespace Quaneno.CALVAVO.Device
{
    public class UARTConnectionDevice : Core.NotifyData, IConnectionDevice
    {
        #region 屬性
        private string port;
        protected string Port
        {
            get => port;
            // Text mirrors Port, so a port change is announced as a change to Text.
            set { port = value; OnPropertyChanged(nameof(Text)); }
        }
        public string Text => Port;
        #endregion

        #region 建構子
        internal UARTConnectionDevice(string port)
        {
            Port = port;
        }
        #endregion

        /// <summary>
        /// Orders by port name. A null own port gives -1. A non-serial other compares the name
        /// against null, which sorts this device after it.
        /// </summary>
        public int CompareTo(IConnectionDevice other) => Port?.CompareTo((other as UARTConnectionDevice)?.Port) ?? -1;

        public IConnectionElement GenerateConnectionElement(Connection connection, int baudRate)
        {
            return new UARTConnectionElement(Port, baudRate, connection.Parity.Value, connection.DataBits.Value, connection.StopBits.Value);
        }

        /// <summary>
        /// False when this port is null or the other device is not a serial device.
        /// </summary>
        public bool Equals(IConnectionDevice other) => Port?.Equals((other as UARTConnectionDevice)?.Port) ?? false;
    }

    public interface IConnectionDevice : IComparable<IConnectionDevice>, IEquatable<IConnectionDevice>
    {
        string Text { get; }
        IConnectionElement GenerateConnectionElement(Connection connection, int baudRate);
    }
}
