/*
 * Gathers the project-wide settings into one mutable object graph: ProjectOptions holds scalar
 * settings and one option object per subsystem, and the classes after it define the realtime play,
 * echo, SPI flash, test mode, UART and wave ID options. Defaults come only from property
 * initializers, so a property without one starts at its type's zero value, not at an enum's
 * DefaultValue; TimeBaseMode therefore starts at None rather than F_0_512. The nested option
 * objects in ProjectOptions are get-only and built with their owner, so callers edit them in place
 * and never replace them.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Core.Data;

namespace Quaneno.QCode.Core.Project
{
    public class ProjectOptions
    {
        /// <summary>
        /// Clock - Timer Base
        /// </summary>
        public TimeBaseMode TimeBaseMode { get; set; }

        /// <summary>
        /// Starts as an empty string rather than null, so it can be read or concatenated without a
        /// null check.
        /// </summary>
        public string ClientName { get; set; } = string.Empty;

        /// <summary>
        /// Voltage - System_VDD_Voltage
        /// </summary>
        public VoltageMode Voltage { get; set; } = VoltageMode.V_3_0;

        /// <summary>
        /// Voltage - SPI0_VDD_Voltage
        /// </summary>
        public VoltageMode SPI0_VDD_Voltage { get; set; }

        /// <summary>
        /// Direct-key and matrix-key debounce are stored separately, so each can be tuned on its
        /// own; both start at 16.
        /// </summary>
        public int Debounce { get; set; } = 16;
        public int MatrixDebounce { get; set; } = 16;
        /// <summary>
        /// Both power-on trigger flags start true, unlike Comparator and ComparatorCounter, which
        /// start false.
        /// </summary>
        public bool PowerOnTrigger { get; set; } = true;
        public bool MatrixPowerOnTrigger { get; set; } = true;

        /// <summary>
        /// FD资料存储的类型(共十种)
        /// </summary>
        public FDType Fd { get; set; }

        /// <summary>
        /// 预留空间
        /// </summary>
        public int Random { get; set; }

        public bool Comparator { get; set; }
        public bool ComparatorCounter { get; set; }

        /// <summary>
        /// 中断服务项目
        /// </summary>
        public InterruptServiceMode InterruptMode { get; set; }

        public VoiceOutputConfigure VoiceOutput { get; } = new VoiceOutputConfigure();

        public SoundLocalizationConfigure SoundLocalization { get; } = new SoundLocalizationConfigure();

        public string Reset { get; set; } = string.Empty;

        /// <summary>
        /// F_128 has the value 128. Without this initializer the property would start at 0, which
        /// no PwmFrameRate member names.
        /// </summary>
        public PwmFrameRate PWMFrameRate { get; set; } = PwmFrameRate.F_128;

        public LVDOption LVD { get; } = new LVDOption();

        public int ScanKeyInterval { get; set; } = 1;

        public int ScanKeySetupTime { get; set; } = 256;

        public ShortDebounceData ShortDebounce { get; } = new ShortDebounceData();

        public int PWMIOStep { get; set; } = 32;

        public PB_VDD PBVDD { get; set; }

        public RFCDataSet RFC { get; } = new RFCDataSet();

        public IROptions IR { get; } = new IROptions();

        public OscillatorOption OSC { get; } = new OscillatorOption();

        public SPIOption SPIFlash { get; } = new SPIOption();

        /// <summary>
        /// Unlike the get-only option objects, this list is settable, so a caller may swap in a
        /// whole new list; it starts empty, not null.
        /// </summary>
        public List<AudioOptionItem> AudioOptions { get; set; } = new List<AudioOptionItem>();

        public TestModeOption TestMode { get; } = new TestModeOption();

        public WaveIDOption WaveID { get; } = new WaveIDOption();

        /// <summary>
        /// Real-time Play Options
        /// </summary>
        public RealtimePlayOption RealtimePlay { get; } = new RealtimePlayOption();

        public SoundEffectOption SoundEffect { get; } = new SoundEffectOption();

        public I2COption I2C { get; } = new I2COption();

        public UARTOptions UART { get; } = new UARTOptions();

        /// <summary>
        /// Has no initializer, so it starts null, while ClientName and Reset start as empty
        /// strings.
        /// </summary>
        public string AudioFilter { get; set; }

        public CommonCodeOption COC { get; } = new CommonCodeOption();

        public ISPOption ISP { get; } = new ISPOption();

        /// <summary>
        /// Storage Modual
        /// </summary>
        public StorageModualOption StorageModual { get; } = new StorageModualOption();

        public ADCOption ADC_Input { get; } = new ADCOption();

        /// <summary>
        /// 噪音偵測
        /// </summary>
        public Option.SoundDetection SoundDetection { get; } = new Option.SoundDetection();

        /// <summary>
        /// 音高偵測
        /// </summary>
        public Option.PitchDetection PitchDetection { get; } = new Option.PitchDetection();
    }

    /// <summary>
    /// SamplingRate, DelayTime and RepeatTimes start at the same 8000, 160 and 2 as
    /// ADPCM_Echo_Option's MaxSamplingRate, DelayTime and RepeatTimes.
    /// </summary>
    public class RealtimePlayOption
    {
        public int SamplingRate { get; set; } = 8000;
        public bool AdvanceQuality { get; set; } = true;
        public int DelayTime { get; set; } = 160;
        public int RepeatTimes { get; set; } = 2;
        public bool SuppressHowling { get; set; }
        public int ChorusDelay1 { get; set; } = 30;
        public int ChorusDelay2 { get; set; } = 30;
    }

    /// <summary>
    /// Holds two separate echo option instances, so changing one leaves the other untouched.
    /// </summary>
    public class SoundEffectOption
    {
        public ADPCM_Echo_Option ADPCM_CH1_Echo { get; } = new ADPCM_Echo_Option();
        public ADPCM_Echo_Option ADM_Echo { get; } = new ADPCM_Echo_Option();
    }

    public class ADPCM_Echo_Option
    {
        public int MaxSamplingRate { get; set; } = 8000;
        public bool AdvanceQuality { get; set; } = true;
        public int DelayTime { get; set; } = 160;
        public int RepeatTimes { get; set; } = 2;
    }

    /// <summary>
    /// Success and Fail start on pins 0 and 1 of port A. Unlike SPI0 and SPI1, these two pins are
    /// settable; HasSuccessPin starts false.
    /// </summary>
    public class SPIOption
    {
        public bool HasSuccessPin { get; set; }

        public SPI0Option SPI0 { get; } = new SPI0Option();

        public SPI1Option SPI1 { get; } = new SPI1Option();

        public IoPin Success { get; set; } = new IoPin(Quaneno.Core.MicronPort.PortA, 0);

        public IoPin Fail { get; set; } = new IoPin(Quaneno.Core.MicronPort.PortA, 1);
    }

    /// <summary>
    /// Code access starts at Single (1), while DataAccessMode and XIP have no initializer and start
    /// at Disable, the zero value of each enum. PB4PB5_Power starts at VDD (1).
    /// </summary>
    public class SPI0Option
    {
        public SPIModeOption CodeAccessMode { get; set; } = SPIModeOption.Single;

        public SPIModeOption DataAccessMode { get; set; }

        public XIPModeOption XIP { get; set; }

        public int SectorEraseMaxTime { get; set; } = 750;

        public int BlockEraseMaxTime { get; set; } = 5300;

        public bool Keep_VDD { get; set; }

        public PowerMode PB4PB5_Power { get; set; } = PowerMode.VDD;
    }

    /// <summary>
    /// Uses the same erase-time defaults as SPI0Option, 750 and 5300, but has no code access, XIP
    /// or PB4/PB5 power setting.
    /// </summary>
    public class SPI1Option
    {
        public SPIModeOption DataAccessMode { get; set; }

        public bool Keep_VDD { get; set; }

        public int SectorEraseMaxTime { get; set; } = 750;

        public int BlockEraseMaxTime { get; set; } = 5300;

    }

    /// <summary>
    /// Enable is a nullable bool, so it holds three states, with null distinct from false; the
    /// Input and Output pins start null.
    /// </summary>
    public class TestModeOption
    {
        public bool? Enable { get; set; }

        public IoPin Input { get; set; }

        public IoPin Output { get; set; }
    }

    /// <summary>
    /// BaudRate starts at 0, Parity at its enum's zero value, and the RX and TX pins at null, since
    /// none of them has an initializer. StopBit is a double, so a fractional count such as 1.5
    /// fits.
    /// </summary>
    public class UARTOptions
    {
        public bool Enable { get; set; }

        public UARTMode Mode { get; set; } = UARTMode.TX;

        public int BaudRate { get; set; }

        public int Timer { get; set; } = 3;

        public UARTParity Parity { get; set; }

        public bool Check_Stop { get; set; } = true;

        public int DataLength { get; set; } = 8;

        public double StopBit { get; set; } = 1;

        public IoPin RX { get; set; }

        public IoPin TX { get; set; }
    }

    /// <summary>
    /// TX and RX are independent flags that both start false; CommandCount starts at 8.
    /// </summary>
    public class WaveIDOption
    {
        public bool TX { get; set; }

        public bool RX { get; set; }

        public int CommandCount { get; set; } = 8;
    }
}
