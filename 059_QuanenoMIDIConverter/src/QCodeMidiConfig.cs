/*
 * Holds the settings for one MIDI conversion: the constructor stores the caller's paths, output
 * provider and flags, links a cancellation source to the caller's token, and then loads an XML
 * config file into the chip and timing properties. A missing file or bad XML content does not
 * throw; it records an error code, and IsReadOk reports whether that code stayed at None. Progress
 * sent through TotalProgress reaches the ProgressChange event with this object as sender, and
 * either Cancel or the caller's token cancels Token.
 */
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace Quaneno.MIDIConverter;

public class QCodeMidiConfig
{
    /// <summary>
    /// Highest config Version accepted; a file declaring 3 or more is rejected with E0040, while 2
    /// or lower passes.
    /// </summary>
    internal int SupportVersion { get; } = 2;

    /// <summary>
    /// Initializes a new instance of the <see cref="QCodeMidiConfig"/> class.
    /// </summary>
    public QCodeMidiConfig(
        string midiConfigPath,
        string qmdFilePath,
        IOutputStreamProvider outputStreamProvider,
        bool isReadInformation,
        bool isEncrypt = true,
        bool isSPIFlash = false,
        CancellationToken cancellationToken = default)
    {
        QmdFilePath = qmdFilePath;

        OutputStreamProvider = outputStreamProvider;
        IsReadInformation = isReadInformation;
        IsEncrypt = isEncrypt;
        IsSPIFlash = isSPIFlash;
        // A linked source lets Cancel stop this conversion on its own, while cancelling the
        // caller's token still propagates into Token.
        CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

        // Wraps the event so internal code can report progress without knowing the subscribers;
        // with none attached, the null-conditional call drops the report.
        TotalProgress = new RelayProgressHandler((progress, state) =>
        {
            this.ProgressChange?.Invoke(this, new ProgressChangedEventArgs(progress, state));
        });

        // Runs last, so the error code it sets is the state seen once construction finishes.
        this.ReadMidiConfigFile(midiConfigPath);
    }

    internal void ReadMidiConfigFile(string filePath)
    {
        // Cleared first so a repeated read does not keep an error from an earlier one.
        this.MidiErrorCode = MidiErrorCode.None;

        if (File.Exists(filePath) == false)
        {
            this.MidiErrorCode = MidiErrorCode.E0008;
            return;
        }

        using StreamReader reader = new(filePath, true);

        // The reader is opened before this try, so an I/O failure while opening propagates out of
        // the caller instead of becoming an error code.
        try
        {
            var xdoc = XDocument.Load(reader);
            var midiConfigFileElement = xdoc.Element("MidiConfigFile");
            if (midiConfigFileElement == null)
            {
                this.MidiErrorCode = MidiErrorCode.E0039;
                return;
            }

            var xVersion = midiConfigFileElement.Attribute("Version");

            // A missing Version attribute or a non-numeric value throws here and ends in the catch
            // as E0039.
            this.Version = Convert.ToInt32(xVersion.Value);

            if (this.Version > this.SupportVersion)
            {
                this.MidiErrorCode = MidiErrorCode.E0040;

                return;
            }

            // The 0xFF cast marks the family as unset: a missing ChipFamily element or text
            // Enum.TryParse rejects leaves it in place, and the check below fails with E0039.
            // Numeric strings also parse, so a file giving 255 is rejected the same way.
            this.ChipFamily = (ChipFamily)0xFF;
            var chipFamily = midiConfigFileElement.Element("ChipFamily");
            if (chipFamily != null && Enum.TryParse(chipFamily.Value, out ChipFamily parsedChipFamily))
            {
                this.ChipFamily = parsedChipFamily;
            }

            if (this.ChipFamily == (ChipFamily)0xFF)
            {
                this.MidiErrorCode = MidiErrorCode.E0039;

                return;
            }

            // The optional elements below overwrite their property only when present and
            // parseable; these first five otherwise keep whatever value they already had, whereas
            // the FIFO counts and format version are first reset to 0, 0 and V2.
            var systemClock = midiConfigFileElement.Element("SystemClock");
            if (systemClock != null && int.TryParse(systemClock.Value, out var parsedSystemClock))
            {
                this.SystemClock = parsedSystemClock;
            }

            // bool.TryParse ignores case, so True, true and TRUE all enable the option; any other
            // text leaves it unchanged.
            var codeSizeOptimization = midiConfigFileElement.Element("CodeSizeOptimization");
            if (codeSizeOptimization != null && bool.TryParse(codeSizeOptimization.Value, out var parsedCodeSizeOptimization))
            {
                this.CodeSizeOptimization = parsedCodeSizeOptimization;
            }

            var pitchBendFixedFactor = midiConfigFileElement.Element("PitchBendFixedFactor");
            if (pitchBendFixedFactor != null && bool.TryParse(pitchBendFixedFactor.Value, out var parsedPitchBendFixedFactor))
            {
                this.PitchBendFixedFactor = parsedPitchBendFixedFactor;
            }

            var nY5Compatibl = midiConfigFileElement.Element("NY5Compatible");
            if (nY5Compatibl != null && bool.TryParse(nY5Compatibl.Value, out var parsedNY5Compatible))
            {
                this.NY5Compatible = parsedNY5Compatible;
            }

            var spiAccessMode = midiConfigFileElement.Element("SpiAccessMode");
            if (spiAccessMode != null && Enum.TryParse(spiAccessMode.Value, out SpiAccessMode parsedSpiAccessMode))
            {
                this.SPIAccessMode = parsedSpiAccessMode;
            }

            this.DacFIFOCount = 0;
            var dacFIFOCount = midiConfigFileElement.Element("DacFIFOCount");
            if (dacFIFOCount != null && int.TryParse(dacFIFOCount.Value, out var fifoCount))
            {
                this.DacFIFOCount = fifoCount;
            }

            this.SpiFIFOCount = 0;
            var spiFIFOCount = midiConfigFileElement.Element("SpiFIFOCount");
            if (spiFIFOCount != null && int.TryParse(spiFIFOCount.Value, out var spiFifoCount))
            {
                this.SpiFIFOCount = spiFifoCount;
            }

            this.MidiFormatVersion = MidiFormatVersion.V2;
            var nY7FormatVersion = midiConfigFileElement.Element("NY7FormatVersion");
            if (nY7FormatVersion != null && Enum.TryParse(nY7FormatVersion.Value, out MidiFormatVersion mfVersion))
            {
                this.MidiFormatVersion = mfVersion;
            }
        }
        catch (Exception)
        {
            this.MidiErrorCode = MidiErrorCode.E0039;

            return;
        }
    }

    /// <summary>
    /// 是否成功表示
    /// </summary>
    internal bool IsReadOk => this.MidiErrorCode == MidiErrorCode.None;

    internal MidiErrorCode MidiErrorCode { get; private set; }
    internal int Version { get; private set; }

    private CancellationTokenSource CancellationTokenSource { get; }

    internal CancellationToken Token => this.CancellationTokenSource.Token;

    /// <summary>
    /// 晶片家族
    /// </summary>
    public ChipFamily ChipFamily { get; private set; }

    /// <summary>
    /// 虛擬晶片家族
    /// </summary>
    internal ChipFamily VirtualChipFamily
    {
        get
        {
            // Ny8b020 is folded onto Ny8b009, so both report Ny8b009; every other family is
            // returned unchanged.
            if (!new[] { ChipFamily.Ny8b009, ChipFamily.Ny8b020 }.Any(family => family == this.ChipFamily))
            {
                return this.ChipFamily;
            }

            return ChipFamily.Ny8b009;
        }
    }

    /// <summary>
    /// 轉換的qmd
    /// </summary>
    public string QmdFilePath { get; }

    /// <summary>
    /// 轉換完成回傳寫檔路徑與檔名位置
    /// </summary>
    public IOutputStreamProvider OutputStreamProvider { get; }

    /// <summary>
    /// 讀取mid的訊息不轉檔
    /// </summary>
    public bool IsReadInformation { get; }

    /// <summary>
    /// 加密
    /// </summary>
    public bool IsEncrypt { get; }

    public bool IsSPIFlash { get; }

    public event EventHandler<ProgressChangedEventArgs> ProgressChange;
    internal RelayProgressHandler TotalProgress { get; }

    /// <summary>
    /// 中斷運算
    /// </summary>
    public void Cancel()
    {
        // Cancels only the linked source; the caller's own token is left as it was.
        this.CancellationTokenSource.Cancel();
    }

    /// <summary>
    /// 系統時脈
    /// </summary>
    public int SystemClock { get; private set; }

    /// <summary>
    /// 是否啟用 Code Size 優化
    /// </summary>
    internal bool CodeSizeOptimization { get; private set; }

    /// <summary>
    /// 是否啟用 Pitch Bend Fixed Factor
    /// </summary>
    internal bool PitchBendFixedFactor { get; private set; }

    internal bool NY5Compatible { get; private set; }

    public SpiAccessMode SPIAccessMode { get; private set; }

    /// <summary>
    /// Dac FIFO 數量
    /// </summary>
    internal int DacFIFOCount { get; private set; }

    internal int SpiFIFOCount { get; private set; }

    internal MidiFormatVersion MidiFormatVersion { get; private set; }
}
