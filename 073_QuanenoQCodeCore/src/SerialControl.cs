/*
 * Gathers the pin and voltage-level choices for serial control: three general pins, SPI clock,
 * data and trigger level, reset and data pins, and IR data and busy level.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Core
{
    public class SerialControl
    {
        public SerialControlMode Modes { get; set; }

        public IoPin Pin1 { get; set; }

        public IoPin Pin2 { get; set; }

        public IoPin Pin3 { get; set; }

        public IoPin SpiClock { get; set; }

        public IoPin SpiData { get; set; }

        public VoltageLevel SpiTrigger { get; set; }

        public IoPin Ny3Reset { get; set; }

        public IoPin Ny3Data { get; set; }

        public IoPin IrData { get; set; }

        public VoltageLevel IrBusy { get; set; }
    }
}
