using System.Collections.Generic;

namespace Quaneno.QCode.Core.Project
{
    /// <summary>
    /// Low voltage detection.
    /// </summary>
    public class LVDOption
    {
        public bool Enabled { get; set; }

        public bool PowerOnDetect { get; set; }

        /// <summary>
        /// Debounce time in ms.
        /// </summary>
        public int Debounce { get; set; }

        public int Level { get; set; }
    }

    /// <summary>
    /// Resistance to frequency converter and its four pins.
    /// </summary>
    public class RFCDataSet
    {
        public bool Enabled { get; set; }

        public IoPin RS { get; set; }

        public IoPin RR { get; set; }

        public IoPin RRL { get; set; }

        public IoPin CX { get; set; }
    }

    /// <summary>
    /// Infrared sending and receiving.
    /// </summary>
    public class IROptions
    {
        public bool TX { get; set; }

        public bool RX { get; set; }

        /// <summary>
        /// IR is in use when it sends or receives.
        /// </summary>
        public bool Enable => TX || RX;

        public ShutDownLevelType Active { get; set; }

        /// <summary>
        /// Carrier frequency in Hz; 0 for none.
        /// </summary>
        public int CarrierFreq { get; set; }

        public int CRC { get; set; }

        /// <summary>
        /// Bits of a code; 0 stands for the default of 8.
        /// </summary>
        public int Bit { get; set; }

        public IrWakeupOption Wakeup { get; } = new IrWakeupOption();
    }

    /// <summary>
    /// Waking up from sleep on an IR signal; the three times are in us.
    /// </summary>
    public class IrWakeupOption
    {
        public bool Enable { get; set; }

        public IrWakeupType Type { get; set; }

        public ActionTimer Timer { get; set; }

        public int Stabilization { get; set; }

        public int Sleep { get; set; }

        public int Active { get; set; }
    }

    /// <summary>
    /// Clock sources, sleep mode and low voltage reset.
    /// </summary>
    public class OscillatorOption
    {
        public ClockMode Clock { get; set; }

        public ClockMode HighClock { get; set; }

        public OscillatorMode OscMode { get; set; }

        public OscillatorMode HighClockMode { get; set; }

        public OscillatorMode LowClockMode { get; set; }

        public SleepMode Sleep { get; set; }

        public VoltageMode LVR { get; set; }

        public bool LVR_Halt { get; set; }

        public VoltageMode SPI_Flash_Voltage { get; set; }
    }

    public class I2COption
    {
        public bool Enable { get; set; }

        public I2CMode Mode { get; set; }

        public SpeedMode Speed { get; set; } = SpeedMode.Fast;

        public AddressMode AddressMode { get; set; } = AddressMode.Bit7;

        public bool EnableAddress { get; set; }

        public int DeviceAddress { get; set; }

        /// <summary>
        /// Time out in ms.
        /// </summary>
        public int TimeOut { get; set; }
    }

    /// <summary>
    /// Common code file shared between projects.
    /// </summary>
    public class CommonCodeOption
    {
        public bool Enabled { get; set; }

        public string FileName { get; set; } = string.Empty;
    }

    /// <summary>
    /// In-system programming.
    /// </summary>
    public class ISPOption
    {
        public ISPMode Mode { get; set; }

        public FlashSizeType SPIFlash { get; set; }

        public int UART_Baudrate { get; set; }
    }

    public class StorageModualOption
    {
        public StorageMode Mode { get; set; }

        public StorageLoaction Location { get; set; }
    }

    /// <summary>
    /// Pins used as ADC inputs.
    /// </summary>
    public class ADCOption
    {
        public List<IoPin> Pins { get; } = new List<IoPin>();
    }
}
