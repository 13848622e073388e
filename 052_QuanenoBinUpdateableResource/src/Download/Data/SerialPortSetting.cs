/*
 * Serial port parameters: the port name and parity, with defaults of 1,000,000 baud, 8 data bits
 * and one stop bit.
 */
using System.IO.Ports;

namespace Quaneno.Bin.UpdateableResource.Download.Data
{
    public class SerialPortSetting
    {
        public string PortName { get; set; }

        public Parity Parity { get; set; }

        public int BaudRate { get; set; } = 1000000;

        public int DataBits { get; set; } = 8;

        public StopBits StopBits { get; set; } = StopBits.One;
    }
}
