/*
 * Adapts a SerialPort to IConnectionElement. After Dispose the port reference is null, and the
 * port-backed members then fall back quietly. Getters return -1, false or 0, Read returns 0, and
 * the other calls do nothing.
 */
using System.IO.Ports;

namespace Quaneno.CALVAVO.Device
{
    internal class UARTConnectionElement : IConnectionElement
    {
        #region 屬性
        protected SerialPort SerialPort { get; private set; }
        public int WriteTimeout { get => SerialPort?.WriteTimeout ?? -1; set { if (SerialPort != null) { SerialPort.WriteTimeout = value; } } }
        public bool IsOpen => SerialPort?.IsOpen ?? false;
        public int BytesToRead => SerialPort?.BytesToRead ?? 0;
        /// <summary>
        /// Fixed at two seconds whatever the baud rate.
        /// </summary>
        public int DataTimeOutMillisecond => 2000;
        #endregion

        #region 建構子
        public UARTConnectionElement(string port, int baudRate, Parity parity, int bataBits, StopBits stopBits)
        {
            // The port is created closed, so Open must be called before reading or writing.
            SerialPort = new SerialPort(port, baudRate, parity, bataBits, stopBits);
        }
        #endregion

        public void Open() => SerialPort?.Open();

        public void Close(int timeout) => SerialPort?.Close();

        public void Write(byte[] buffer, int offset, int count) => SerialPort?.Write(buffer, offset, count);

        public int Read(byte[] buffer, int offset, int count) => SerialPort?.Read(buffer, offset, count) ?? 0;

        public void Dispose()
        {
            SerialPort?.Dispose();
            // Setting the port to null makes a second Dispose harmless.
            SerialPort = null;
        }

        public void Reconnect() { }
    }
}
