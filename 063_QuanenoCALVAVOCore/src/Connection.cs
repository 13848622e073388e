/*
 * Sends images to a device's internal memory and SPI flash over a serial port. Run builds each
 * enabled image, turns the update settings into records of blocks or section indexes, opens the
 * port, repeats an information command until the device accepts it, and passes each target to an
 * action method. The action methods switch the device mode, query addresses and sizes, and call
 * UpdateData, ReadData or EraseData, which share one send, wait and resend loop that polls the
 * shared CancellationTokenSource. ShowMessage sets a ref flag that Run's finally block reads to
 * pick its closing message, after resetting the device and before clearing the busy state.
 */
using Quaneno.Core;
using Quaneno.CALVAVO.Core.Rules;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Text;
using System.Management;

namespace Quaneno.CALVAVO.Core
{
    /// <summary>
    /// Holds the chosen interface type as its own option value and owns the port setting options
    /// that Run reads when it opens the port. The run in progress is tracked through
    /// CancellationTokenSource, which also drives IsBusy.
    /// </summary>
    public class Connection : RuleListOption<InterfaceType>
    {
        /// <summary>
        /// Sector size for SPI flash. AllAction erases by it, and SpiFlashCustomAction checks
        /// section alignment against it. The XIP and SPI custom code also writes the same 4096 as a
        /// literal.
        /// </summary>
        private const int SPI_FLASH_SECTOR_SIZE = 4096;
        /// <summary>
        /// Sector size for internal flash. Updateable-resources addresses must be multiples of it,
        /// section starts are checked against it, and erases step by it.
        /// </summary>
        private const int IC_SECTOR_SIZE = 512;

        /// <summary>
        /// Backing field for CancellationTokenSource. It is non-null only while a run is active.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Resend interval for mode, address and size commands. The loops check tryCount &gt; 4
        /// before each send, so with a count limit of 4 a command goes out at most five times: at
        /// tryCount 0 to 4.
        /// </summary>
        private const int COMMAND_SEND_AGAIN_MILLISECOND = 500;
        /// <summary>
        /// Used only to size the port's WriteTimeout, not the resend loops.
        /// </summary>
        private const int COMMAND_TIME_OUT_MILLISECOND = 2000;
        private const int COMMAND_TIME_OUT_COUNT = 4;
        /// <summary>
        /// Resend interval and send limit for data packets, read requests and erase commands. These
        /// follow the same five-send pattern as the command loops.
        /// </summary>
        private const int DATA_SEND_AGAIN_MILLISECOND = 500;
        private const int DATA_TIME_OUT_MILLISECOND = 2000;
        private const int DATA_TIME_OUT_COUNT = 4;
        /// <summary>
        /// Spacing and send limit for the reset command in Run's finally block, which sends it at
        /// most three times.
        /// </summary>
        private const int RESET_TIME_OUT_COMMAND_SEND_AGAIN_MILLISECOND = 100;
        private const int RESET_TIME_OUT_COUNT = 3;
        /// <summary>
        /// Negative so that each loop's last-send time starts one second in the past. The first
        /// elapsed check then sees about 1000 ms, which is over the 500 or 100 ms interval, so the
        /// first send happens at once.
        /// </summary>
        private const int COMMAND_TIME_OUT_INITIALIZATION_SECOND = -1;
        private const int DATA_TIME_OUT_INITIALIZATION_SECOND = -1;
        private const int RESET_TIME_OUT_COMMAND_TIME_OUT_INITIALIZATION_SECOND = -1;

        protected CALVAVOProject Project { get; }
        /// <summary>
        /// Port name, baud rate text, parity, data bits and stop bits each live in their own rule
        /// option. Run reads Port, Parity, DataBits and StopBits itself, but takes its baud rate as
        /// an int argument, so the caller turns BaudRate's text into a number.
        /// </summary>
        public RuleListOption<string> Port { get; }
        public RuleListOption<string> BaudRate { get; }
        public RuleListOption<Parity> Parity { get; }
        public RuleListOption<int> DataBits { get; }
        public RuleListOption<StopBits> StopBits { get; }

        /// <summary>
        /// Defaults the interface to UART and the port options to COM1, 1000000, no parity, 8 data
        /// bits and one stop bit. None of the options accepts null, and all of them share the rules
        /// table passed in.
        /// </summary>
        internal Connection(CALVAVOProject project, Quaneno.CALVAVO.Core.Rules.RulesTable rulesTable) :
            base(_Value: InterfaceType.UART, engineering: false, ItemType.ConnectionInterface, rulesTable: rulesTable, nullable: false)
        {
            Project = project; 
            Port = new RuleListOption<string>(_Value: "COM1", engineering: true, ItemType.ConnectionPort, rulesTable: rulesTable, nullable: false);
            BaudRate = new RuleListOption<string>(_Value: "1000000", engineering: true, ItemType.ConnectionBaudRate, rulesTable: rulesTable, nullable: false);
            Parity = new RuleListOption<Parity>(_Value: System.IO.Ports.Parity.None, engineering: false, ItemType.ConnectionParity, rulesTable: rulesTable, nullable: false);
            DataBits = new RuleListOption<int>(_Value: 8, engineering: false, ItemType.ConnectionDataBits, rulesTable: rulesTable, nullable: false);
            StopBits = new RuleListOption<StopBits>(_Value: System.IO.Ports.StopBits.One, engineering: false, ItemType.ConnectionStopBits, rulesTable: rulesTable, nullable: false);
        }

        internal override void ChangeLanguage()
        {
            // Passes the language change to the base option first and then to every port option,
            // so all the texts they expose follow the new language.
            base.ChangeLanguage();
            Port.ChangeLanguage();
            BaudRate.ChangeLanguage();
            Parity.ChangeLanguage();
            DataBits.ChangeLanguage();
            StopBits.ChangeLanguage();
        }

        /// <summary>
        /// True while a linked token source exists. Run sets it near its start and clears it inside
        /// its last UI callback, so a bound view sees the busy state end only after the final
        /// message is posted.
        /// </summary>
        public bool IsBusy => (CancellationTokenSource != null);
        internal CancellationTokenSource CancellationTokenSource
        {
            get { return cancellationTokenSource; }
            // The setter raises the IsBusy change because IsBusy has no field of its own and is
            // computed from this property.
            private set
            {
                cancellationTokenSource = value;
                OnPropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// Performs one full update on the calling thread. Every message and UI change is passed to
        /// the action delegate, and updateUiAction refreshes the caller's view at the start and at
        /// the end. Every return path, including early ones, goes through finally. There the device
        /// is reset if the port is still open, the closing message is posted, and the busy state is
        /// cleared.
        /// </summary>
        public void Run(int baudRate, CancellationToken cancellationToken, Action<Action> action, Action updateUiAction)
        {
            // One buffer is passed to every receive call made during this run, including the calls
            // made inside the helper methods.
            List<byte> receiveBuffer = new List<byte>();
            // ShowMessage sets this when it posts an error. The finally block posts the completion
            // message only while the flag is still false.
            bool messageFlag = false;
            using (SerialPort serialPort = new SerialPort(Port.Value, baudRate, Parity.Value, DataBits.Value, StopBits.Value))
            {
                try
                {
                    // Writes time out after the larger of the two timeouts, 2000 ms. A write
                    // timeout raised in Run or in the mode and query loops reaches the
                    // TimeoutException catch below. UpdateData and EraseData catch their own
                    // exceptions.
                    serialPort.WriteTimeout = new[] { COMMAND_TIME_OUT_MILLISECOND, DATA_TIME_OUT_MILLISECOND }.Max();
                    #region 初始化
                    #region 本地變數
                    // Maps each section type to the type byte stored in the image's and the
                    // device's section tables. Program mode skips a step whose type has no entry.
                    // The erase paths index the dictionary directly, so a missing type there
                    // throws, and the general catch reports it as E0009.
                    var COLLECTION = new Dictionary<SectionType, byte>()
                    {
                        { SectionType.UserDefined, 0 },
                        { SectionType.CVR, 1 },
                        { SectionType.LEDStrip, 4 },
                        { SectionType.Action, 252 },
                        { SectionType.MIDI, 253 },
                        { SectionType.Voice, 254 }
                    };
                    // Each record holds the offset into the image, the length, a third value that
                    // the actions use as a start address, and details. Details is null for
                    // whole-image updates. Otherwise it holds the section type byte, the step
                    // option shown in messages, and the index of the section among sections of its
                    // type.
                    List<Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>> updatebleResourcesInformations = new List<Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>>();
                    List<Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>> spiFlashInformations = new List<Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>>();
                    // Only the XIP path assigns these values, reading them from the image's XIP
                    // header. They are passed on so XIPAction can write them into the device
                    // header.
                    uint spiFlashXipFeature = uint.MaxValue;
                    uint spiFlashXipProgramChecksum = uint.MaxValue;
                    #endregion
                    // Run's own progress is kept within 0 to 99 of the total. The finally block
                    // sets 100 directly on the total once everything has ended.
                    RangeProgressHandler totalProgressHandler = new RangeProgressHandler(Project.TotalProgress, 0, 99);
                    totalProgressHandler.ProgressChange(0);
                    //連結結束
                    CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                    // Clears earlier messages and posts the start notice on the caller's UI path
                    // before any slow work begins.
                    action(() =>
                    {
                        updateUiAction();
                        Project.Messages.Clear();
                        Project.Messages.Add(new MessageInformation(MessageSeverity.Information, ErrorCode.I0002));
                    });
                    // When both targets are enabled, each one's Value decides whether it runs.
                    // When only one is enabled, it runs whatever its Value is. Example: memory
                    // enabled with Value false and SPI flash disabled still gives memoryEnabled
                    // true.
                    bool memoryEnabled = (Project.Memory.Enabled && (!Project.SPIFlash.Enabled || Project.Memory.Value));
                    bool spiFlashEnabled = (Project.SPIFlash.Enabled && (!Project.Memory.Enabled || Project.SPIFlash.Value));
                    #endregion
                    #region 檢查
                    // Both arrays stay empty unless the matching target is enabled. An image is
                    // built whenever its target is enabled, even if the selection above leaves
                    // that target out, so the information command below can still read it.
                    byte[] memoryData = new byte[0];
                    byte[] spiFlashData = new byte[0];
                    // Cancellation is checked between the slow build steps. Returning here still
                    // runs finally, which posts E0007 instead of the completion message.
                    if (CancellationTokenSource?.Token.IsCancellationRequested == true)
                    {
                        return;
                    }
                    if (Project.Memory.Enabled)
                    {
                        using (MemoryStream stream = new MemoryStream())
                        {
                            EmbeddedFlashEVBuilder updatebleResourcesEvBuilder = new EmbeddedFlashEVBuilder();
                            updatebleResourcesEvBuilder.Build(stream, Project);
                            // MemoryStream.ToArray still works after Close, so the built bytes are
                            // kept.
                            stream.Close();
                            memoryData = stream.ToArray();
                        }
                    }
                    if (CancellationTokenSource?.Token.IsCancellationRequested == true)
                    {
                        return;
                    }
                    if (Project.SPIFlash.Enabled)
                    {
                        using (MemoryStream stream = new MemoryStream())
                        {
                            SPIFlashEVBuilder spiFlashEvBuilder = new SPIFlashEVBuilder();
                            spiFlashEvBuilder.Build(stream, Project);
                            stream.Close();
                            spiFlashData = stream.ToArray();
                        }
                    }
                    if (CancellationTokenSource?.Token.IsCancellationRequested == true)
                    {
                        return;
                    }
                    // Whole-image modes add one record for the target. Step mode adds one record
                    // per requested section index.
                    if (memoryEnabled)
                    {
                        if (Project.Memory.Update.Value == UpdateType.All)
                        {
                            if (Project.Memory.Update.Source.Value == SourceType.UpdatebleResources)
                            {
                                Tuple<uint, uint, uint> blockInformation = GetUpdatebleResourcesBlockInformation(memoryData);
                                // A zero length means the image's updateable-resources block gave
                                // nothing to send, and E000F stops the run.
                                if (blockInformation.Item2 == 0)
                                {
                                    ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E000F), ref messageFlag);
                                    return;
                                }
                                updatebleResourcesInformations.Add(new Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>(
                                    item1: blockInformation.Item1,
                                    item2: blockInformation.Item2,
                                    item3: blockInformation.Item3,
                                    null));
                            }
                            else
                            {
                                // The other whole-image source takes the image's first block after
                                // the two length-prefixed header blocks.
                                Tuple<uint, uint, uint> blockInformation = GetAllBlockInformation(memoryData);
                                updatebleResourcesInformations.Add(new Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>(
                                    item1: blockInformation.Item1,
                                    item2: blockInformation.Item2,
                                    item3: blockInformation.Item3,
                                    null));
                            }
                        }
                        else
                        {
                            // Rejects the step list in two cases: a step other than the last has
                            // no type, or a typed step other than the last has a start index above
                            // its end index. Both cases give E0011 for the memory option.
                            if ((Project.Memory.Update.Steps.Value.Where(item => (item.Value == SectionType.Unknown) && (item.Last == false)).Count() > 0) || (Project.Memory.Update.Steps.Value.Where(item => (item.Value != SectionType.Unknown) && (item.Last == false) && (item.StartIndex.Value > item.EndIndex.Value)).Count() > 0))
                            {
                                ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0011, this.Project.Memory), ref messageFlag);
                                return;
                            }
                            // Programming needs the image's own section table to find each
                            // section's bytes. Erasing only records the type byte and index, which
                            // IcCustomAction later matches against the device's table.
                            if (Project.Memory.Program.Value)
                            {
                                var sectionInformation = AnalyzeSections(memoryData);
                                // An image with no sections can supply none of the requested ones,
                                // so E000F stops the run.
                                if (sectionInformation.Item1.Count == 0)
                                {
                                    ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E000F), ref messageFlag);
                                    return;
                                }
                                // A step is left out only when it is both untyped and last. Any
                                // other step takes part.
                                foreach (var step in Project.Memory.Update.Steps.Value.Where(item => ((item.Value != SectionType.Unknown) || (item.Last == false))))
                                {
                                    for (int i = step.StartIndex.Value; i <= step.EndIndex.Value; i++)
                                    {
                                        // The step's type must map to a type byte, the image must
                                        // contain that type, and its count must be above i.
                                        // Example: with two CVR sections, a CVR step from 0 to 2
                                        // adds indexes 0 and 1 and reports E0012 for index 2. The
                                        // run then goes on.
                                        if ((COLLECTION.ContainsKey(step.Value) == false) || (sectionInformation.Item2.ContainsKey(COLLECTION[step.Value]) == false) || (sectionInformation.Item2[COLLECTION[step.Value]] <= i))
                                        {
                                            ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0012, step.List[step.Value], i), ref messageFlag);
                                            continue;
                                        }
                                        // Walks the image's sections of that type in table order
                                        // and keeps the i-th one. This is the same order the
                                        // device-side lookup uses later.
                                        int count = 0;
                                        foreach (var section in sectionInformation.Item1.Where(item => item.Item1 == COLLECTION[step.Value]))
                                        {
                                            if (count == i)
                                            {
                                                updatebleResourcesInformations.Add(new Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>(
                                                    item1: section.Item2,
                                                    item2: section.Item3,
                                                    item3: section.Item4,
                                                    item4: new Tuple<byte, OptionBase<SectionType>, int>(
                                                        item1: section.Item1,
                                                        item2: step.List[step.Value], item3: i)));
                                                break;
                                            }
                                            count++;
                                        }
                                    }
                                    
                                }
                            }
                            else
                            {
                                // Erase records carry zeros for offset, length and start value.
                                // Only the type byte and index are used later to find the device
                                // section.
                                foreach (var step in Project.Memory.Update.Steps.Value.Where(item => ((item.Value != SectionType.Unknown) || (item.Last == false))))
                                {
                                    for (int i = step.StartIndex.Value; i <= step.EndIndex.Value; i++)
                                    {
                                        updatebleResourcesInformations.Add(new Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>(
                                            item1: 0,
                                            item2: 0,
                                            item3: 0,
                                            item4: new Tuple<byte, OptionBase<SectionType>, int>(
                                                item1: COLLECTION[step.Value],
                                                item2: step.List[step.Value], item3: i)));
                                    }
                                }
                            }
                        }
                    }
                    if (spiFlashEnabled)
                    {
                        // SPI flash follows the same record building as memory, except that its
                        // whole-image source may be XIP and its section table is required in both
                        // modes.
                        if (Project.SPIFlash.Update.Value == UpdateType.All)
                        {
                            if (Project.SPIFlash.Update.Source.Value == SourceType.XIP)
                            {
                                // Reads the XIP header inside the image's block. An all-zero
                                // result means the header failed its checks, which gives E0015.
                                Tuple<uint, uint, uint, uint, uint> xipBlockInformation = GetXIPBlockInformation(spiFlashData);
                                if (xipBlockInformation.Item1 == 0)
                                {
                                    ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0015), ref messageFlag);
                                    return;
                                }
                                spiFlashInformations.Add(new Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>(
                                    item1: xipBlockInformation.Item1,
                                    item2: xipBlockInformation.Item2,
                                    item3: xipBlockInformation.Item3,
                                    null));
                                // Both values are masked to 24 bits by GetXIPBlockInformation and
                                // are written back as three bytes by XIPAction.
                                spiFlashXipFeature = xipBlockInformation.Item4;
                                spiFlashXipProgramChecksum = xipBlockInformation.Item5;
                            }
                            else
                            {
                                Tuple<uint, uint, uint> blockInformation = GetAllBlockInformation(spiFlashData);
                                spiFlashInformations.Add(new Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>(
                                    item1: blockInformation.Item1,
                                    item2: blockInformation.Item2,
                                    item3: blockInformation.Item3,
                                    null));
                            }
                        }
                        else
                        {
                            // The same step list checks as for memory, reported as E0011 for the
                            // SPI flash option.
                            if ((Project.SPIFlash.Update.Steps.Value.Where(item => (item.Value == SectionType.Unknown) && (item.Last == false)).Count() > 0) || (Project.SPIFlash.Update.Steps.Value.Where(item => (item.Value != SectionType.Unknown) && (item.Last == false) && (item.StartIndex.Value > item.EndIndex.Value)).Count() > 0))
                            {
                                ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0011, this.Project.SPIFlash), ref messageFlag);
                                return;
                            }
                            // Unlike the memory path, the SPI flash image's section table is read
                            // and required before the program or erase choice. An empty table
                            // gives E0019 even when erasing.
                            var sectionInformation = AnalyzeSections(spiFlashData);
                            if (sectionInformation.Item1.Count == 0)
                            {
                                ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0019), ref messageFlag);
                                return;
                            }
                            if (Project.SPIFlash.Program.Value)
                            {
                                foreach (var step in Project.SPIFlash.Update.Steps.Value.Where(item => ((item.Value != SectionType.Unknown) || (item.Last == false))))
                                {
                                    for (int i = step.StartIndex.Value; i <= step.EndIndex.Value; i++)
                                    {
                                        if ((COLLECTION.ContainsKey(step.Value) == false) || (sectionInformation.Item2.ContainsKey(COLLECTION[step.Value]) == false) || (sectionInformation.Item2[COLLECTION[step.Value]] <= i))
                                        {
                                            ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0012, step.List[step.Value], i), ref messageFlag);
                                            continue;
                                        }
                                        int count = 0;
                                        foreach (var section in sectionInformation.Item1.Where(item => item.Item1 == COLLECTION[step.Value]))
                                        {
                                            if (count == i)
                                            {
                                                spiFlashInformations.Add(new Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>(
                                                    item1: section.Item2,
                                                    item2: section.Item3,
                                                    item3: section.Item4,
                                                    item4: new Tuple<byte, OptionBase<SectionType>, int>(
                                                        item1: section.Item1,
                                                        item2: step.List[step.Value], item3: i)));
                                                break;
                                            }
                                            count++;
                                        }
                                    }

                                }
                            }
                            else
                            {
                                foreach (var step in Project.SPIFlash.Update.Steps.Value.Where(item => ((item.Value != SectionType.Unknown) || (item.Last == false))))
                                {
                                    for (int i = step.StartIndex.Value; i <= step.EndIndex.Value; i++)
                                    {
                                        spiFlashInformations.Add(new Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>(
                                            item1: 0,
                                            item2: 0,
                                            item3: 0,
                                            item4: new Tuple<byte, OptionBase<SectionType>, int>(
                                                item1: COLLECTION[step.Value],
                                                item2: step.List[step.Value], item3: i)));
                                    }
                                }
                            }
                        }
                    }
                    // There is nothing to send, for example when every requested index failed. The
                    // port is never opened, and finally posts I0004 only if no error was flagged.
                    if ((updatebleResourcesInformations.Count == 0) && (spiFlashInformations.Count == 0))
                    {
                        return;
                    }
                    if (CancellationTokenSource?.Token.IsCancellationRequested == true)
                    {
                        return;
                    }
                    #endregion
                    #region 指令
                    // The port opens only after all checks pass, so the early returns above leave
                    // the port closed and finally skips the reset.
                    serialPort?.Open();
                    //產生資訊指令
                    byte[] informationCommand = null;
                    // The information command carries the second length-prefixed block after
                    // offset 12, including its own 4-byte length. It comes from the memory image,
                    // or from the SPI flash image when no memory image was built. Example: block
                    // lengths of 20 and 30 read 34 bytes starting at offset 36.
                    using (BinaryReader binaryReader = new BinaryReader(new MemoryStream((memoryData.Length != 0) ? memoryData : spiFlashData)))
                    {
                        binaryReader.BaseStream.Position = 12;
                        uint existingLength = binaryReader.ReadUInt32();
                        binaryReader.BaseStream.Position += existingLength;
                        existingLength = binaryReader.ReadUInt32();
                        binaryReader.BaseStream.Position -= 4;
                        informationCommand = UARTCommand.GenerateInformationCommand(binaryReader.ReadBytes((int)existingLength + 4));
                    }
                    #endregion
                    #region Start
                    // Posts the notice that the handshake is starting. Only errors posted through
                    // ShowMessage affect the final message.
                    action(() =>
                    {
                        Project.Messages.Add(new MessageInformation(MessageSeverity.Information, ErrorCode.I0003));
                    });
                    Tuple<bool, byte> receiveResult;
                    // Repeats the information command until a zero status comes back. Status 8
                    // gives E001B, and any other non-zero status that is received gives E000A. A
                    // failed receive sends the command again with no count limit, so only
                    // cancellation, an exception or a status reply ends the loop.
                    while (true)
                    {
                        if (CancellationTokenSource?.Token.IsCancellationRequested == true)
                        {
                            return;
                        }
                        //發送指令
                        serialPort.Write(informationCommand, 0, informationCommand.Length);
                        receiveResult = UARTCommand.ReceiveStatusCommand(serialPort, receiveBuffer, 1, 0);
                        if ((receiveResult.Item1 == true) && (receiveResult.Item2 == 0))
                        {
                            break;
                        }
                        var result = new Tuple<bool, ErrorCode>(false, ErrorCode.E000A);
                        if (receiveResult.Item2 == 8)
                        {
                            result = new Tuple<bool, ErrorCode>(true, ErrorCode.E001B);
                        }
                        if ((result.Item1 == false) && (receiveResult.Item1 == true) && (receiveResult.Item2 != 0))
                        {
                            result = new Tuple<bool, ErrorCode>(true, ErrorCode.E000A);
                        }
                        if (result.Item1)
                        {
                            ShowMessage(action, new MessageInformation(MessageSeverity.Error, result.Item2), ref messageFlag);
                            return;
                        }
                    }
                    // Despite their names, these are true when the target is selected and its
                    // Program option is off, meaning the target will be erased.
                    bool memoryProgram = (memoryEnabled == true) && (Project.Memory.Program.Value == false);
                    bool spiFlashProgram = (spiFlashEnabled == true) && (Project.SPIFlash.Program.Value == false);
                    byte progressBarMaximum = 0;
                    // When an erase is involved the split is fixed. Both erasing gives SPI flash 0
                    // to 50. Only SPI flash erasing gives it the whole bar. Any case where only
                    // memory's flag is set gives 0, so memory takes the full range.
                    if (memoryProgram || spiFlashProgram)
                    {
                        progressBarMaximum = (byte)((memoryProgram && spiFlashProgram) ? 50 : (spiFlashProgram ? 100 : 0));
                    }
                    else
                    {
                        // When neither target erases, the split follows byte counts. Example:
                        // 300000 SPI flash bytes and 100000 memory bytes give 75, so SPI flash
                        // reports into 0 to 75 and memory into 75 to 100. Without SPI flash the
                        // share is 0.
                        long willBeUpdatedSum = spiFlashEnabled ? spiFlashInformations.Sum(item => (long)item.Item2) : 0;
                        long sum = (long)(updatebleResourcesInformations.Sum(item => (long)item.Item2) + willBeUpdatedSum);
                        progressBarMaximum = Convert.ToByte(Math.Round(willBeUpdatedSum * 100.0 / sum, 0));
                    }
                    // SPI flash is handled before memory. A false result from any action ends the
                    // run at once, and the cleanup is left to finally.
                    if (spiFlashEnabled)
                    {
                        RangeProgressHandler spiFlashProgressHandler = new RangeProgressHandler(totalProgressHandler, 0, progressBarMaximum);
                        if (Project.SPIFlash.Update.Value == UpdateType.All)
                        {
                            if (Project.SPIFlash.Update.Source.Value == SourceType.XIP)
                            {
                                // XIP mode works on the device's header sector as well as the
                                // image block, so it also receives the saved feature and checksum
                                // values.
                                if (XIPAction(spiFlashProgressHandler, serialPort, receiveBuffer, action, UARTCommand.GenerateSPIFlashModeCommand,
                                    Project.SPIFlash.Program, Project.SPIFlash.Text, spiFlashData, spiFlashInformations[0],
                                    spiFlashXipFeature, spiFlashXipProgramChecksum, Project.Engineering, ref messageFlag) == false)
                                {
                                    return;
                                }
                            }
                            else
                            {
                                // Whole-image SPI flash updates erase and align in 4096-byte
                                // sectors.
                                if (AllAction(spiFlashProgressHandler, serialPort, receiveBuffer, action, UARTCommand.GenerateSPIFlashModeCommand,
                                    Project.SPIFlash.Program, Project.SPIFlash.Text, spiFlashData, spiFlashInformations[0], SPI_FLASH_SECTOR_SIZE,
                                    Project.Engineering, ref messageFlag) == false)
                                {
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // Section-by-section SPI flash work gets every record. Records that
                            // fail are reported inside the action and do not stop the other
                            // records.
                            if (SpiFlashCustomAction(spiFlashProgressHandler, serialPort, receiveBuffer, action, UARTCommand.GenerateSPIFlashModeCommand,
                                Project.SPIFlash.Program, Project.SPIFlash.Text, spiFlashData, spiFlashInformations,
                                Project.Engineering, ref messageFlag) == false)
                            {
                                return;
                            }
                        }
                    }
                    if (memoryEnabled)
                    {
                        // Memory reports into the part of the total left after SPI flash's share,
                        // from progressBarMaximum up to 100.
                        RangeProgressHandler memoryProgressHandler = new RangeProgressHandler(totalProgressHandler, progressBarMaximum, 100);
                        if (Project.Memory.Update.Value == UpdateType.All)
                        {
                            if (Project.Memory.Update.Source.Value == SourceType.UpdatebleResources)
                            {
                                // Memory's updateable-resources mode writes to an address that the
                                // device reports, not to the address stored in the image record.
                                if (UpdatebleResourcesAction(memoryProgressHandler, serialPort, receiveBuffer, action, UARTCommand.GenerateEmbeddedFlashModeCommand,
                                    Project.Memory.Program, Project.Memory.Text, memoryData, updatebleResourcesInformations[0], Project.Engineering, ref messageFlag) == false)
                                {
                                    return;
                                }
                            }
                            else
                            {
                                // Whole-image memory updates erase and align in 512-byte sectors.
                                if (AllAction(memoryProgressHandler, serialPort, receiveBuffer, action, UARTCommand.GenerateEmbeddedFlashModeCommand,
                                     Project.Memory.Program, Project.Memory.Text, memoryData, updatebleResourcesInformations[0], IC_SECTOR_SIZE,
                                    Project.Engineering, ref messageFlag) == false)
                                {
                                    return;
                                }
                            }
                        }
                        else
                        {
                            if (IcCustomAction(new RangeProgressHandler(memoryProgressHandler, progressBarMaximum, 100), serialPort, receiveBuffer, action, UARTCommand.GenerateEmbeddedFlashModeCommand,
                                Project.Memory.Program, Project.Memory.Text, memoryData, updatebleResourcesInformations, Project.Engineering,
                                ref messageFlag) == false)
                            {
                                return;
                            }
                        }
                    }
                    #endregion
                }
                catch (TimeoutException)
                {
                    // Shows the timeout error and closes the port here, so finally finds the port
                    // closed and sends no reset commands.
                    ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E000D), ref messageFlag);
                    serialPort?.Close();
                    return;
                }
                catch (ArgumentOutOfRangeException exception)
                {
                    // The baud rate is attached to both codes. E001E is chosen only when the
                    // exception names the baudRate parameter, and any other out-of-range argument
                    // gives E0008.
                    ShowMessage(action, new MessageInformation(MessageSeverity.Error, (exception.ParamName =="baudRate")? ErrorCode.E001E : ErrorCode.E0008, baudRate), ref messageFlag);
                    return;
                }
                catch (Exception)
                {
                    // Any other exception, including a type missing from COLLECTION on the erase
                    // paths, is reported as E0009.
                    ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0009), ref messageFlag);
                    return;
                }
                finally
                {
                    // The reset is sent only while the port is open, so a run that never opened
                    // the port, or one whose timeout handler closed it, skips this part.
                    if (serialPort?.IsOpen == true)
                    {
                        #region Reset
                        // Sends the reset command up to three times, 100 ms apart. The first send
                        // is immediate because the start time is set one second back. A write
                        // timeout sets the count to 3, the increment then makes it 4, and the next
                        // pass breaks.
                        List<byte> resetCommand = UARTCommand.GenerateBaseCommand("NYISPRS");
                        DateTime lastResetTimeoutCommandSendTime = DateTime.Now.AddSeconds(RESET_TIME_OUT_COMMAND_TIME_OUT_INITIALIZATION_SECOND);
                        int tryCount = 0;
                        while (true)
                        {
                            // This loop spins without sleeping between checks, and only sends once
                            // 100 ms have passed since the last send.
                            if ((DateTime.Now - lastResetTimeoutCommandSendTime).TotalMilliseconds > RESET_TIME_OUT_COMMAND_SEND_AGAIN_MILLISECOND)
                            {
                                if (tryCount >= RESET_TIME_OUT_COUNT)
                                {
                                    break;
                                }
                                try
                                {
                                    serialPort.Write(resetCommand.ToArray(), 0, resetCommand.Count);
                                }
                                catch (TimeoutException)
                                {
                                    tryCount = RESET_TIME_OUT_COUNT;
                                }
                                lastResetTimeoutCommandSendTime = DateTime.Now;
                                tryCount++;
                            }
                        }
                        #endregion
                        serialPort.Close();
                    }
                    // Runs on the UI path, so the busy state clears on the same path as the final
                    // message. Cancellation takes priority, and the completion message I0004
                    // appears only when no error was flagged.
                    action(() =>
                    {
                        if (CancellationTokenSource?.Token.IsCancellationRequested == true)
                        {
                            Project.Messages.Add(new MessageInformation(MessageSeverity.Error, ErrorCode.E0007));
                        }
                        else if(messageFlag == false)
                        {
                            Project.Messages.Add(new MessageInformation(MessageSeverity.Information, ErrorCode.I0004));
                        }
                        // Clearing the source raises the IsBusy change, and updateUiAction then
                        // refreshes the view with the run finished.
                        CancellationTokenSource = null;
                        updateUiAction();
                    });
                    // Sets the total directly rather than through Run's 0 to 99 handler, so the
                    // bar ends full on every path, including after errors.
                    Project.TotalProgress.ProgressChange(100);
                }
            }
        }

        /// <summary>
        /// Handles a whole-image update for one target. After the mode switch and a body size
        /// query, programming writes the image block starting at the record's third value. Erasing
        /// clears every blockSize sector from that value to the end of the body. Example: a body
        /// size of 0x20000 and a start of 0x1000 with 512-byte sectors erases 248 sectors.
        /// </summary>
        private bool AllAction(IProgressHandler handler, SerialPort serialPort, List<byte> receiveBuffer, Action<Action> action, Func<byte[]> generateChangeModeCommand, OptionBase<bool> option, string bodyName, byte[] data, Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>> information, int blockSize, bool engineering, ref bool messageFlag)
        {
            action(() =>
            {
                // I0024 announces programming and I0025 announces erasing, each naming the target.
                Project.Messages.Add(new MessageInformation(MessageSeverity.Information, option.Value ? ErrorCode.I0024 : ErrorCode.I0025, bodyName));
            });
            byte[] changeModeCommand = generateChangeModeCommand();
            // ChangeMode posts its own error, so a failure here just returns.
            if (ChangeMode(action, serialPort, receiveBuffer, changeModeCommand, bodyName, engineering, ref messageFlag) == false)
            {
                return false;
            }
            Tuple<bool, uint> bodySize = ReadBodySize(action, serialPort, receiveBuffer, bodyName, engineering, ref messageFlag);
            if (bodySize.Item1 == false)
            {
                // A missing body size is reported with the program or erase error code, chosen by
                // the option.
                ShowMessage(action, new MessageInformation(MessageSeverity.Error, option.Value ? ErrorCode.E000B : ErrorCode.E000A, bodyName), ref messageFlag);
                return false;
            }
            if (option.Value)
            {
                // The image's end address must fit within the device body. The internal flash check
                // allows 8 extra bytes, matching the extra 8 bytes of the first IC packet.
                ulong sum = (ulong)information.Item3 + information.Item2;
                if (((long)sum - (blockSize == IC_SECTOR_SIZE ? 8 : 0)) > bodySize.Item2)
                {
                    ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E001D, bodyName), ref messageFlag);
                    return false;
                }
                // Copies the block out of the image by offset and length. The same start value is
                // passed to UpdateData as both the source start and the target start.
                using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
                {
                    binaryReader.BaseStream.Position = information.Item1;
                    byte[] buffer = binaryReader.ReadBytes((int)information.Item2);
                    return UpdateData(action, serialPort, receiveBuffer, buffer, information.Item3, information.Item3, handler, option, bodyName, engineering, ref messageFlag);
                }
            }
            else
            {
                // The erase length runs from the start value to the body size, and EraseData
                // rounds it up to whole sectors.
                return EraseData(action, serialPort, receiveBuffer, information.Item3, (uint)(bodySize.Item2 - information.Item3), blockSize, handler, bodyName, engineering, ref messageFlag);
            }
        }

        /// <summary>
        /// Works like AllAction, except that the device decides where the block goes. The method
        /// reads the device's updateable-resources address, which must be non-zero and a multiple
        /// of 512, and writes from that address. Erasing clears every 512-byte sector from that
        /// address to the end of the body.
        /// </summary>
        private bool UpdatebleResourcesAction(IProgressHandler handler, SerialPort serialPort, List<byte> receiveBuffer, Action<Action> action, Func<byte[]> generateChangeModeCommand, OptionBase<bool> option, string bodyName, byte[] data, Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>> information, bool engineering, ref bool messageFlag)
        {
            action(() =>
            {
                Project.Messages.Add(new MessageInformation(MessageSeverity.Information, option.Value ? ErrorCode.I0024 : ErrorCode.I0025, bodyName));
            });
            byte[] changeModeCommand = generateChangeModeCommand();
            if (ChangeMode(action, serialPort, receiveBuffer, changeModeCommand, bodyName, engineering, ref messageFlag) == false)
            {
                return false;
            }
            var updateableResourcesAddress = ReadUpdateableResourcesAddress(action, serialPort, receiveBuffer, bodyName, engineering, ref messageFlag);
            // A failed query or an address that is not a multiple of 512 gives E0010.
            if ((updateableResourcesAddress.Item1 == false) || (updateableResourcesAddress.Item2 % IC_SECTOR_SIZE != 0))
            {
                ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0010), ref messageFlag);
                return false;
            }
            Tuple<bool, uint> bodySize = ReadBodySize(action, serialPort, receiveBuffer, bodyName, engineering, ref messageFlag);
            if (bodySize.Item1 == false)
            {
                ShowMessage(action, new MessageInformation(MessageSeverity.Error, option.Value ? ErrorCode.E000B : ErrorCode.E000A, bodyName), ref messageFlag);
                return false;
            }
            // The block may end at most 8 bytes past the body size, which matches the 8 extra
            // bytes of the first internal flash packet. Example: an address of 0x8000 and a length
            // of 0x1008 pass against a body size of 0x9000.
            uint sum = updateableResourcesAddress.Item2 + information.Item2;
            if ((sum - 8) > bodySize.Item2)
            {
                ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E001D), ref messageFlag);
                return false;
            }
            if (option.Value)
            {
                using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
                {
                    binaryReader.BaseStream.Position = information.Item1;
                    byte[] buffer = binaryReader.ReadBytes((int)information.Item2);
                    // The source start is the record's third value and the target start is the
                    // device's address, so the block lands where the device says.
                    return UpdateData(action, serialPort, receiveBuffer, buffer, information.Item3, updateableResourcesAddress.Item2, handler, option, bodyName, engineering, ref messageFlag);
                }
            }
            else
            {
                // Erases from the device's address to the end of the body in 512-byte sectors,
                // whatever size the image record has.
                return EraseData(action, serialPort, receiveBuffer, updateableResourcesAddress.Item2, (uint)(bodySize.Item2 - updateableResourcesAddress.Item2), IC_SECTOR_SIZE, handler, bodyName, engineering, ref messageFlag);
            }
        }

        /// <summary>
        /// Updates or erases chosen sections of internal flash. It reads the device's own section
        /// table from the updateable-resources area, turns it into sections with AnalyzeSections,
        /// and then works through the records in order. A record that cannot be matched, or that
        /// does not fit, is reported and skipped. The method returns true once the loop ends, even
        /// if some records failed.
        /// </summary>
        private bool IcCustomAction(RangeProgressHandler handler, SerialPort serialPort, List<byte> receiveBuffer, Action<Action> action, Func<byte[]> generateChangeModeCommand, RuleOption<bool> option, string bodyName, byte[] data, List<Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>> informations, bool engineering, ref bool messageFlag)
        {
            byte[] changeModeCommand = generateChangeModeCommand();
            if (ChangeMode(action, serialPort, receiveBuffer, changeModeCommand, bodyName, engineering, ref messageFlag) == false)
            {
                return false;
            }
            Tuple<bool, uint> updateableResourcesAddress = ReadUpdateableResourcesAddress(action, serialPort, receiveBuffer, bodyName, engineering, ref messageFlag);
            if ((updateableResourcesAddress.Item1 == false) || (updateableResourcesAddress.Item2 % IC_SECTOR_SIZE != 0))
            {
                ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0013, bodyName), ref messageFlag);
                return false;
            }
            Tuple<bool, uint> bodySize = ReadBodySize(action, serialPort, receiveBuffer, bodyName, engineering, ref messageFlag);
            if (bodySize.Item1 == false)
            {
                ShowMessage(action, new MessageInformation(MessageSeverity.Error, option.Value ? ErrorCode.E000B : ErrorCode.E000A, bodyName), ref messageFlag);
                return false;
            }
            // The table is read in stages because its size is only known after reading. The first
            // read takes one 512-byte sector, the next reaches the count field, and the last
            // reaches the end of the entries.
            List<byte> userDefinedSectionData = new List<byte>();
            Tuple<bool, byte[]> userDefinedSectionDataSizeData = ReadData(action, serialPort, receiveBuffer, updateableResourcesAddress.Item2 + (uint)userDefinedSectionData.Count, IC_SECTOR_SIZE, bodyName, engineering, ref messageFlag);
            if (userDefinedSectionDataSizeData.Item1 == false)
            {
                ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0013, bodyName), ref messageFlag);
                return false;
            }
            userDefinedSectionData.AddRange(userDefinedSectionDataSizeData.Item2);
            // The uint at offset 4 of the area gives the position of the ushort section count, and
            // the entries start 2 bytes after that position.
            uint userDefinedSectionDataSizeAddress = BitConverter.ToUInt32(userDefinedSectionData.ToArray(), 4);
            uint userDefinedSectionDataCountAddress = userDefinedSectionDataSizeAddress + 2;
            // Example: a position of 600 gives 602, which is past the 512 bytes already held, so
            // 90 more bytes are read starting at the area address plus 512.
            if (userDefinedSectionDataCountAddress > userDefinedSectionData.Count)
            {
                userDefinedSectionDataSizeData = ReadData(action, serialPort, receiveBuffer, updateableResourcesAddress.Item2 + (uint)userDefinedSectionData.Count, (int)(userDefinedSectionDataCountAddress - userDefinedSectionData.Count), bodyName, engineering, ref messageFlag);
                if (userDefinedSectionDataSizeData.Item1 == false)
                {
                    ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0013, bodyName), ref messageFlag);
                    return false;
                }
                userDefinedSectionData.AddRange(userDefinedSectionDataSizeData.Item2);
            }
            ushort userDefinedSectionDataCount = BitConverter.ToUInt16(userDefinedSectionData.ToArray(), (int)userDefinedSectionDataSizeAddress);
            // Each entry is 5 bytes, a type byte and a uint offset, and 4 more bytes follow the
            // entries. Example: 10 entries after position 602 end at 656, so 54 more bytes are
            // read when 602 are held.
            uint userDefinedSectionDataSizeCheckSumAddress = userDefinedSectionDataCountAddress + (uint)userDefinedSectionDataCount * 5 + 4;
            if (userDefinedSectionDataSizeCheckSumAddress > userDefinedSectionData.Count)
            {
                userDefinedSectionDataSizeData = ReadData(action, serialPort, receiveBuffer, updateableResourcesAddress.Item2 + (uint)userDefinedSectionData.Count, (int)(userDefinedSectionDataSizeCheckSumAddress - userDefinedSectionData.Count), bodyName, engineering, ref messageFlag);
                if (userDefinedSectionDataSizeData.Item1 == false)
                {
                    ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0013, bodyName), ref messageFlag);
                    return false;
                }
                userDefinedSectionData.AddRange(userDefinedSectionDataSizeData.Item2);
            }
            // Section starts are offsets from the area address. Alignment is checked against
            // 512-byte sectors, and the last section runs to the body size.
            var sectionInformation = AnalyzeSections(userDefinedSectionData.ToArray(), userDefinedSectionDataCount, userDefinedSectionDataCountAddress, updateableResourcesAddress.Item2, IC_SECTOR_SIZE, bodySize.Item2);
            // The total of the record lengths, used only for the programming progress split.
            long sum = (long)informations.Sum(item => (long)item.Item2);
            uint count = 0;
            // When erasing, each record gets an equal share of progress instead, because erase
            // records carry zero lengths.
            MultiTaskProgressProvider multiTaskProgressProvider = new MultiTaskProgressProvider(informations.Count, handler);
            foreach (var information in informations)
            {
                IProgressHandler progressHandler = null;
                if (option.Value)
                {
                    // Example: records of 3000 and 1000 bytes give the first record 0 to 75 and
                    // the second 75 to 100 of the handler's range.
                    progressHandler = new RangeProgressHandler(
                        handler,
                        Convert.ToInt32(Math.Floor(count * 100.0 / sum)),
                        Convert.ToInt32(Math.Floor((count + information.Item2) * 100.0 / sum)));
                    count += information.Item2;
                }
                else
                {
                    progressHandler = multiTaskProgressProvider.CreateWrapperHandlerForTask();
                }
                messageFlag = true;
                action(() =>
                {
                    Project.Messages.Add(new MessageInformation(MessageSeverity.Information, option.Value ? ErrorCode.I0027 : ErrorCode.I0028, bodyName, information.Item4.Item2, information.Item4.Item3));
                });
                // The device's table must contain the record's type with more sections than the
                // requested index. Otherwise the record gets E0014 and is skipped.
                if ((sectionInformation.Item2.ContainsKey(information.Item4.Item1) == false) || (sectionInformation.Item2[information.Item4.Item1] <= information.Item4.Item3))
                {
                    ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0014, bodyName, information.Item4.Item2, information.Item4.Item3), ref messageFlag);
                    continue;
                }
                int count1 = 0;
                Tuple<byte, uint, uint, bool> section = null;
                // Takes the index-th device section of that type in table order, the same way Run
                // counted sections in the image.
                foreach (var temp in sectionInformation.Item1.Where(item => item.Item1 == information.Item4.Item1))
                {
                    if (count1 == information.Item4.Item3)
                    {
                        section = temp;
                        break;
                    }
                    count1++;
                }
                if (section == null)
                {
                    ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0014, bodyName, information.Item4.Item2, information.Item4.Item3), ref messageFlag);
                    continue;
                }
                // The first 8 bytes of a programmed block are not counted against the section, and
                // the rest is rounded up to whole 512-byte sectors. Example: 1000 bytes give 992,
                // rounded to 1024, so the section needs at least 1024 bytes. Erasing only needs
                // the section length to be a whole number of sectors.
                var updatableLength = information.Item2 - 8u;
                if (((option.Value == true) && (section.Item3 < (updatableLength + (updatableLength % IC_SECTOR_SIZE == 0 ? 0 : IC_SECTOR_SIZE - updatableLength % IC_SECTOR_SIZE))))
                    || ((option.Value == false) && ((section.Item3 % IC_SECTOR_SIZE) != 0)))
                {
                    ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0017, bodyName, information.Item4.Item2, information.Item4.Item3), ref messageFlag);
                    continue;
                }
                // The fourth value is whether the section start is aligned to 512 bytes, as
                // computed by AnalyzeSections. An unaligned start gives E001A.
                if (section.Item4 == false)
                {
                    ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E001A, bodyName, information.Item4.Item2, information.Item4.Item3), ref messageFlag);
                    continue;
                }
                if (option.Value)
                {
                    using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
                    {
                        binaryReader.BaseStream.Position = information.Item1;
                        byte[] buffer = binaryReader.ReadBytes((int)information.Item2);
                        // The result is not checked. A failure shows up only through the error it
                        // posts, and the loop moves on to the next record.
                        UpdateData(action, serialPort, receiveBuffer, buffer, information.Item3, section.Item2, progressHandler, option, bodyName, engineering, ref messageFlag);
                    }
                }
                else
                {
                    // Erases the whole device section, using its start and length, in 512-byte
                    // steps.
                    EraseData(action, serialPort, receiveBuffer, section.Item2, section.Item3, IC_SECTOR_SIZE, progressHandler, bodyName, engineering, ref messageFlag);
                }
                if (messageFlag == false)
                {
                    action(() =>
                    {
                        Project.Messages.Add(new MessageInformation(MessageSeverity.Information, ErrorCode.I0004));
                    });
                }
            }
            // Cleared after the loop, so Run's finally posts its completion message even when
            // records failed and were skipped.
            messageFlag = false;
            return true;
        }

        /// <summary>
        /// Handles a whole-image SPI flash update in XIP mode, working around the device's first
        /// sector. Programming reads the 1024-byte header, writes the saved feature, checksum and
        /// image length into it, and sends header plus image as one buffer from address 0. Erasing
        /// reads 4096 bytes, zeroes those fields, fills the sector with 255 from the upgradable
        /// address onward, writes it back, and then erases the later 4096-byte sectors.
        /// </summary>
        private bool XIPAction(IProgressHandler handler, SerialPort serialPort, List<byte> receiveBuffer, Action<Action> action, Func<byte[]> generateChangeModeCommand, OptionBase<bool> option, string bodyName, byte[] data, Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>> information, uint spiFlashXipFeature, uint spiFlashXipProgramChecksum, bool engineering, ref bool messageFlag)
        {
            action(() =>
            {
                // The messages name the literal "XIP", while errors and resend notices use
                // bodyName.
                Project.Messages.Add(new MessageInformation(MessageSeverity.Information, option.Value ? ErrorCode.I0024 : ErrorCode.I0025, "XIP"));
            });
            byte[] changeModeCommand = generateChangeModeCommand();
            if (ChangeMode(action, serialPort, receiveBuffer, changeModeCommand, bodyName, engineering, ref messageFlag) == false)
            {
                return false;
            }
            List<byte> updateData = new List<byte>();
            // Reads from device address 0. The uint at offset 996 must equal the same constant
            // that GetXIPBlockInformation checks in the image, otherwise E0016.
            Tuple<bool, byte[]> readUpdateData = ReadData(action, serialPort, receiveBuffer, (uint)updateData.Count, option.Value ? 1024 : 4096, bodyName, engineering, ref messageFlag);
            if ((readUpdateData.Item1 == false) || (BitConverter.ToUInt32(readUpdateData.Item2, 996) != 1230217836u))
            {
                ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0016), ref messageFlag);
                return false;
            }
            uint xipUpgradableAddress = BitConverter.ToUInt32(readUpdateData.Item2, 1012);
            uint xipUpgradbleLength = BitConverter.ToUInt32(readUpdateData.Item2, 1020);
            // The address must be non-zero and the length a whole number of 4096-byte sectors. A
            // zero length passes this check.
            if ((xipUpgradableAddress == 0) || (xipUpgradbleLength % 4096 != 0))
            {
                ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0016), ref messageFlag);
                return false;
            }
            // With a non-zero length, the span from the address up to the length must hold the
            // image block, otherwise E0018. Example: a length of 0x40000 and an address of 0x1000
            // leave 0x3F000 bytes.
            if ((xipUpgradbleLength != 0) && (xipUpgradbleLength - xipUpgradableAddress < information.Item2))
            {
                ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0018), ref messageFlag);
                return false;
            }
            if (option.Value)
            {
                // Three bytes each for the feature and the checksum, because only their low 24
                // bits were kept. Four bytes at 1008 take the image length.
                Buffer.BlockCopy(BitConverter.GetBytes(spiFlashXipFeature), 0, readUpdateData.Item2, 988, 3);
                Buffer.BlockCopy(BitConverter.GetBytes(spiFlashXipProgramChecksum), 0, readUpdateData.Item2, 973, 3);
                Buffer.BlockCopy(BitConverter.GetBytes(information.Item2), 0, readUpdateData.Item2, 1008, 4);
                // Header first and image block after it, written from offset 0 in both the source
                // and the target.
                updateData.AddRange(readUpdateData.Item2);
                using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
                {
                    binaryReader.BaseStream.Position = information.Item1;
                    updateData.AddRange(binaryReader.ReadBytes((int)information.Item2));
                    return UpdateData(action, serialPort, receiveBuffer, updateData.ToArray(), 0, 0, handler, option, bodyName, engineering, ref messageFlag);
                }
            }
            else
            {
                // Zeroes the same three header fields that programming fills, before the sector is
                // written back.
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0, readUpdateData.Item2, 988, 3);
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0, readUpdateData.Item2, 973, 3);
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0, readUpdateData.Item2, 1008, 4);
                // Only positions inside the 4096-byte buffer are filled, so an address at or above
                // 4096 leaves the buffer unchanged. Example: an address of 0x800 fills bytes 2048
                // to 4095 with 255.
                for (uint i = (uint)xipUpgradableAddress; i < readUpdateData.Item2.Length; i++)
                {
                    readUpdateData.Item2[i] = 255;
                }
                updateData.AddRange(readUpdateData.Item2);
                // Gives the rewrite of the first sector a share of progress that shrinks as the
                // erase grows, kept within 1 to 99. Example: a length of 0x40000 gives 409600 /
                // 262144 = 1, 8192 gives 50, and 4096 gives 100, which becomes 99. Zero gives 99
                // without dividing.
                int progressSize = (xipUpgradbleLength == 0) ? 99 : (int)(102400 /* 100K */ * 4 / xipUpgradbleLength);
                if (progressSize == 0)
                {
                    progressSize = 1;
                }
                if (progressSize == 100)
                {
                    progressSize = 99;
                }
                if (UpdateData(action, serialPort, receiveBuffer, updateData.ToArray(), 0, 0, new RangeProgressHandler(handler, 0, progressSize), option, bodyName, engineering, ref messageFlag) == false)
                {
                    return false;
                }
                // A zero or single-sector length needs no erase after the rewrite. Otherwise every
                // sector from 4096 onward is erased.
                return (xipUpgradbleLength <= 4096 || EraseData(action, serialPort, receiveBuffer, 4096, xipUpgradbleLength - 4096, 4096, new RangeProgressHandler(handler, progressSize, 100), bodyName, engineering, ref messageFlag));
            }
        }

        /// <summary>
        /// The SPI flash version of IcCustomAction. It finds the device's section table through the
        /// header in the first 1024 bytes rather than through an address query. It then matches,
        /// checks, and updates or erases each record the same way, using 4096-byte sectors, and it
        /// also returns true after the loop even if some records failed.
        /// </summary>
        private bool SpiFlashCustomAction(RangeProgressHandler handler, SerialPort serialPort, List<byte> receiveBuffer, Action<Action> action, Func<byte[]> generateChangeModeCommand, RuleOption<bool> option, string bodyName, byte[] data, List<Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>> informations, bool engineering, ref bool messageFlag)
        {
            byte[] changeModeCommand = generateChangeModeCommand();
            if (ChangeMode(action, serialPort, receiveBuffer, changeModeCommand, bodyName, engineering, ref messageFlag) == false)
            {
                return false;
            }
            Tuple<bool, uint> bodySize = ReadBodySize(action, serialPort, receiveBuffer, bodyName, engineering, ref messageFlag);
            if (bodySize.Item1 == false)
            {
                ShowMessage(action, new MessageInformation(MessageSeverity.Error, option.Value ? ErrorCode.E000B : ErrorCode.E000A, bodyName), ref messageFlag);
                return false;
            }
            Tuple<bool, byte[]> headData = ReadData(action, serialPort, receiveBuffer, 0, 1024, bodyName, engineering, ref messageFlag);
            // The same uint at offset 996 as in the XIP header must equal the constant, otherwise
            // E0013.
            if ((headData.Item1 == false) || (BitConverter.ToUInt32(headData.Item2, 996) != 1230217836u))
            {
                ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0013, bodyName), ref messageFlag);
                return false;
            }
            // Offset 1020 holds the start of the resources area and 1016 holds a second value.
            // Both must be non-zero.
            uint updatebleResourcesItemOffset = BitConverter.ToUInt32(headData.Item2, 1020);
            uint updatebleResourcesItemLength = BitConverter.ToUInt32(headData.Item2, 1016);
            if ((updatebleResourcesItemOffset == 0) || (updatebleResourcesItemLength == 0))
            {
                ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0013, bodyName), ref messageFlag);
                return false;
            }
            // The uint 10 bytes into the area is the distance from the area start to the section
            // count.
            headData = ReadData(action, serialPort, receiveBuffer, updatebleResourcesItemOffset + 10, sizeof(uint), bodyName, engineering, ref messageFlag);
            if (headData.Item1 == false)
            {
                ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0013, bodyName), ref messageFlag);
                return false;
            }
            uint userDefinedItemLength = BitConverter.ToUInt32(headData.Item2, 0);
            if (userDefinedItemLength == 0)
            {
                ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0013, bodyName), ref messageFlag);
                return false;
            }
            List<byte> userDefinedSectionData = new List<byte>();
            // Reads the ushort section count. The table is then grown to cover the count field,
            // the 5-byte entries and 4 trailing bytes. Example: 3 entries need 21 bytes, so 19
            // more are read after the 2 already held.
            headData = ReadData(action, serialPort, receiveBuffer, updatebleResourcesItemOffset + userDefinedItemLength, sizeof(ushort), bodyName, engineering, ref messageFlag);
            if (headData.Item1 == false)
            {
                ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0013, bodyName), ref messageFlag);
                return false;
            }
            ushort userDefinedSectionDataCount = BitConverter.ToUInt16(headData.Item2, 0);
            userDefinedSectionData.AddRange(headData.Item2);
            uint userDefinedSectionDataCheckSumAddress = 2 + (uint)userDefinedSectionDataCount * 5 + 4;
            if (userDefinedSectionDataCheckSumAddress > userDefinedSectionData.Count)
            {
                headData = ReadData(action, serialPort, receiveBuffer, updatebleResourcesItemOffset + userDefinedItemLength + (uint)userDefinedSectionData.Count, (int)(userDefinedSectionDataCheckSumAddress - userDefinedSectionData.Count), bodyName, engineering, ref messageFlag);
                if (headData.Item1 == false)
                {
                    ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0013, bodyName), ref messageFlag);
                    return false;
                }
                userDefinedSectionData.AddRange(headData.Item2);
            }
            // Entries start at position 2 of the gathered bytes. Section offsets are relative to
            // the area start, and the last section runs to the body size.
            var sectionInformation = AnalyzeSections(userDefinedSectionData.ToArray(), userDefinedSectionDataCount, 2, updatebleResourcesItemOffset, SPI_FLASH_SECTOR_SIZE, bodySize.Item2);
            long sum = (long)informations.Sum(item => (long)item.Item2);
            uint count = 0;
            MultiTaskProgressProvider multiTaskProgressProvider = new MultiTaskProgressProvider(informations.Count, handler);
            foreach (var information in informations)
            {
                IProgressHandler progressHandler = null;
                if (option.Value)
                {
                    progressHandler = new RangeProgressHandler(
                        handler,
                        Convert.ToInt32(Math.Floor(count * 100.0 / sum)),
                        Convert.ToInt32(Math.Floor((count + information.Item2) * 100.0 / sum)));
                    count += information.Item2;
                }
                else
                {
                    progressHandler = multiTaskProgressProvider.CreateWrapperHandlerForTask();
                }
                messageFlag = true;
                action(() =>
                {
                    Project.Messages.Add(new MessageInformation(MessageSeverity.Information, option.Value ? ErrorCode.I0027 : ErrorCode.I0028, bodyName, information.Item4.Item2, information.Item4.Item3));
                });
                if ((sectionInformation.Item2.ContainsKey(information.Item4.Item1) == false) || (sectionInformation.Item2[information.Item4.Item1] <= information.Item4.Item3))
                {
                    ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0014, bodyName, information.Item4.Item2, information.Item4.Item3), ref messageFlag);
                    continue;
                }
                int count1 = 0;
                Tuple<byte, uint, uint, bool> section = null;
                foreach (var temp in sectionInformation.Item1.Where(item => item.Item1 == information.Item4.Item1))
                {
                    if (count1 == information.Item4.Item3)
                    {
                        section = temp;
                        break;
                    }
                    count1++;
                }
                if (section == null)
                {
                    ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0014, bodyName, information.Item4.Item2, information.Item4.Item3), ref messageFlag);
                    continue;
                }
                // Programming needs the whole block, rounded up to 4096 bytes, to fit the section.
                // For example, 5000 bytes need 8192. Unlike the internal flash path, no 8 bytes
                // are set aside. Erasing needs the section length to be whole sectors.
                if (((option.Value == true) && (section.Item3 < (information.Item2 +
                    ((information.Item2 % 4096 == 0) ? 0 : 4096 - information.Item2 % 4096))))
                    || ((option.Value == false) && ((section.Item3 % 4096) != 0)))
                {
                    ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0017, bodyName, information.Item4.Item2, information.Item4.Item3), ref messageFlag);
                    continue;
                }
                if (section.Item4 == false)
                {
                    ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E001A, bodyName, information.Item4.Item2, information.Item4.Item3), ref messageFlag);
                    continue;
                }
                if (option.Value)
                {
                    using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
                    {
                        binaryReader.BaseStream.Position = information.Item1;
                        byte[] buffer = binaryReader.ReadBytes((int)information.Item2);
                        // The result is not checked here either. A failed record only posts its
                        // error, and the loop continues.
                        UpdateData(action, serialPort, receiveBuffer, buffer, information.Item3, section.Item2, progressHandler, option, bodyName, engineering, ref messageFlag);
                    }
                }
                else
                {
                    // Erases the whole device section in 4096-byte steps.
                    EraseData(action, serialPort, receiveBuffer, section.Item2, section.Item3, 4096, progressHandler, bodyName, engineering, ref messageFlag);
                }
                if (messageFlag == false)
                {
                    action(() =>
                    {
                        Project.Messages.Add(new MessageInformation(MessageSeverity.Information, ErrorCode.I0004));
                    });
                }
            }
            // Cleared after the loop, so Run's finally posts its completion message.
            messageFlag = false;
            return true;
        }


        /// <summary>
        /// Reports whether an address is a whole multiple of the block size. Example: 0x1400 with
        /// 512 gives true, and 0x1401 gives false.
        /// </summary>
        private static bool MatchSize(uint address, int blockSize)
        {
            return (address % blockSize) == 0;
        }

        /// <summary>
        /// Turns a device section table into sections. Each entry is a type byte and a uint offset.
        /// A section's address is its offset plus contentAddress, its length is the next entry's
        /// offset minus its own, and the last section runs to bodySize. Example: entries (0, 0x000)
        /// and (1, 0x400) with 0x1000 and 0x4000 give (0, 0x1000, 0x400) and (1, 0x1400, 0x2C00).
        /// The flag records alignment, and the dictionary counts entries per type.
        /// </summary>
        private static Tuple<List<Tuple<byte, uint, uint, bool>>, Dictionary<byte, int>> AnalyzeSections(byte[] data, ushort userDefinedDataCount, long dataStartAddress, uint contentAddress, int blockSize, uint bodySize)
        {
            List<Tuple<byte, uint, uint, bool>> sections = new List<Tuple<byte, uint, uint, bool>>();
            Dictionary<byte, int> sectionCount = new Dictionary<byte, int>();
            using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
            {
                binaryReader.BaseStream.Position = dataStartAddress;
                List<Tuple<byte, uint>> userDefinedSectionDatas = new List<Tuple<byte, uint>>();
                for (int index = 0; index < userDefinedDataCount; index++)
                {
                    userDefinedSectionDatas.Add(new Tuple<byte, uint>(binaryReader.ReadByte(), binaryReader.ReadUInt32()));
                }
                for (int index = 0; index < (userDefinedSectionDatas.Count - 1); index++)
                {
                    uint address = userDefinedSectionDatas[index].Item2 + contentAddress;
                    sections.Add(new Tuple<byte, uint, uint, bool>(
                        item1: userDefinedSectionDatas[index].Item1,
                        item2: address,
                        item3: userDefinedSectionDatas[index + 1].Item2 - userDefinedSectionDatas[index].Item2,
                        item4: MatchSize(address, blockSize)));
                }
                if(userDefinedSectionDatas.Count > 0)
                {
                    uint address = userDefinedSectionDatas[userDefinedSectionDatas.Count - 1].Item2 + contentAddress;
                    sections.Add(new Tuple<byte, uint, uint, bool>(
                        item1: userDefinedSectionDatas[userDefinedSectionDatas.Count - 1].Item1,
                        item2: address,
                        item3: bodySize - address,
                        item4: MatchSize(address, blockSize)));
                }
                foreach (var userDefinedSectionData in userDefinedSectionDatas)
                {
                    if (sectionCount.ContainsKey(userDefinedSectionData.Item1) == false)
                    {
                        sectionCount.Add(userDefinedSectionData.Item1, 1);
                    }
                    else
                    {
                        int oldCount = sectionCount[userDefinedSectionData.Item1];
                        sectionCount.Remove(userDefinedSectionData.Item1);
                        sectionCount.Add(userDefinedSectionData.Item1, oldCount + 1);
                    }
                }
            }
            return new Tuple<List<Tuple<byte, uint, uint, bool>>, Dictionary<byte, int>>(sections, sectionCount);
        }

        /// <summary>
        /// Skips the two length-prefixed blocks after offset 12 and 9 more bytes. It then reads the
        /// block's image offset, its length, and the third value that whole-image actions use as
        /// the device start. Example: lengths of 20 and 30 put the reads at offset 79.
        /// </summary>
        private Tuple<uint, uint, uint> GetAllBlockInformation(byte[] data)
        {
            using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
            {
                binaryReader.BaseStream.Position = 12;
                for (int loop = 0; loop < 2; loop++)
                {
                    uint existingLength = binaryReader.ReadUInt32();
                    binaryReader.BaseStream.Position += existingLength;
                }
                binaryReader.BaseStream.Position += 9;
                uint address = binaryReader.ReadUInt32();
                uint length = binaryReader.ReadUInt32();
                uint checkSum = binaryReader.ReadUInt32();
                return new Tuple<uint, uint, uint>(address, length, checkSum);
            }
        }

        /// <summary>
        /// Goes further into the image than GetAllBlockInformation. After the two blocks it skips 4
        /// bytes and one more length-prefixed block, then 5 bytes, and reads the offset, length and
        /// third value. Example: lengths of 20, 30 and 40 put the reads at offset 123.
        /// </summary>
        private Tuple<uint, uint, uint> GetUpdatebleResourcesBlockInformation(byte[] data)
        {
            using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
            {
                binaryReader.BaseStream.Position = 12;
                for (int loop = 0; loop < 2; loop++)
                {
                    uint existingLength = binaryReader.ReadUInt32();
                    binaryReader.BaseStream.Position += existingLength;
                }
                binaryReader.BaseStream.Position += 4;
                uint existingLength1 = binaryReader.ReadUInt32();
                binaryReader.BaseStream.Position += existingLength1;
                //UpdatebleResources開始
                binaryReader.BaseStream.Position += 5;
                uint address = binaryReader.ReadUInt32();
                uint length = binaryReader.ReadUInt32();
                uint checkSum = binaryReader.ReadUInt32();
                return new Tuple<uint, uint, uint>(address, length, checkSum);
            }
        }

        /// <summary>
        /// Reads the image's section table. It skips two pairs of length-prefixed blocks, each pair
        /// followed by 4 bytes, then reads a ushort record count and a uint record size. Each
        /// record is a type byte, offset, length and third value, 13 bytes read. A record size of
        /// 16 skips 3 padding bytes, and a smaller size skips none. The dictionary counts records
        /// per type.
        /// </summary>
        private Tuple<List<Tuple<byte, uint, uint, uint>>, Dictionary<byte, ushort>> AnalyzeSections(byte[] data)
        {
            List<Tuple<byte, uint, uint, uint>> sections = new List<Tuple<byte, uint, uint, uint>>();
            Dictionary<byte, ushort> sectionCount = new Dictionary<byte, ushort>();
            using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(data)))
            {
                binaryReader.BaseStream.Position = 0;
                binaryReader.BaseStream.Position = 12;
                //跳過區塊1
                for (int index = 0; index < 2; index++)
                {
                    uint existingLength = binaryReader.ReadUInt32();
                    binaryReader.BaseStream.Position += existingLength;
                }
                binaryReader.BaseStream.Position += 4;
                //跳過區塊2
                for (int index = 0; index < 2; index++)
                {
                    uint existingLength = binaryReader.ReadUInt32();
                    binaryReader.BaseStream.Position += existingLength;
                }
                binaryReader.BaseStream.Position += 4;
                ushort userDefinedDataCount = binaryReader.ReadUInt16();
                uint userDefinedLength = binaryReader.ReadUInt32();
                for (int index = 0; index < userDefinedDataCount; index++)
                {
                    long singleBeginAddrses = binaryReader.BaseStream.Position;
                    byte type = binaryReader.ReadByte();
                    uint address = binaryReader.ReadUInt32();
                    uint length = binaryReader.ReadUInt32();
                    uint checkSum = binaryReader.ReadUInt32();
                    sections.Add(new Tuple<byte, uint, uint, uint>(type, address, length, checkSum));
                    long singleLength = binaryReader.BaseStream.Position - singleBeginAddrses;
                    if (userDefinedLength > singleLength)
                    {
                        binaryReader.BaseStream.Position += (userDefinedLength - singleLength);
                    }
                    if (sectionCount.ContainsKey(type) == false)
                    {
                        sectionCount.Add(type, 1);
                    }
                    else
                    {
                        int oldCount = sectionCount[type];
                        sectionCount.Remove(type);
                        sectionCount.Add(type, (ushort)(oldCount + 1));
                    }
                }
            }
            return new Tuple<List<Tuple<byte, uint, uint, uint>>, Dictionary<byte, ushort>>(sections, sectionCount);
        }

        /// <summary>
        /// Copies the whole-image block out of the image and reads the XIP header inside it. A
        /// wrong value at 996, or a zero at 1008 or 1012, returns all zeros, which Run reports as
        /// E0015. Otherwise the block offset and the third value both move forward by the value at
        /// 1012, and the length is the value at 1008. The values at 988 and 973 keep their low 24
        /// bits.
        /// </summary>
        private Tuple<uint, uint, uint, uint, uint> GetXIPBlockInformation(byte[] data)
        {
            Tuple<uint, uint, uint> blockInformation = GetAllBlockInformation(data);
            byte[] buffer = new byte[blockInformation.Item2];
            Buffer.BlockCopy(data, (int)blockInformation.Item1, buffer, 0, buffer.Length);
            using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(buffer)))
            {
                binaryReader.BaseStream.Position = 996;
                if (binaryReader.ReadUInt32() != 1230217836u)
                {
                    return new Tuple<uint, uint, uint, uint, uint>(0, 0, 0, 0, 0);
                }
                binaryReader.BaseStream.Position = 1008;
                uint spiFlashUpdatableResourcesItemOffset = binaryReader.ReadUInt32();
                uint spiFlashUpdatableResourcesLength = binaryReader.ReadUInt32();
                binaryReader.BaseStream.Position = 988;
                uint spiFlashXipFeature = binaryReader.ReadUInt32() & 0xFFFFFF;
                binaryReader.BaseStream.Position = 973;
                uint spiFlashXipProgramChecksum = binaryReader.ReadUInt32() & 0xFFFFFF;
                if ((spiFlashUpdatableResourcesItemOffset == 0) || (spiFlashUpdatableResourcesLength == 0))
                {
                    return new Tuple<uint, uint, uint, uint, uint>(0, 0, 0, 0, 0);
                }
                return new Tuple<uint, uint, uint, uint, uint>(blockInformation.Item1 + spiFlashUpdatableResourcesLength, spiFlashUpdatableResourcesItemOffset, blockInformation.Item3 + spiFlashUpdatableResourcesLength, spiFlashXipFeature, spiFlashXipProgramChecksum);
            }
        }

        /// <summary>
        /// Marks that an error was posted and queues the message on the UI path. Run's finally
        /// block relies on this flag to decide whether to post the completion message.
        /// </summary>
        private void ShowMessage(Action<Action> action, MessageInformation information,ref bool messageFlag)
        {
            messageFlag = true;
            action(() =>
            {
                Project.Messages.Add(information);
            });
        }

        /// <summary>
        /// Posts only in engineering mode and leaves messageFlag alone. All the resend notices use
        /// this overload, so they never block the completion message.
        /// </summary>
        private void ShowMessage(Action<Action> action, MessageInformation information, bool engineering)
        {
            if (engineering)
            {
                action(() =>
                {
                    Project.Messages.Add(information);
                });
            }
        }

        /// <summary>
        /// Sends the mode command and waits for status 0. The first pass sends without reading, and
        /// later passes read a reply first. Status 9 gives E001C and any other non-zero status
        /// gives E000A. With no reply, the command is resent every 500 ms, and once five sends have
        /// failed the result is E000D.
        /// </summary>
        private bool ChangeMode(Action<Action> action, SerialPort serialPort, List<byte> receiveBuffer, byte[] command, string bodyName, bool engineering, ref bool messageFlag)
        {
            DateTime lastCommandSendTime = DateTime.Now.AddSeconds(COMMAND_TIME_OUT_INITIALIZATION_SECOND);
            int tryCount = 0;
            while (true)
            {
                if (CancellationTokenSource?.Token.IsCancellationRequested == true)
                {
                    return false;
                }
                Tuple<bool, byte> receiveResult = new Tuple<bool, byte>(false, 0);
                // Before the first send there is nothing to read, so the default (false, 0) gets
                // through every check below.
                if (tryCount != 0)
                {
                    receiveResult = UARTCommand.ReceiveStatusCommand(serialPort, receiveBuffer, 2, 0);
                }
                if ((tryCount != 0) && (receiveResult.Item1 == true) && (receiveResult.Item2 == 0))
                {
                    break;
                }
                var result = new Tuple<bool, ErrorCode>(false, ErrorCode.E000A);
                if (receiveResult.Item2 == 9)
                {
                    result = new Tuple<bool, ErrorCode>(true, ErrorCode.E001C);
                }
                if ((result.Item1 == false) && (receiveResult.Item1 == true) && (receiveResult.Item2 != 0))
                {
                    result = new Tuple<bool, ErrorCode>(true, ErrorCode.E000A);
                }
                if (result.Item1)
                {
                    ShowMessage(action, new MessageInformation(MessageSeverity.Error, result.Item2), ref messageFlag);
                    return false;
                }
                // A resend happens only after 500 ms pass with no accepted reply. The count check
                // sits before the send.
                if ((DateTime.Now - lastCommandSendTime).TotalMilliseconds > COMMAND_SEND_AGAIN_MILLISECOND)
                {
                    if (tryCount > COMMAND_TIME_OUT_COUNT)
                    {
                        ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E000D), ref messageFlag);
                        return false;
                    }
                    serialPort.Write(command, 0, command.Length);
                    if (tryCount != 0)
                    {
                        // The resend notice shows only in engineering mode and carries the resend
                        // count in two digits.
                        ShowMessage(action, new MessageInformation(MessageSeverity.Information, ErrorCode.I0007, $"{bodyName}模式重送第{tryCount:D2}次"), engineering);
                    }
                    lastCommandSendTime = DateTime.Now;
                    tryCount++;
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the same resend scheme as ChangeMode with reply code 4. A zero status returns
        /// success only for a non-zero address, so a zero address fails with no message. Any
        /// non-zero status gives E0010.
        /// </summary>
        private Tuple<bool, uint> ReadUpdateableResourcesAddress(Action<Action> action, SerialPort serialPort, List<byte> receiveBuffer, string bodyName, bool engineering, ref bool messageFlag)
        {
            byte[] readUpdateableResourcesAddress = UARTCommand.GenerateReadUpdateableResourcesAddressCommand();
            DateTime lastCommandSendTime = DateTime.Now.AddSeconds(COMMAND_TIME_OUT_INITIALIZATION_SECOND);
            int tryCount = 0;
            while (true)
            {
                if (CancellationTokenSource?.Token.IsCancellationRequested == true)
                {
                    return new Tuple<bool, uint>(false, 0);
                }
                Tuple<bool, byte, uint> remoteReceiveResult = null;
                if (tryCount != 0)
                {
                    remoteReceiveResult = UARTCommand.ReceiveReadUpdateableResourcesAddressOrBodySizeCommand(serialPort, receiveBuffer, 4);
                }
                if ((tryCount != 0) && (remoteReceiveResult.Item1 == true))
                {
                    if (remoteReceiveResult.Item2 == 0)
                    {
                        return new Tuple<bool, uint>(remoteReceiveResult.Item3 != 0, remoteReceiveResult.Item3);
                    }
                    else
                    {
                        ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0010), ref messageFlag);
                        return new Tuple<bool, uint>(false, 0);
                    }
                }
                if ((DateTime.Now - lastCommandSendTime).TotalMilliseconds > COMMAND_SEND_AGAIN_MILLISECOND)
                {
                    if (tryCount > COMMAND_TIME_OUT_COUNT)
                    {
                        ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E000D), ref messageFlag);
                        return new Tuple<bool, uint>(false, 0);
                    }
                    serialPort.Write(readUpdateableResourcesAddress, 0, readUpdateableResourcesAddress.Length);
                    if (tryCount != 0)
                    {
                        ShowMessage(action, new MessageInformation(MessageSeverity.Information, ErrorCode.I0007, $"{bodyName}模式重送第{tryCount:D2}次"), engineering);
                    }
                    lastCommandSendTime = DateTime.Now;
                    tryCount++;
                }
            }
        }

        /// <summary>
        /// Same scheme again with reply code 7. Here a zero status returns the size as success even
        /// when the size is zero, and a non-zero status gives E0010.
        /// </summary>
        private Tuple<bool, uint> ReadBodySize(Action<Action> action, SerialPort serialPort, List<byte> receiveBuffer, string bodyName, bool engineering, ref bool messageFlag)
        {
            byte[] readBodySize = UARTCommand.GenerateReadBodySizeCommand();
            DateTime lastCommandSendTime = DateTime.Now.AddSeconds(COMMAND_TIME_OUT_INITIALIZATION_SECOND);
            int tryCount = 0;
            while (true)
            {
                if (CancellationTokenSource?.Token.IsCancellationRequested == true)
                {
                    return new Tuple<bool, uint>(false, 0);
                }
                Tuple<bool, byte, uint> remoteReceiveResult = null;
                if (tryCount != 0)
                {
                    remoteReceiveResult = UARTCommand.ReceiveReadUpdateableResourcesAddressOrBodySizeCommand(serialPort, receiveBuffer, 7);
                }
                if ((tryCount != 0) && (remoteReceiveResult.Item1 == true))
                {
                    if (remoteReceiveResult.Item2 == 0)
                    {
                        return new Tuple<bool, uint>(true, remoteReceiveResult.Item3);
                    }
                    else
                    {
                        ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E0010), ref messageFlag);
                        return new Tuple<bool, uint>(false, 0);
                    }
                }
                if ((DateTime.Now - lastCommandSendTime).TotalMilliseconds > COMMAND_SEND_AGAIN_MILLISECOND)
                {
                    if (tryCount > COMMAND_TIME_OUT_COUNT)
                    {
                        ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E000D), ref messageFlag);
                        return new Tuple<bool, uint>(false, 0);
                    }
                    serialPort.Write(readBodySize, 0, readBodySize.Length);
                    if (tryCount != 0)
                    {
                        ShowMessage(action, new MessageInformation(MessageSeverity.Information, ErrorCode.I0007, $"{bodyName}模式重送第{tryCount:D2}次"), engineering);
                    }
                    lastCommandSendTime = DateTime.Now;
                    tryCount++;
                }
            }
        }

        /// <summary>
        /// Writes the buffer to the device in packets, and each packet must get a zero status
        /// before the next one is sent. A packet is resent every 500 ms, up to five sends, before
        /// E000D. A non-zero status stops with E000B when programming or E000A otherwise.
        /// Cancellation returns false without a message.
        /// </summary>
        private bool UpdateData(Action<Action> action, SerialPort serialPort, List<byte> receiveBuffer, byte[] buffer, uint sourceStartAddress, uint targeStartAddress, IProgressHandler handler, OptionBase<bool> option, string bodyName, bool engineering, ref bool messageFlag)
        {
            int updateCount = 0;
            try
            {
                // The first packet is 520 bytes when bodyName is "IC" and 512 otherwise, and later
                // packets are 512. Example: 1500 IC bytes leave 980, so the count is 1 + 1 + 1 = 3
                // packets of 520, 512 and 468 bytes. A buffer no larger than the first packet is
                // sent as one packet.
                int leftLength = buffer.Length - (bodyName == "IC" ? 520 : 512);
                updateCount = leftLength < 0 ? 1 : (1 + leftLength / 512) + ((leftLength % 512 == 0) ? 0 : 1);
                IncrementProgressHandler incrementProgressHandler = new IncrementProgressHandler(new RangeProgressHandler(handler, 0, 99), updateCount);
                int address = 0;
                for (int index = 0; index < updateCount; index++)
                {
                    // The second value of the built command goes to the status receive with reply
                    // code 3, and its third value advances the position in the buffer.
                    Tuple<byte[], long, int> updateCommand = UARTCommand.GenerateUpdateCommand(buffer, sourceStartAddress, targeStartAddress, address, (index == 0 && bodyName == "IC") ? (512 + 8) : 512);
                    DateTime lastCommandSendTime = DateTime.Now.AddSeconds(DATA_TIME_OUT_INITIALIZATION_SECOND);
                    int tryCount = 0;
                    while (true)
                    {
                        if (CancellationTokenSource?.Token.IsCancellationRequested == true)
                        {
                            return false;
                        }
                        Tuple<bool, byte> receiveResult = null;
                        if (tryCount != 0)
                        {
                            receiveResult = UARTCommand.ReceiveStatusCommand(serialPort, receiveBuffer, 3, updateCommand.Item2);
                        }
                        if ((tryCount != 0) && (receiveResult.Item1 == true))
                        {
                            if (receiveResult.Item2 == 0)
                            {
                                break;
                            }
                            else
                            {
                                ShowMessage(action, new MessageInformation(MessageSeverity.Error, option.Value ? ErrorCode.E000B : ErrorCode.E000A, bodyName), ref messageFlag);
                                return false;
                            }

                        }
                        if ((DateTime.Now - lastCommandSendTime).TotalMilliseconds > DATA_SEND_AGAIN_MILLISECOND)
                        {
                            if (tryCount > DATA_TIME_OUT_COUNT)
                            {
                                ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E000D), ref messageFlag);
                                return false;
                            }
                            serialPort.Write(updateCommand.Item1, 0, updateCommand.Item1.Length);
                            if (tryCount != 0)
                            {
                                ShowMessage(action, new MessageInformation(MessageSeverity.Information, ErrorCode.I0007, $"資料重送第{tryCount:D2}次,位置:0x{address:X}"), engineering);
                            }
                            lastCommandSendTime = DateTime.Now;
                            tryCount++;
                        }
                    }
                    address += updateCommand.Item3;
                    // Each finished packet moves the handler one step within its 0 to 99 range.
                    incrementProgressHandler.ProgressChange(100);
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception, including a write timeout, is reported here as a program or erase
                // failure, so it never reaches Run's catch blocks.
                ShowMessage(action, new MessageInformation(MessageSeverity.Error, option.Value ? ErrorCode.E000B : ErrorCode.E000A, bodyName), ref messageFlag);
                return false;
            }
            finally
            {
                // The handler is always completed, even after a failure or cancellation, so the
                // next stage starts from a full range.
                handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// Reads length bytes from the device in requests of up to 512 bytes and returns them as
        /// one array. Example: 1100 bytes make three requests of 512, 512 and 76 bytes at the
        /// address, +512 and +1024. A non-zero status gives E000E, and no reply after five sends
        /// gives E000D. Cancellation returns failure with a null array and no message.
        /// </summary>
        private Tuple<bool, byte[]> ReadData(Action<Action> action, SerialPort serialPort, List<byte> receiveBuffer, uint address, int length, string bodyName, bool engineering, ref bool messageFlag)
        {
            byte[] data = new byte[length];
            int updateLength = (length % 512);
            int updateCount = (length / 512) + ((updateLength == 0) ? 0 : 1);
            for (int index = 0; index < updateCount; index++)
            {
                uint temp = (uint)(address + index * 512);
                byte[] readCommand = UARTCommand.GenerateReadCommand(temp, (ushort)((index != (updateCount - 1)) || (updateLength == 0) ? 512 : updateLength));
                DateTime lastCommandSendTime = DateTime.Now.AddSeconds(DATA_TIME_OUT_INITIALIZATION_SECOND);
                int tryCount = 0;
                while (true)
                {
                    if (CancellationTokenSource?.Token.IsCancellationRequested == true)
                    {
                        return new Tuple<bool, byte[]>(false, null);
                    }
                    Tuple<bool, byte, byte[]> receiveResult = null;
                    if (tryCount != 0)
                    {
                        // Reply code 5 with the request address, so the reply is matched to this
                        // request.
                        receiveResult = UARTCommand.ReceiveReadCommand(serialPort, receiveBuffer, 5, temp);
                    }
                    if ((tryCount != 0) && (receiveResult.Item1 == true))
                    {
                        if (receiveResult.Item2 == 0)
                        {
                            // Copies to position index * 512, the same offset from the start that
                            // the request address used.
                            Buffer.BlockCopy(receiveResult.Item3, 0, data, (index * 512), receiveResult.Item3.Length);
                            break;
                        }
                        else
                        {
                            ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E000E, bodyName), ref messageFlag);
                            return new Tuple<bool, byte[]>(false, null);
                        }

                    }
                    if ((DateTime.Now - lastCommandSendTime).TotalMilliseconds > DATA_SEND_AGAIN_MILLISECOND)
                    {
                        if (tryCount > DATA_TIME_OUT_COUNT)
                        {
                            ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E000D), ref messageFlag);
                            return new Tuple<bool, byte[]>(false, null);
                        }
                        serialPort.Write(readCommand, 0, readCommand.Length);
                        if (tryCount != 0)
                        {
                            ShowMessage(action, new MessageInformation(MessageSeverity.Information, ErrorCode.I0007, $"資料重讀第{tryCount:D2}次,位置:0x{temp:X}"), engineering);
                        }
                        lastCommandSendTime = DateTime.Now;
                        tryCount++;
                    }
                }
            }
            return new Tuple<bool, byte[]>(true, data);
        }

        /// <summary>
        /// Erases every blockSize sector that overlaps the span from address for length bytes.
        /// Example: 10000 bytes with 4096-byte blocks give 2 full blocks plus a partial one, so
        /// three erases at the address, +4096 and +8192. A zero length sends nothing but still
        /// completes the handler. A non-zero status or any exception gives E000B.
        /// </summary>
        private bool EraseData(Action<Action> action, SerialPort serialPort, List<byte> receiveBuffer, uint address, uint length, int blockSize, IProgressHandler handler, string bodyName, bool engineering, ref bool messageFlag)
        {
            int updateCount;
            try
            {
                long updateLength = (length % blockSize);
                long updateCount1 = (length - updateLength) / blockSize;
                updateCount = (int)(updateCount1 + ((updateLength == 0) ? 0 : 1));
                IncrementProgressHandler incrementProgressHandler = new IncrementProgressHandler(new RangeProgressHandler(handler, 0, 99), updateCount);
                for (int index = 0; index < updateCount; index++)
                {
                    // The command's second value goes to the status receive with reply code 6.
                    Tuple<byte[], uint> eraseCommand = UARTCommand.GenerateEraseCommand((uint)(address + index * blockSize));
                    DateTime lastCommandSendTime = DateTime.Now.AddSeconds(DATA_TIME_OUT_INITIALIZATION_SECOND);
                    int tryCount = 0;
                    while (true)
                    {
                        if (CancellationTokenSource?.Token.IsCancellationRequested == true)
                        {
                            return false;
                        }
                        Tuple<bool, byte> receiveResult = null;
                        if (tryCount != 0)
                        {
                            receiveResult = UARTCommand.ReceiveStatusCommand(serialPort, receiveBuffer, 6, eraseCommand.Item2);
                        }
                        if ((tryCount != 0) && (receiveResult.Item1 == true))
                        {
                            if (receiveResult.Item2 == 0)
                            {
                                break;
                            }
                            else
                            {
                                ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E000B, bodyName), ref messageFlag);
                                return false;
                            }
                        }
                        if ((DateTime.Now - lastCommandSendTime).TotalMilliseconds > DATA_SEND_AGAIN_MILLISECOND)
                        {
                            if (tryCount > DATA_TIME_OUT_COUNT)
                            {
                                ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E000D), ref messageFlag);
                                return false;
                            }
                            serialPort.Write(eraseCommand.Item1, 0, eraseCommand.Item1.Length);
                            if (tryCount != 0)
                            {
                                // The notice shows the block index, not the device address.
                                ShowMessage(action, new MessageInformation(MessageSeverity.Information, ErrorCode.I0007, $"資料重送第{tryCount:D2}次,位置:0x{index:X}"), engineering);
                            }
                            lastCommandSendTime = DateTime.Now;
                            tryCount++;
                        }
                    }
                    incrementProgressHandler.ProgressChange(100);
                }
                return true;
            }
            catch (Exception)
            {
                ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.E000B, bodyName), ref messageFlag);
                return false;
            }
            finally
            {
                handler.ProgressChange(100);
            }
        }

        /// <summary>
        ///中止執行指令
        /// </summary>
        public void Cancel()
        {
            // Cancels the linked source. Each wait loop and Run's own checks poll it, and Run's
            // finally block then posts E0007 instead of the completion message.
            CancellationTokenSource?.Cancel();
        }
    }
}
