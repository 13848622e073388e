/*
 * Downloads a built project to a device over UART or Bluetooth. The code builds the embedded-flash
 * image and the SPI-flash image, and parses their headers to find the blocks or numbered sections
 * to send. It then drives a command/response protocol to send data to the device or erase it. Run
 * first sends an information command taken from the image header. It then handles SPI flash, then
 * embedded flash, and always ends by sending a reset command and closing the link. Every helper
 * shares one receive buffer, a by-reference message flag that records whether an error was shown,
 * and the cancellation source on Connection, which each wait loop polls.
 */
using Quaneno.Core;
using Quaneno.CALVAVO.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Quaneno.CALVAVO.Device
{
    /// <summary>
    /// Handles the NX1 download for one connection and project. Run is the only public entry point.
    /// The private helpers each switch the device into a mode, query its layout, and then stream
    /// data packets or erase commands with per-command retries.
    /// </summary>
    internal class DownloadAction_NX1 : IDownloadAction
    {
        /// <summary>
        /// Erase granularity for SPI flash. It is also the sector size that XIPAction and
        /// SpiFlashCustomAction check custom sections against.
        /// </summary>
        private const int SPI_FLASH_SECTOR_SIZE = 4096;
        /// <summary>
        /// Packet and sector size for embedded flash. UpdateData and ReadData also use it as the
        /// chunk size for every transfer, whatever the target.
        /// </summary>
        private const int IC_SECTOR_SIZE = 512;
        /// <summary>
        /// Command retry loops resend once this many milliseconds have passed without a valid
        /// reply.
        /// </summary>
        private const int COMMAND_SEND_AGAIN_MILLISECOND = 500;
        private const int COMMAND_TIME_OUT_MILLISECOND = 2000;
        /// <summary>
        /// Command loops give up when the send count exceeds this value. Because the count is
        /// checked before it is incremented, a command is written at most five times.
        /// </summary>
        private const int COMMAND_TIME_OUT_COUNT = 4;
        private const int DATA_SEND_AGAIN_MILLISECOND = 500;
        /// <summary>
        /// Static, and overwritten in Run with the value reported by the connection element. The
        /// new value therefore affects the retry count of instances created afterwards.
        /// </summary>
        private static int DATA_TIME_OUT_MILLISECOND = 2000;
        /// <summary>
        /// Ceiling of DATA_TIME_OUT_MILLISECOND divided by DATA_SEND_AGAIN_MILLISECOND, computed
        /// once when the instance is created. For 2000 ms the remainder is 0, giving 2000/500 = 4.
        /// For 2100 ms the remainder 100 adds 400, giving 2500/500 = 5. Data loops stop after the
        /// send count exceeds this value.
        /// </summary>
        private readonly int DATA_TIME_OUT_COUNT = (DATA_TIME_OUT_MILLISECOND +
            (DATA_TIME_OUT_MILLISECOND % DATA_SEND_AGAIN_MILLISECOND == 0 ? 0 :
            DATA_SEND_AGAIN_MILLISECOND - DATA_TIME_OUT_MILLISECOND % DATA_SEND_AGAIN_MILLISECOND)) / DATA_SEND_AGAIN_MILLISECOND;
        /// <summary>
        /// Spacing in milliseconds between reset command writes in Run's finally block. The same
        /// value, 100, also serves as the full-progress value and as the top of several progress
        /// ranges in this class.
        /// </summary>
        private const int RESET_TIME_OUT_COMMAND_SEND_AGAIN_MILLISECOND = 100;
        /// <summary>
        /// The reset command is written at most this many times before the link is closed.
        /// </summary>
        private const int RESET_TIME_OUT_COUNT = 3;
        protected Connection Connection { get; }
        protected CALVAVODeviceProject Project { get; }
        /// <summary>
        /// Used as a number of seconds to back-date a loop's start time. The first elapsed-time
        /// check then passes at once, so the first command is written without waiting.
        /// </summary>
        private const int COMMAND_TIME_OUT_INITIALIZATION_SECOND = -1;
        private const int DATA_TIME_OUT_INITIALIZATION_SECOND = -1;
        private const int RESET_TIME_OUT_COMMAND_TIME_OUT_INITIALIZATION_SECOND = -1;
        /// <summary>
        /// Keeps the connection, which supplies the link, the cancellation source and message
        /// display, and the project, which supplies settings, images, messages and progress.
        /// </summary>
        internal DownloadAction_NX1(Connection connection, CALVAVODeviceProject project)
        {
            Connection = connection;
            Project = project;
        }
        /// <summary>
        /// Runs the whole download on the calling thread. UI work is handed to the action delegate,
        /// and updateUiAction is called at the start and end. Every exit path, including early
        /// returns, runs the finally block. That block sends a reset if the link is open, posts the
        /// final message and sets total progress to full.
        /// </summary>
        public void Run(int baudRate, CancellationToken cancellationToken, Action<System.Action> action, System.Action updateUiAction)
        {
            // One buffer is handed to every UARTCommand receive call in this run, so all responses
            // are parsed through the same list.
            var receiveBuffer = new List<byte>();
            // Passed by reference to ShowMessage and to every helper. The finally block adds
            // DownloadCompleted only when this is still false.
            var messageFlag = false;
            // Builds the link element from the serial port or the Bluetooth device according to
            // the selected interface. The element is disposed when the using block ends.
            using (var connectionElement = Connection.Value == InterfaceType.UART ?
                Connection.Port.Value.GenerateConnectionElement(Connection, baudRate) :
                Connection.BluetoothDevice.Value.GenerateConnectionElement(Connection, baudRate))
            {
                try
                {
                    // Steps inside the run report into 0 to 99 of the total progress. The finally
                    // block then sets the total progress to the full value.
                    var totalPRange = new RangeProgressHandler(Project.TotalProgress, 0, 99);
                    totalPRange.ProgressChange(0);
                    // Links the caller's token into a new source stored on Connection. All loops
                    // check this source, and the UI action in the finally block sets it back to
                    // null.
                    Connection.CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                    action(() =>
                    {
                        updateUiAction();
                        Project.Messages.Clear();
                        Project.Messages.Add(new MessageInformation(MessageSeverity.Information, ErrorCode.DownloadStart));
                    });

                    // Chooses the targets to operate on. When only one target is enabled it is
                    // chosen whatever its Value. When both are enabled, each one's Value selects
                    // it, so SPIFlash.Value true with Memory.Value false operates only on SPI
                    // flash.
                    var SPIFlashForOperat = Project.SPIFlash.Enabled && (!Project.Memory.Enabled || Project.SPIFlash.Value);
                    var MemoryForOperat = Project.Memory.Enabled && (!Project.SPIFlash.Enabled || Project.Memory.Value);

                    // Empty arrays mark a target that was not built. The header read before the
                    // information command relies on this to fall back to the SPI-flash image.
                    byte[] memoryBinData = new byte[0];
                    byte[] sPIFlashBinData = new byte[0];

                    if (Connection.CancellationTokenSource?.Token.IsCancellationRequested == true) return;
                    // The memory image is built whenever the target is enabled, even if it is not
                    // selected. Its header is the one preferred for the information command.
                    if (Project.Memory.Enabled)
                    {
                        using (var memoryMemoryStream = new MemoryStream())
                        {
                            new EmbeddedFlashEVBuilder().Build(memoryMemoryStream, Project);
                            // MemoryStream.ToArray still returns the contents after Close, so
                            // closing first does not lose the image.
                            memoryMemoryStream.Close();
                            memoryBinData = memoryMemoryStream.ToArray();
                        }
                    }

                    if (Connection.CancellationTokenSource?.Token.IsCancellationRequested == true) return;
                    if (Project.SPIFlash.Enabled)
                    {
                        using (var sPIFlashMemoryStream = new MemoryStream())
                        {
                            new SPIFlashEVBuilder().Build(sPIFlashMemoryStream, Project);
                            sPIFlashMemoryStream.Close();
                            sPIFlashBinData = sPIFlashMemoryStream.ToArray();
                        }
                    }

                    if (Connection.CancellationTokenSource?.Token.IsCancellationRequested == true) return;
                    // Maps each section type the user can pick to the type byte used in the
                    // image's section table and the device's section table. A type missing from
                    // this map cannot be matched to any section.
                    var COLLECTION = new Dictionary<SectionType, byte>()
                            {
                            { SectionType.UserDefined, 0x00 },
                            { SectionType.CVR, 0x01 },
                            { SectionType.LEDStrip, 0x04 },
                            { SectionType.Action, 0xfc },
                            { SectionType.MIDI, 0xfd },
                            { SectionType.Voice, 0xfe }
                            };

                    // Each entry holds four items. Item1 is the offset of the data in the image
                    // and Item2 is its byte length. Item3 is the third header value, which is
                    // passed on as UpdateData's source start address. Item4 holds the type byte,
                    // the option used in messages and the index among sections of that type; it is
                    // null for whole-block entries.
                    var sections = new List<Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>>();
                    if (MemoryForOperat)
                    {
                        // For a full update, one whole-block entry is taken from the image header.
                        // For a step update, one entry is produced per section index.
                        if (Project.Memory.Update.Value == UpdateType.All)
                        {
                            if (Project.Memory.Update.Source.Value == SourceType.UpdatebleResources)
                            {
                                var result = GetUpdatebleResourcesBlockInformation(memoryBinData);
                                // A zero length means the image has no updatable-resources block,
                                // so the run stops with an error.
                                if (result.Item2 == 0)
                                {
                                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.UpdatebleResourcesNotFound), ref messageFlag);
                                    return;
                                }
                                sections.Add(Tuple.Create<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>(result.Item1, result.Item2, result.Item3, null));
                            }
                            else
                            {
                                var result = GetAllBlockInformation(memoryBinData);
                                sections.Add(Tuple.Create<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>(result.Item1, result.Item2, result.Item3, null));
                            }
                        }
                        else
                        {
                            // Rejects the step list when any step other than the last one has type
                            // Unknown, or when any typed step other than the last has a start
                            // index greater than its end index. A final Unknown step is allowed
                            // and is skipped below.
                            if (Project.Memory.Update.Steps.Value.Where(item => item.Value == SectionType.Unknown && !item.Last).Count() > 0 ||
                                Project.Memory.Update.Steps.Value.Where(item => item.Value != SectionType.Unknown && !item.Last && item.StartIndex.Value > item.EndIndex.Value).Count() > 0)
                            {
                                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.UpdateStepsSettingOverlapping, Project.Memory), ref messageFlag);
                                return;
                            }

                            // Downloading needs each section's offset and length from the image.
                            // Erasing only needs the type byte and the index, so the else branch
                            // adds zero placeholders.
                            if (Project.Memory.Program.Value)
                            {
                                var analyzeData = AnalyzeSections(memoryBinData);
                                // An image with no section table entries cannot supply any
                                // section, so the run stops here.
                                if (analyzeData.Item1.Count == 0)
                                {
                                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.UpdatebleResourcesNotFound), ref messageFlag);
                                    return;
                                }
                                // Keeps every step except a trailing Unknown step.
                                foreach (var step in Project.Memory.Update.Steps.Value.Where(item => item.Value != SectionType.Unknown || !item.Last))
                                {
                                    for (int i = step.StartIndex.Value; i <= step.EndIndex.Value; i++)
                                    {
                                        // Reports an overflow for this index when the type has no
                                        // byte code, when the image has no sections of that type,
                                        // or when the index is not below that type's count. For
                                        // example, with 3 Voice sections, index 3 is reported. The
                                        // loop goes on with the next index instead of stopping.
                                        if (!COLLECTION.ContainsKey(step.Value) || !analyzeData.Item2.ContainsKey(COLLECTION[step.Value]) || analyzeData.Item2[COLLECTION[step.Value]] <= i)
                                            Connection.ShowMessage
                                            (action, new MessageInformation(MessageSeverity.Error, ErrorCode.UpdateRangeOverflow, step.List[step.Value], i), ref messageFlag);
                                        else
                                        {
                                            // Walks the table in order and takes the i-th section
                                            // whose type byte matches. Index 0 is the first
                                            // matching entry.
                                            var j = 0;
                                            foreach (var item in analyzeData.Item1.Where(section => section.Item1 == COLLECTION[step.Value]))
                                            {
                                                if (j == i)
                                                {
                                                    sections.Add(Tuple.Create<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>
                                                    (item.Item2, item.Item3, item.Item4, Tuple.Create<byte, OptionBase<SectionType>, int>(item.Item1, step.List[step.Value], i)));
                                                    break;
                                                }
                                                j++;
                                            }

                                        }
                                    }
                                }

                            }
                            else
                            {
                                // Erase placeholders carry only the type byte, the option and the
                                // index. A step type missing from COLLECTION throws
                                // KeyNotFoundException here, and the general catch reports it as
                                // WritePortError.
                                foreach (var step in Project.Memory.Update.Steps.Value.Where(item => item.Value != SectionType.Unknown || !item.Last))
                                {
                                    for (int i = step.StartIndex.Value; i <= step.EndIndex.Value; i++)
                                    {
                                        sections.Add(Tuple.Create<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>(0, 0, 0,
                                            Tuple.Create<byte, OptionBase<SectionType>, int>(COLLECTION[step.Value], step.List[step.Value], i)));
                                    }
                                }
                            }
                        }
                    }
                    // SPI-flash entries use the same layout as the memory entries above.
                    var xIPSections = new List<Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>>();
                    // Stay at MaxValue unless an XIP block is found. They are only passed to
                    // XIPAction.
                    uint spiFlashXipFeature = UInt32.MaxValue;
                    uint spiFlashXipProgramChecksum = UInt32.MaxValue;
                    if (SPIFlashForOperat)
                    {
                        if (Project.SPIFlash.Update.Value == UpdateType.All)
                        {
                            if (Project.SPIFlash.Update.Source.Value == SourceType.XIP)
                            {
                                // GetXIPBlockInformation returns all zeros when the marker or its
                                // address and length fields are missing, so an offset of 0 means
                                // no XIP data.
                                var result = GetXIPBlockInformation(sPIFlashBinData);
                                if (result.Item1 == 0)
                                {
                                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.XIPBinNotFound), ref messageFlag);
                                    return;
                                }
                                xIPSections.Add(Tuple.Create<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>(result.Item1, result.Item2, result.Item3, null));
                                // The feature and checksum values are kept to 24 bits. XIPAction
                                // patches them into the device's first sector.
                                spiFlashXipFeature = result.Item4;
                                spiFlashXipProgramChecksum = result.Item5;
                            }
                            else
                            {
                                var result = GetAllBlockInformation(sPIFlashBinData);
                                xIPSections.Add(Tuple.Create<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>(result.Item1, result.Item2, result.Item3, null));
                            }
                        }
                        else
                        {
                            // Applies the same step validation as the memory branch.
                            if (Project.SPIFlash.Update.Steps.Value.Where(item => item.Value == SectionType.Unknown && !item.Last).Count() > 0 ||
                                 Project.SPIFlash.Update.Steps.Value.Where(item => item.Value != SectionType.Unknown && !item.Last && item.StartIndex.Value > item.EndIndex.Value).Count() > 0)
                            {
                                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.UpdateStepsSettingOverlapping, Project.SPIFlash), ref messageFlag);
                                return;
                            }
                            // Unlike the memory branch, the SPI-flash section table is parsed in
                            // both download and erase modes. An image with no table entries
                            // therefore fails even when only erasing.
                            var analyzeData = AnalyzeSections(sPIFlashBinData);
                            if (analyzeData.Item1.Count == 0)
                            {
                                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.SPIFlashSectionNotFound), ref messageFlag);
                                return;
                            }
                            if (Project.SPIFlash.Program.Value)
                            {
                                foreach (var step in Project.SPIFlash.Update.Steps.Value.Where(item => item.Value != SectionType.Unknown || !item.Last))
                                {
                                    for (int i = step.StartIndex.Value; i <= step.EndIndex.Value; i++)
                                    {
                                        // Applies the same range check as the memory branch: the
                                        // type must be mapped, must exist in the image, and the
                                        // index must be below its count.
                                        if (!COLLECTION.ContainsKey(step.Value) || !analyzeData.Item2.ContainsKey(COLLECTION[step.Value]) || analyzeData.Item2[COLLECTION[step.Value]] <= i)
                                            Connection.ShowMessage
                                            (action, new MessageInformation(MessageSeverity.Error, ErrorCode.UpdateRangeOverflow, step.List[step.Value], i), ref messageFlag);
                                        else
                                        {
                                            var j = 0;
                                            foreach (var item in analyzeData.Item1.Where(section => section.Item1 == COLLECTION[step.Value]))
                                            {
                                                if (j == i)
                                                {
                                                    xIPSections.Add(Tuple.Create<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>
                                                    (item.Item2, item.Item3, item.Item4, Tuple.Create<byte, OptionBase<SectionType>, int>(item.Item1, step.List[step.Value], i)));
                                                    break;
                                                }
                                                j++;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Erase placeholders carry only the type byte and index. A type
                                // missing from COLLECTION throws here, just as in the memory
                                // branch.
                                foreach (var item in Project.SPIFlash.Update.Steps.Value.Where(item => item.Value != SectionType.Unknown || !item.Last))
                                {
                                    for (int i = item.StartIndex.Value; i <= item.EndIndex.Value; i++)
                                    {
                                        xIPSections.Add(Tuple.Create<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>(0, 0, 0,
                                            Tuple.Create<byte, OptionBase<SectionType>, int>(COLLECTION[item.Value], item.List[item.Value], i)));
                                    }
                                }
                            }
                        }
                    }

                    // With nothing to send, the run ends before the link is opened. The finally
                    // block then skips the reset and still reports completion unless an error was
                    // shown.
                    if (sections.Count == 0 && xIPSections.Count == 0) return;

                    if (Connection.CancellationTokenSource?.Token.IsCancellationRequested == true) return;
                    connectionElement?.Open();
                    // Takes the data timeout reported by the opened element. The write timeout is
                    // set to the larger of this value and the command timeout.
                    DATA_TIME_OUT_MILLISECOND = connectionElement.DataTimeOutMillisecond;
                    connectionElement.WriteTimeout = new[] { COMMAND_TIME_OUT_MILLISECOND, DATA_TIME_OUT_MILLISECOND }.Max();
                    byte[] receiveCommand = null;
                    // Reads the information payload from the image header. The header is taken
                    // from the memory image when one was built, otherwise from the SPI-flash
                    // image. At offset 12 is the length L1 of a first field, and after that field
                    // comes the length L2 of a second one. The payload is that second field
                    // including its 4-byte length prefix. For L1 = 8, the prefix sits at 24 and L2
                    // + 4 bytes are read from there.
                    using (BinaryReader reader = new BinaryReader(new MemoryStream(memoryBinData.Length != 0 ? memoryBinData : sPIFlashBinData)))
                    {
                        reader.BaseStream.Position = 12;
                        uint length = reader.ReadUInt32();
                        reader.BaseStream.Position += length;
                        length = reader.ReadUInt32();

                        reader.BaseStream.Position -= 4;
                        receiveCommand = UARTCommand.GenerateInformationCommand(reader.ReadBytes((int)length + 4));
                    }
                    action(() =>
                    {
                        Project.Messages.Add(new MessageInformation(MessageSeverity.Information, ErrorCode.ComputingBinFileCommand));
                    });
                    // Repeats the information command until status 0. Status 8 means the image
                    // version does not match. Any other valid non-zero status is an unknown error.
                    // An invalid reply is followed by another send. The loop has no count of its
                    // own, so it also ends only through cancellation or an exception raised by the
                    // link.
                    while (true)
                    {
                        if (Connection.CancellationTokenSource?.Token.IsCancellationRequested == true) return;
                        connectionElement.Write(receiveCommand, 0, receiveCommand.Length);
                        var commandResult = UARTCommand.ReceiveStatusCommand(connectionElement, receiveBuffer, 1);
                        if (commandResult.Item1 && commandResult.Item2 == 0)
                            break;
                        var errorResult = Tuple.Create<bool, ErrorCode>(false, ErrorCode.UnknownError);
                        if (commandResult.Item2 == 8)
                            errorResult = Tuple.Create<bool, ErrorCode>(true, ErrorCode.BinFileVersionIsNotMatchError);
                        if (!errorResult.Item1 && commandResult.Item1 && commandResult.Item2 != 0)
                            errorResult = Tuple.Create<bool, ErrorCode>(true, ErrorCode.UnknownError);
                        if (errorResult.Item1)
                        {
                            Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, errorResult.Item2), ref messageFlag);
                            return;
                        }
                    }
                    // Works out the point where SPI-flash progress ends and memory progress
                    // begins.
                    var onlyOnePathCommand = MemoryForOperat && Project.Memory.Program.Value == false;
                    var ByPassXIPCommand = SPIFlashForOperat && Project.SPIFlash.Program.Value == false;
                    byte connectTimeProgressPercent = 0;
                    // When either target only erases, the split is fixed. If both erase, the split
                    // is 50. If only SPI flash erases, it is 100, so memory gets an empty range.
                    // If only memory erases, it is 0, so SPI flash gets an empty range.
                    if (onlyOnePathCommand || ByPassXIPCommand)
                    {
                        connectTimeProgressPercent = Convert.ToByte(onlyOnePathCommand && ByPassXIPCommand ? 50 : ByPassXIPCommand ? 100 : 0);
                    }
                    else
                    {
                        // Otherwise the split follows byte counts. For example, 300000 SPI-flash
                        // bytes and 100000 memory bytes give round(300000*100/400000) = 75.
                        var finecloudSum = SPIFlashForOperat ? xIPSections.Sum(item => (long)item.Item2) : 0;
                        connectTimeProgressPercent = Convert.ToByte(Math.Round(finecloudSum * 100d / (finecloudSum + sections.Sum(item => (long)item.Item2)), 0));
                    }

                    // SPI flash is always processed before embedded flash. A failed step returns
                    // at once, so memory is then skipped.
                    if (SPIFlashForOperat)
                    {

                        // SPI-flash work reports into the total range from 0 to the split point.
                        var spiFlashRange = new RangeProgressHandler(totalPRange, 0, connectTimeProgressPercent);
                        if (Project.SPIFlash.Update.Value == UpdateType.All)
                        {
                            if (Project.SPIFlash.Update.Source.Value == SourceType.XIP)
                            {
                                // A full XIP update goes through XIPAction, which patches and
                                // rewrites the flash header itself. Other full updates go through
                                // AllAction with the SPI-flash sector size.
                                if (!XIPAction(spiFlashRange, connectionElement, receiveBuffer, action, UARTCommand.GenerateSPIFlashModeCommand,
                                    Project.SPIFlash.Program, Project.SPIFlash.Text, sPIFlashBinData, xIPSections[0], spiFlashXipFeature, spiFlashXipProgramChecksum, Project.Engineering, ref messageFlag))
                                    return;
                            }
                            else
                            {
                                if (!AllAction(spiFlashRange, connectionElement, receiveBuffer, action, UARTCommand.GenerateSPIFlashModeCommand,
                                    Project.SPIFlash.Program, Project.SPIFlash.Text, sPIFlashBinData, xIPSections[0], SPI_FLASH_SECTOR_SIZE, Project.Engineering, ref messageFlag))
                                    return;
                            }
                        }
                        else
                        {
                            if (!SpiFlashCustomAction(spiFlashRange, connectionElement, receiveBuffer, action, UARTCommand.GenerateSPIFlashModeCommand,
                                Project.SPIFlash.Program, Project.SPIFlash.Text, sPIFlashBinData, xIPSections, Project.Engineering, ref messageFlag))
                                return;
                        }
                    }
                    if (MemoryForOperat)
                    {
                        // Memory work reports into the total range from the split point up to 100,
                        // the value of this constant.
                        var memoryRange = new RangeProgressHandler(totalPRange, connectTimeProgressPercent, RESET_TIME_OUT_COMMAND_SEND_AGAIN_MILLISECOND);

                        if (Project.Memory.Update.Value == UpdateType.All)
                        {
                            if (Project.Memory.Update.Source.Value == SourceType.UpdatebleResources)
                            {
                                // A full updatable-resources update is placed at the address the
                                // device reports. Other full updates use the address from the
                                // image header, with 512-byte erase blocks.
                                if (!UpdatebleResourcesAction(memoryRange, connectionElement, receiveBuffer, action, UARTCommand.GenerateEmbeddedFlashModeCommand,
                                    Project.Memory.Program, Project.Memory.Text, memoryBinData, sections[0], Project.Engineering, ref messageFlag))
                                    return;
                            }
                            else
                            {
                                if (!AllAction(memoryRange, connectionElement, receiveBuffer, action, UARTCommand.GenerateEmbeddedFlashModeCommand,
                                    Project.Memory.Program, Project.Memory.Text, memoryBinData, sections[0], IC_SECTOR_SIZE, Project.Engineering, ref messageFlag))
                                    return;
                            }
                        }
                        else
                        {
                            if (!IcCustomAction(memoryRange, connectionElement, receiveBuffer, action, UARTCommand.GenerateEmbeddedFlashModeCommand,
                                Project.Memory.Program, Project.Memory.Text, memoryBinData, sections, Project.Engineering, ref messageFlag))
                                return;
                        }
                    }
                }
                catch (TimeoutException)
                {
                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.ReceiveDataOutOfTimeControl), ref messageFlag);
                    if (connectionElement != null)
                        connectionElement.Close(COMMAND_TIME_OUT_MILLISECOND);
                    return;
                }
                catch (ArgumentOutOfRangeException argumentOutOfRangeException)
                {
                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error,
                        argumentOutOfRangeException.ParamName == "baudRate" ? ErrorCode.DontSupportBaudRateError : ErrorCode.WritePortError,
                        baudRate), ref messageFlag
                        );
                    return;
                }
                catch
                {
                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.WritePortError), ref messageFlag);
                    return;
                }
                finally
                {
                    // Sends the reset command while the link is still open. The start time is
                    // back-dated, so the first send is immediate and later sends follow every 100
                    // ms, three in total. A write timeout forces the count to the limit, so the
                    // loop exits on the next pass. The loop checks the clock without sleeping
                    // between sends.
                    if (connectionElement?.IsOpen == true)
                    {
                        var command = UARTCommand.GenerateBaseCommand("NYISPRS");
                        var time = DateTime.Now.AddSeconds(RESET_TIME_OUT_COMMAND_TIME_OUT_INITIALIZATION_SECOND);
                        var count = 0;
                        while (true)
                        {
                            if ((DateTime.Now - time).TotalMilliseconds > RESET_TIME_OUT_COMMAND_SEND_AGAIN_MILLISECOND)
                            {
                                if (count >= RESET_TIME_OUT_COUNT)
                                    break;
                                try
                                {
                                    connectionElement.Write(command.ToArray(), 0, command.Count);
                                }
                                catch (TimeoutException) { count = RESET_TIME_OUT_COUNT; }
                                catch { }
                                time = DateTime.Now;
                                count++;
                            }
                        }
                        connectionElement.Close(COMMAND_TIME_OUT_MILLISECOND);
                    }

                    // Posts the final outcome on the UI side. Cancellation wins over everything
                    // else; otherwise DownloadCompleted is added only if no error set the message
                    // flag.
                    action(() =>
                    {
                        if (Connection.CancellationTokenSource?.Token.IsCancellationRequested == true)
                            Project.Messages.Add(new MessageInformation(MessageSeverity.Error, ErrorCode.OperatorCancel));
                        else if (!messageFlag)
                            Project.Messages.Add(new MessageInformation(MessageSeverity.Information, ErrorCode.DownloadCompleted));
                        Connection.CancellationTokenSource = null;
                        updateUiAction();
                    });
                    // Sets total progress to the full value of 100 after every run, including
                    // failed and cancelled ones.
                    Project.TotalProgress.ProgressChange(RESET_TIME_OUT_COMMAND_SEND_AGAIN_MILLISECOND);
                }
            }
        }
        /// <summary>
        /// Handles a whole-block update. It switches the device to the given mode, asks for its
        /// body size, and then either sends the block to the address in Item3 or erases from Item3
        /// to the end of the body. It returns false after any failure, and the failing step has
        /// already shown its message.
        /// </summary>
        private bool AllAction(IProgressHandler handler, IConnectionElement connectionElement, List<byte> receiveBuffer, Action<System.Action> action, Func<byte[]> generateChangeModeCommand,
            OptionBase<bool> option, String bodyName, byte[] data, Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>> information, int blockSize, bool engineering, ref bool messageFlag)
        {
            action(() => { Project.Messages.Add(new MessageInformation(MessageSeverity.Information, option.Value ? ErrorCode.DownloadPackage : ErrorCode.ErasePackage, bodyName)); });
            byte[] command = generateChangeModeCommand();
            var result = ChangeMode(action, connectionElement, receiveBuffer, command, bodyName, engineering, ref messageFlag);
            if (!result)
                return result;
            var bodyResult = ReadBodySize(action, connectionElement, receiveBuffer, bodyName, engineering, ref messageFlag);
            if (!bodyResult.Item1)
            {
                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error,
                    option.Value ? ErrorCode.LackOfUpdateDataForDownloadMode : ErrorCode.LackOfUpdateDataForErasureMode,
                    bodyName), ref messageFlag);
                return false;
            }
            if (option.Value)
            {
                // The block's end address is Item3 plus Item2. For the embedded-flash sector size,
                // 8 bytes beyond the body size are allowed. For example, Item3 = 0 and Item2 =
                // 1032 with a body of 1024 gives 1032 - 8 = 1024, which passes.
                long range = (long)information.Item3 + information.Item2;
                if (range - (blockSize == IC_SECTOR_SIZE ? 8 : 0) > bodyResult.Item2)
                {
                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.OperatingRangeGreatertThanMaximum, bodyName), ref messageFlag);
                    return false;
                }
                using (var stream = new BinaryReader(new MemoryStream(data)))
                {
                    stream.BaseStream.Position = information.Item1;
                    // Reads the block from the image at offset Item1. The same Item3 is passed as
                    // both the source and the target start address.
                    var buffer = stream.ReadBytes((int)information.Item2);
                    return UpdateData(action, connectionElement, receiveBuffer, buffer, information.Item3, information.Item3,
                        handler, option, bodyName, engineering, ref messageFlag);
                }
            }
            else
                return EraseData(action, connectionElement, receiveBuffer, information.Item3,
                    bodyResult.Item2 - information.Item3, blockSize, handler, bodyName, engineering, ref messageFlag);
        }
        /// <summary>
        /// Handles a full updatable-resources update. After the mode switch it asks the device
        /// where the updatable-resources area starts. That address must be non-zero and a multiple
        /// of 512; for example, 0x8200 = 65 * 512 passes. The block is then sent to that address,
        /// or the area from there to the body end is erased.
        /// </summary>
        private bool UpdatebleResourcesAction(IProgressHandler handler, IConnectionElement connectionElement, List<byte> receiveBuffer, Action<System.Action> action, Func<byte[]> generateChangeModeCommand,
            OptionBase<bool> option, String bodyName, byte[] data, Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>> information, bool engineering, ref bool messageFlag)
        {
            action(() =>
            {
                Project.Messages.Add(new MessageInformation(MessageSeverity.Information, option.Value ? ErrorCode.DownloadPackage : ErrorCode.ErasePackage, bodyName));
            });
            byte[] command = generateChangeModeCommand.Invoke();
            var result = ChangeMode(action, connectionElement, receiveBuffer, command, bodyName, engineering, ref messageFlag);
            if (!result)
                return result;
            var source = ReadUpdateableResourcesAddress(action, connectionElement, receiveBuffer, bodyName, engineering, ref messageFlag);
            if (!source.Item1 || source.Item2 % IC_SECTOR_SIZE != 0)
            {
                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.UpdatebleResourcesBinIncompleteError), ref messageFlag);
                return false;
            }
            var bodyResult = ReadBodySize(action, connectionElement, receiveBuffer, bodyName, engineering, ref messageFlag);
            if (!bodyResult.Item1)
            {
                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error,
                    option.Value ? ErrorCode.LackOfUpdateDataForDownloadMode : ErrorCode.LackOfUpdateDataForErasureMode,
                    bodyName), ref messageFlag);
                return false;
            }
            // The block, less 8 bytes, must fit between the reported start address and the body
            // size.
            if (source.Item2 + information.Item2 - 8 > bodyResult.Item2)
            {
                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.UpdatebleResourcesOperatingRangeGreatertThanMaximum), ref messageFlag);
                return false;
            }
            if (option.Value)
            {
                using (var stream = new BinaryReader(new MemoryStream(data)))
                {
                    stream.BaseStream.Position = information.Item1;
                    var buffer = stream.ReadBytes((int)information.Item2);
                    // Item3 is still passed as the source address, but the target is the address
                    // the device reported, not the one in the image.
                    return UpdateData(action, connectionElement, receiveBuffer, buffer, information.Item3, source.Item2, handler,
                        option, bodyName, engineering, ref messageFlag);
                }
            }
            else
                return EraseData(action, connectionElement, receiveBuffer, source.Item2, bodyResult.Item2 - source.Item2, IC_SECTOR_SIZE, handler, bodyName, engineering, ref messageFlag);
        }
        /// <summary>
        /// Handles per-section updates on embedded flash. It reads the device's own section table
        /// from the start of the updatable-resources area. It then matches each requested entry to
        /// the device section with the same type byte and index, and sends or erases that section.
        /// Errors in single entries are reported and skipped. The method returns true once the loop
        /// ends.
        /// </summary>
        private bool IcCustomAction(RangeProgressHandler handler, IConnectionElement connectionElement, List<byte> receiveBuffer, Action<System.Action> action, Func<byte[]> generateChangeModeCommand,
            RuleOption<bool> option, String bodyName, byte[] data, List<Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>> informations, bool engineering, ref bool messageFlag)
        {
            byte[] command = generateChangeModeCommand.Invoke();
            var modeResult = ChangeMode(action, connectionElement, receiveBuffer, command, bodyName, engineering, ref messageFlag);
            if (!modeResult)
                return modeResult;
            var source = ReadUpdateableResourcesAddress(action, connectionElement, receiveBuffer, bodyName, engineering, ref messageFlag);
            if (!source.Item1 || source.Item2 % IC_SECTOR_SIZE != 0)
            {
                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.SectionNotFounderror, bodyName), ref messageFlag);
                return false;
            }
            var bodyResult = ReadBodySize(action, connectionElement, receiveBuffer, bodyName, engineering, ref messageFlag);
            if (!bodyResult.Item1)
            {
                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, option.Value ? ErrorCode.LackOfUpdateDataForDownloadMode : ErrorCode.LackOfUpdateDataForErasureMode, bodyName), ref messageFlag);
                return false;
            }
            var buffer = new List<byte>();
            // Reads the first 512 bytes of the area. The buffer is still empty, so the address is
            // exactly the area start.
            var result = ReadData(action, connectionElement, receiveBuffer, (uint)(source.Item2 + buffer.Count), IC_SECTOR_SIZE, bodyName, engineering, ref messageFlag);
            if (!result.Item1)
            {
                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.SectionNotFounderror, bodyName), ref messageFlag);
                return false;
            }
            buffer.AddRange(result.Item2);
            // Bytes 4 to 7 give the offset of the section count within the area. If that 2-byte
            // count lies past what was read, more is fetched. For example, an offset of 600 needs
            // 602 bytes, so 90 more are read from start + 512.
            uint start = BitConverter.ToUInt32(buffer.ToArray(), 4);
            uint range = start + 2;
            if (range > buffer.Count)
            {
                result = ReadData(action, connectionElement, receiveBuffer, (uint)(source.Item2 + buffer.Count), (int)(range - buffer.Count), bodyName, engineering, ref messageFlag);
                if (!result.Item1)
                {
                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.SectionNotFounderror, bodyName), ref messageFlag);
                    return false;
                }
                buffer.AddRange(result.Item2);
            }
            // The table holds the count, then 5 bytes per entry (a type byte and a 32-bit offset),
            // then 4 more bytes. For example, a count of 3 needs start + 2 + 15 + 4 bytes in the
            // buffer.
            var userDefinedDataCount = BitConverter.ToUInt16(buffer.ToArray(), (int)start);
            range = start + 2 + (uint)userDefinedDataCount * 5 + 4;
            if (range > buffer.Count)
            {
                result = ReadData(action, connectionElement, receiveBuffer, (uint)(source.Item2 + buffer.Count), (int)(range - buffer.Count), bodyName, engineering, ref messageFlag);
                if (!result.Item1)
                {
                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.SectionNotFounderror, bodyName), ref messageFlag);
                    return false;
                }
                buffer.AddRange(result.Item2);
            }

            // Section offsets are relative to the area start. Sizes run up to the next entry, and
            // the last section runs up to the body size. Alignment is checked against 512-byte
            // sectors.
            var analyzeData = AnalyzeSections(buffer.ToArray(), userDefinedDataCount, start + 2, source.Item2, IC_SECTOR_SIZE, bodyResult.Item2);
            // In download mode each entry gets a share of this handler's range in proportion to
            // its length. For example, lengths of 3000 and 1000 give 0 to 75 and 75 to 100. In
            // erase mode each entry takes a wrapper handler from a provider sized by the entry
            // count.
            long finecloudSum = informations.Sum(information => (long)information.Item2);
            uint old = 0;
            var external = new MultiTaskProgressProvider(informations.Count, handler);
            foreach (var information in informations)
            {
                IProgressHandler updateProgress = null;
                if (option.Value)
                {
                    updateProgress = new RangeProgressHandler(handler, Convert.ToInt32(Math.Floor(old * 100d / finecloudSum)),
                        Convert.ToInt32(Math.Floor((old + information.Item2) * 100d / finecloudSum)));
                    old += information.Item2;
                }
                else
                    updateProgress = external.CreateWrapperHandlerForTask();
                // The flag is set before each entry. A per-entry completion notice is added below
                // only if the flag has become false by then.
                messageFlag = true;
                action(() =>
                {
                    Project.Messages.Add(new MessageInformation(MessageSeverity.Information,
                        option.Value ? ErrorCode.DownloadSectionPackage : ErrorCode.EraseSectionPackage, bodyName, information.Item4.Item2, information.Item4.Item3));
                });
                // The device must have more sections of this type than the requested index. For
                // example, two Voice sections allow indexes 0 and 1.
                if (!analyzeData.Item2.ContainsKey(information.Item4.Item1) || analyzeData.Item2[information.Item4.Item1] <= information.Item4.Item3)
                {
                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.RangeOversteppingSectionCountError, bodyName, information.Item4.Item2, information.Item4.Item3), ref messageFlag);
                    continue;
                }
                var j = 0;
                Tuple<byte, uint, uint, bool> finalSection = null;
                // Takes the index-th device section of the requested type, counting in table
                // order.
                foreach (var section in analyzeData.Item1.Where(section => section.Item1 == information.Item4.Item1))
                {
                    if (j == information.Item4.Item3)
                    {
                        finalSection = section;
                        break;
                    }
                    j++;
                }
                if (finalSection == null)
                {
                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.RangeOversteppingSectionCountError, bodyName, information.Item4.Item2, information.Item4.Item3), ref messageFlag);
                    continue;
                }
                // When downloading, the entry length less 8, rounded up to whole 512-byte sectors,
                // must fit in the device section. For example, a length of 1008 gives 1000, which
                // rounds up to 1024, so a 1024-byte section passes. When erasing, the section size
                // must be a whole number of sectors.
                uint bodyFinecloudSum = information.Item2 - 8;
                if ((option.Value && finalSection.Item3 < bodyFinecloudSum + (bodyFinecloudSum % IC_SECTOR_SIZE == 0 ? 0 : IC_SECTOR_SIZE - bodyFinecloudSum % IC_SECTOR_SIZE))
                    || (!option.Value && finalSection.Item3 % IC_SECTOR_SIZE != 0))
                {
                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.OperatingRangeGreatertThanTotalSectorCount,
                        bodyName, information.Item4.Item2, information.Item4.Item3), ref messageFlag);
                    continue;
                }
                // Item4 comes from MatchSize, so a section whose start address is not
                // sector-aligned is refused.
                if (!finalSection.Item4)
                {
                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error,
                        ErrorCode.ThenumberOfSectionsExceedsTheDefaultvalueInTheRuleControlOptionError, bodyName, information.Item4.Item2, information.Item4.Item3), ref messageFlag);
                    continue;
                }
                if (option.Value)
                {
                    using (var stream = new BinaryReader(new MemoryStream(data)))
                    {
                        stream.BaseStream.Position = information.Item1;
                        var dataBuffer = stream.ReadBytes((int)information.Item2);
                        // The loop moves to the next entry whatever UpdateData returns. A failure
                        // shows only through the messages it reports.
                        UpdateData(action, connectionElement, receiveBuffer, dataBuffer, information.Item3, finalSection.Item2, updateProgress, option, bodyName, engineering, ref messageFlag);
                    }
                }
                else
                    EraseData(action, connectionElement, receiveBuffer, finalSection.Item2, finalSection.Item3, IC_SECTOR_SIZE, updateProgress, bodyName, engineering, ref messageFlag);
                if (!messageFlag)
                {
                    action(() =>
                    {
                        Project.Messages.Add(new MessageInformation(MessageSeverity.Information, ErrorCode.DownloadCompleted));
                    });
                }
            }
            // The flag is cleared before returning true, so entries skipped with an error do not
            // suppress the final completion message in Run.
            messageFlag = false;
            return true;
        }

        /// <summary>
        /// Handles a full XIP update on SPI flash. It reads the device's first sector from address
        /// 0 and checks a fixed 32-bit marker at offset 996. It takes the area start from offset
        /// 1012 and the area end from offset 1020. To download, it patches the header and writes
        /// header plus data from address 0. To erase, it clears the header fields, writes the
        /// sector back and erases the rest of the area.
        /// </summary>
        private bool XIPAction(IProgressHandler handler, IConnectionElement connectionElement, List<byte> receiveBuffer, Action<System.Action> action, Func<byte[]> generateChangeModeCommand,
            OptionBase<bool> option, String bodyName, byte[] data, Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>> information, uint spiFlashXipFeature, uint spiFlashXipProgramChecksum, bool engineering, ref bool messageFlag)
        {
            action(() =>
            {
                Project.Messages.Add(new MessageInformation(MessageSeverity.Information, option.Value ? ErrorCode.DownloadPackage : ErrorCode.ErasePackage, "XIP"));
            });
            byte[] command = generateChangeModeCommand.Invoke();
            var result = ChangeMode(action, connectionElement, receiveBuffer, command, bodyName, engineering, ref messageFlag);
            if (!result)
                return result;

            var buffer = new List<byte>();
            // Downloading only needs the first 1024 bytes as a header. Erasing reads a full
            // 4096-byte sector, because the whole sector is written back.
            var source = ReadData(action, connectionElement, receiveBuffer, (uint)buffer.Count, option.Value ? 1024 : 4096, bodyName, engineering, ref messageFlag);
            if (!source.Item1 || BitConverter.ToUInt32(source.Item2, 996) != 1230217836)
            {
                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.XIPUpdatableResourceIsIncompleteError), ref messageFlag);
                return false;
            }

            uint start = BitConverter.ToUInt32(source.Item2, 1012);
            uint range = BitConverter.ToUInt32(source.Item2, 1020);

            // The area start must be non-zero and the area end a multiple of 0x1000. An end of 0
            // passes this check and skips the size check below.
            if (start == 0 || range % 0x1000 != 0)
            {
                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.XIPUpdatableResourceIsIncompleteError), ref messageFlag);
                return false;
            }
            // The data must fit between the area start and its end. For example, start 0x400 and
            // end 0x10000 leave 0xFC00 bytes.
            if (range != 0 && range - start < information.Item2)
            {
                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.XIPDataIsExceededTheCalibrationResourceRangeError), ref messageFlag);
                return false;
            }
            if (option.Value)
            {
                // Writes the low 3 bytes of the feature value at 988 and of the checksum at 973,
                // and the 4-byte data length at 1008. The patched header is then placed in front
                // of the data.
                Buffer.BlockCopy(BitConverter.GetBytes(spiFlashXipFeature), 0, source.Item2, 988, 3);
                Buffer.BlockCopy(BitConverter.GetBytes(spiFlashXipProgramChecksum), 0, source.Item2, 973, 3);
                Buffer.BlockCopy(BitConverter.GetBytes(information.Item2), 0, source.Item2, 1008, 4);
                buffer.AddRange(source.Item2);
                using (var stream = new BinaryReader(new MemoryStream(data)))
                {
                    stream.BaseStream.Position = information.Item1;
                    buffer.AddRange(stream.ReadBytes((int)information.Item2));
                    // The header and the data go out as one buffer starting at device address 0,
                    // with the source address also 0.
                    return UpdateData(action, connectionElement, receiveBuffer, buffer.ToArray(), 0, 0, handler,
                        option, bodyName, engineering, ref messageFlag);
                }
            }
            else
            {
                // Clears the same header fields, then fills everything from the area start to the
                // end of the read sector with 0xff before the sector is written back.
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0, source.Item2, 988, 3);
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0, source.Item2, 973, 3);
                Buffer.BlockCopy(BitConverter.GetBytes(0), 0, source.Item2, 1008, 4);
                for (uint i = start; i < source.Item2.Length; i++)
                    source.Item2[i] = 0xff;
                buffer.AddRange(source.Item2);
                // 0x64000 is 100 * 0x1000, so this is the first sector's share of the area in
                // percent. For example, an area end of 0x10000 gives 6. The value is kept between
                // 1 and 99 so that both sub-ranges are non-empty. An area end of 0 gives 99.
                var percent = range == 0 ? 99 : (int)(0x64000 / range);
                // A zero result, from an area end above 0x64000, is raised to 1. A result equal to
                // the constant's value, 100, is lowered to 99.
                if (percent == 0)
                    percent = 1;
                if (percent == RESET_TIME_OUT_COMMAND_SEND_AGAIN_MILLISECOND)
                    percent = 99;
                if (!UpdateData(action, connectionElement, receiveBuffer, buffer.ToArray(), 0, 0, new RangeProgressHandler(handler,
                    0, percent), option, bodyName, engineering, ref messageFlag))
                    return false;
                // When the area is exactly one sector, or its end is 0, there is nothing left to
                // erase after the rewritten header.
                return range <= 0x1000 ? true : EraseData(action, connectionElement, receiveBuffer, 0x1000, range - 0x1000, SPI_FLASH_SECTOR_SIZE,
                    new RangeProgressHandler(handler, percent, RESET_TIME_OUT_COMMAND_SEND_AGAIN_MILLISECOND), bodyName, engineering, ref messageFlag);
            }
        }
        private bool SpiFlashCustomAction(RangeProgressHandler handler, IConnectionElement connectionElement, List<byte> receiveBuffer, Action<System.Action> action, Func<byte[]> generateChangeModeCommand,
            RuleOption<bool> option, String bodyName, byte[] data, List<Tuple<uint, uint, uint, Tuple<byte, OptionBase<SectionType>, int>>> informations, bool engineering, ref bool messageFlag)
        {
            byte[] command = generateChangeModeCommand.Invoke();
            var modeResult = ChangeMode(action, connectionElement, receiveBuffer, command, bodyName, engineering, ref messageFlag);
            if (!modeResult)
                return modeResult;

            var bodyResult = ReadBodySize(action, connectionElement, receiveBuffer, bodyName, engineering, ref messageFlag);
            if (!bodyResult.Item1)
            {
                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, option.Value ? ErrorCode.LackOfUpdateDataForDownloadMode : ErrorCode.LackOfUpdateDataForErasureMode, bodyName), ref messageFlag);
                return false;
            }
            var source = ReadData(action, connectionElement, receiveBuffer, 0, 1024, bodyName, engineering, ref messageFlag);
            if (!source.Item1 || BitConverter.ToUInt32(source.Item2, 996) != 1230217836)
            {
                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.SectionNotFounderror, bodyName), ref messageFlag);
                return false;
            }

            uint start = BitConverter.ToUInt32(source.Item2, 1020);
            uint range = BitConverter.ToUInt32(source.Item2, 1016);
            if (start == 0 || range == 0)
            {
                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.SectionNotFounderror, bodyName), ref messageFlag);
                return false;
            }
            source = ReadData(action, connectionElement, receiveBuffer, start + 10, 4, bodyName, engineering, ref messageFlag);
            if (!source.Item1)
            {
                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.SectionNotFounderror, bodyName), ref messageFlag);
                return false;
            }

            uint length = BitConverter.ToUInt32(source.Item2, 0);

            if (length == 0)
            {
                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.SectionNotFounderror, bodyName), ref messageFlag);
                return false;
            }
            var buffer = new List<byte>();
            source = ReadData(action, connectionElement, receiveBuffer, start + length, 2, bodyName, engineering, ref messageFlag);
            if (!source.Item1)
            {
                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.SectionNotFounderror, bodyName), ref messageFlag);
                return false;
            }
            var userDefinedDataCount = BitConverter.ToUInt16(source.Item2, 0);
            buffer.AddRange(source.Item2);

            range = 2 + (uint)userDefinedDataCount * 5 + 4;
            if (range > buffer.Count)
            {
                source = ReadData(action, connectionElement, receiveBuffer, (uint)(start + length + buffer.Count), (int)(range - buffer.Count), bodyName, engineering, ref messageFlag);
                if (!source.Item1)
                {
                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.SectionNotFounderror, bodyName), ref messageFlag);
                    return false;
                }
                buffer.AddRange(source.Item2);
            }

            var analyzeData = AnalyzeSections(buffer.ToArray(), userDefinedDataCount, 0x2, start, SPI_FLASH_SECTOR_SIZE, bodyResult.Item2);

            long finecloudSum = informations.Sum(information => (long)information.Item2);
            uint old = 0;
            var external = new MultiTaskProgressProvider(informations.Count, handler);
            foreach (var information in informations)
            {
                IProgressHandler updateProgress = null;
                if (option.Value)
                {
                    updateProgress = new RangeProgressHandler(handler, Convert.ToInt32(Math.Floor(old * 100d / finecloudSum)),
                        Convert.ToInt32(Math.Floor((old + information.Item2) * 100d / finecloudSum)));
                    old += information.Item2;
                }
                else
                    updateProgress = external.CreateWrapperHandlerForTask();
                messageFlag = true;
                action(() =>
                {
                    Project.Messages.Add(new MessageInformation(MessageSeverity.Information,
                        option.Value ? ErrorCode.DownloadSectionPackage : ErrorCode.EraseSectionPackage, bodyName, information.Item4.Item2, information.Item4.Item3));
                });
                if (!analyzeData.Item2.ContainsKey(information.Item4.Item1) || analyzeData.Item2[information.Item4.Item1] <= information.Item4.Item3)
                {
                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.RangeOversteppingSectionCountError,
                        bodyName, information.Item4.Item2, information.Item4.Item3), ref messageFlag);
                    continue;
                }
                var j = 0;
                Tuple<byte, uint, uint, bool> finalSection = null;
                foreach (var section in analyzeData.Item1.Where(section => section.Item1 == information.Item4.Item1))
                {
                    if (j == information.Item4.Item3)
                    {
                        finalSection = section;
                        break;
                    }
                    j++;
                }
                if (finalSection == null)
                {
                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.RangeOversteppingSectionCountError,
                        bodyName, information.Item4.Item2, information.Item4.Item3), ref messageFlag);
                    continue;
                }
                if ((option.Value && finalSection.Item3 < information.Item2 + (information.Item2 % 4096 == 0 ? 0 : 4096 - information.Item2 % 4096))
                    || (!option.Value && finalSection.Item3 % 4096 != 0))
                {
                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.OperatingRangeGreatertThanTotalSectorCount,
                        bodyName, information.Item4.Item2, information.Item4.Item3), ref messageFlag);
                    continue;
                }
                if (!finalSection.Item4)
                {
                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error,
                        ErrorCode.ThenumberOfSectionsExceedsTheDefaultvalueInTheRuleControlOptionError, bodyName, information.Item4.Item2, information.Item4.Item3), ref messageFlag);
                    continue;
                }
                if (option.Value)
                {
                    using (var stream = new BinaryReader(new MemoryStream(data)))
                    {
                        stream.BaseStream.Position = information.Item1;
                        var dataBuffer = stream.ReadBytes((int)information.Item2);
                        UpdateData(action, connectionElement, receiveBuffer, dataBuffer, information.Item3, finalSection.Item2, updateProgress, option, bodyName, engineering, ref messageFlag);
                    }
                }
                else
                    EraseData(action, connectionElement, receiveBuffer, finalSection.Item2, finalSection.Item3, SPI_FLASH_SECTOR_SIZE, updateProgress, bodyName, engineering, ref messageFlag);
                if (!messageFlag)
                {
                    action(() =>
                    {
                        Project.Messages.Add(new MessageInformation(MessageSeverity.Information, ErrorCode.DownloadCompleted));
                    });
                }
            }
            messageFlag = false;
            return true;
        }
        /// <summary>
        /// True when the address is a whole multiple of the block size. For example, 0x3000 passes
        /// with 4096 and 0x3100 does not.
        /// </summary>
        private static bool MatchSize(uint address, int blockSize)
            => address % blockSize == 0;
        /// <summary>
        /// Parses a device section table of userDefinedDataCount entries starting at
        /// dataStartAddress. Each entry is a type byte and a 32-bit offset. Each section starts at
        /// its offset plus contentAddress and runs to the next entry's offset. The last section
        /// runs to bodySize. For example, offsets 0x0 and 0x400 with content 0x8000 and body
        /// 0x10000 give sections 0x8000/0x400 and 0x8400/0x7C00. Each section carries an alignment
        /// flag, and a second result counts the entries per type byte.
        /// </summary>
        private static Tuple<List<Tuple<byte, uint, uint, bool>>, Dictionary<byte, int>> AnalyzeSections(byte[] data,
            ushort userDefinedDataCount, long dataStartAddress, uint contentAddress, int blockSize, uint bodySize)
        {
            var sections = new List<Tuple<byte, uint, uint, bool>>();
            var dic = new Dictionary<byte, int>();
            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                reader.BaseStream.Position = dataStartAddress;
                var buffers = new List<Tuple<byte, uint>>();
                for (int i = 0; i < userDefinedDataCount; i++)
                    buffers.Add(Tuple.Create<byte, uint>(reader.ReadByte(), reader.ReadUInt32()));

                // Sizes are differences between neighbouring offsets, so they assume the offsets
                // rise in table order.
                for (int i = 0; i < buffers.Count - 1; i++)
                {
                    var startAddress = buffers[i].Item2 + contentAddress;
                    sections.Add(Tuple.Create<byte, uint, uint, bool>(buffers[i].Item1,
                        startAddress, buffers[i + 1].Item2 - buffers[i].Item2, MatchSize(startAddress, blockSize)));
                }
                // With no entries, both the list and the counts stay empty.
                if (buffers.Count != 0)
                {
                    var startAddress = buffers[buffers.Count - 1].Item2 + contentAddress;
                    sections.Add(Tuple.Create<byte, uint, uint, bool>(buffers[buffers.Count - 1].Item1,
                        startAddress, bodySize - startAddress, MatchSize(startAddress, blockSize)));
                }
                // Removing and re-adding the key stores the incremented count for that type.
                foreach (var buffer in buffers)
                {
                    if (!dic.ContainsKey(buffer.Item1))
                        dic.Add(buffer.Item1, 1);
                    else
                    {
                        var value = dic[buffer.Item1] + 1;
                        dic.Remove(buffer.Item1);
                        dic.Add(buffer.Item1, value);
                    }
                }


            }
            return Tuple.Create<List<Tuple<byte, uint, uint, bool>>, Dictionary<byte, int>>(sections, dic);
        }

        /// <summary>
        /// Reads the whole-block description from an image header. From offset 12 it skips two
        /// length-prefixed fields, then 9 more bytes, and reads three 32-bit values: the block
        /// offset, its length and a third value. For field lengths L1 and L2 the reads start at 12
        /// + 4 + L1 + 4 + L2 + 9.
        /// </summary>
        private Tuple<uint, uint, uint> GetAllBlockInformation(byte[] data)
        {
            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                reader.BaseStream.Position = 12;
                for (int i = 0; i < 2; i++)
                {
                    uint length = reader.ReadUInt32();
                    reader.BaseStream.Position += length;
                }
                reader.BaseStream.Position += 9;
                uint address = reader.ReadUInt32();
                uint length2 = reader.ReadUInt32();
                uint length3 = reader.ReadUInt32();
                return Tuple.Create<uint, uint, uint>(address, length2, length3);
            }
        }
        /// <summary>
        /// Reads the updatable-resources block description. After the two leading fields it skips 4
        /// bytes and one more length-prefixed field, then 5 bytes, and reads the offset, length and
        /// third value. A length of 0 tells Run the block is absent.
        /// </summary>
        private Tuple<uint, uint, uint> GetUpdatebleResourcesBlockInformation(byte[] data)
        {
            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                reader.BaseStream.Position = 12;
                for (int i = 0; i < 2; i++)
                {
                    uint length = reader.ReadUInt32();
                    reader.BaseStream.Position += length;
                }
                reader.BaseStream.Position += 4;
                uint length4 = reader.ReadUInt32();
                reader.BaseStream.Position += length4;

                reader.BaseStream.Position += 5;
                uint address = reader.ReadUInt32();
                uint length2 = reader.ReadUInt32();
                uint length3 = reader.ReadUInt32();
                return Tuple.Create<uint, uint, uint>(address, length2, length3);
            }
        }
        /// <summary>
        /// Parses the image's own section table. It skips two length-prefixed fields, 4 bytes, two
        /// more length-prefixed fields and 4 more bytes. It then reads a 16-bit entry count and a
        /// 32-bit entry stride. Each entry holds a type byte, an address, a length and a checksum,
        /// and the list keeps them in table order. A second result counts the entries per type
        /// byte.
        /// </summary>
        private Tuple<List<Tuple<byte, uint, uint, uint>>, Dictionary<byte, ushort>> AnalyzeSections(byte[] data)
        {
            var sections = new List<Tuple<byte, uint, uint, uint>>();
            var dic = new Dictionary<byte, ushort>();
            using (var reader = new BinaryReader(new MemoryStream(data)))

            {
                reader.BaseStream.Position = 0;
                reader.BaseStream.Position = 12;
                for (int i = 0; i < 2; i++)
                {
                    uint length = reader.ReadUInt32();
                    reader.BaseStream.Position += length;
                }
                reader.BaseStream.Position += 4;
                for (int i = 0; i < 2; i++)
                {
                    uint length = reader.ReadUInt32();
                    reader.BaseStream.Position += length;
                }
                reader.BaseStream.Position += 4;

                var planNumber = reader.ReadUInt16();
                var commandlength = reader.ReadUInt32();
                for (int i = 0; i < planNumber; i++)
                {
                    var current = reader.BaseStream.Position;
                    var type = reader.ReadByte();
                    var address = reader.ReadUInt32();
                    var length = reader.ReadUInt32();
                    var checkSum = reader.ReadUInt32();
                    sections.Add(Tuple.Create<byte, uint, uint, uint>(type, address, length, checkSum));
                    // Each entry reads 13 bytes. A larger stride skips the remainder, so a stride
                    // of 16 skips 3 bytes. A smaller stride skips nothing and the next entry
                    // starts right after.
                    var result = reader.BaseStream.Position - current;
                    if (commandlength > result)
                        reader.BaseStream.Position += commandlength - result;
                    if (!dic.ContainsKey(type))
                        dic.Add(type, 1);
                    else
                    {
                        var value = dic[type] + 1;
                        dic.Remove(type);
                        dic.Add(type, (ushort)value);
                    }
                }
            }
            return Tuple.Create<List<Tuple<byte, uint, uint, uint>>, Dictionary<byte, ushort>>(sections, dic);
        }
        /// <summary>
        /// Finds the XIP data inside the whole block. The block is copied out, and the offsets read
        /// from it are the device header positions minus 24. The marker at 996 and the feature and
        /// checksum positions at 988 and 973 match the ones XIPAction checks and patches on the
        /// device. The value at 1008 becomes the byte count, and the value at 1012 the offset of
        /// the data inside the block. For example, a block at 0x2000 with 0x400 at 1012 and 0x8000
        /// at 1008 yields data at 0x2400 with 0x8000 bytes.
        /// </summary>
        private Tuple<uint, uint, uint, uint, uint> GetXIPBlockInformation(byte[] data)
        {
            var allBlockResult = GetAllBlockInformation(data);
            var newData = new byte[allBlockResult.Item2];
            Buffer.BlockCopy(data, (int)allBlockResult.Item1, newData, 0, newData.Length);
            using (var reader = new BinaryReader(new MemoryStream(newData)))
            {
                reader.BaseStream.Position = 1020 - 24;
                if (reader.ReadUInt32() != 1230217836)
                    return Tuple.Create<uint, uint, uint, uint, uint>(0, 0, 0, 0, 0);
                reader.BaseStream.Position = 1032 - 24;
                uint tempAddress = reader.ReadUInt32();
                uint length = reader.ReadUInt32();
                reader.BaseStream.Position = 1012 - 24;
                // The feature and checksum are masked to 24 bits, because XIPAction copies only 3
                // bytes of each into the header.
                uint spiFlashXipFeature = reader.ReadUInt32() & 0xffffff;
                reader.BaseStream.Position = 997 - 24;
                uint spiFlashXipProgramChecksum = reader.ReadUInt32() & 0xffffff;
                // A zero in either field yields all zeros, which Run treats as no XIP data.
                if (tempAddress == 0 || length == 0)
                    return Tuple.Create<uint, uint, uint, uint, uint>(0, 0, 0, 0, 0);
                return Tuple.Create<uint, uint, uint, uint, uint>(allBlockResult.Item1 + length, tempAddress,
                    allBlockResult.Item3 + length, spiFlashXipFeature, spiFlashXipProgramChecksum);
            }
        }
        /// <summary>
        /// Reconnects, then sends the mode command until the device answers status 0 to response
        /// code 0x02. Status 9 means the device does not know the command, and any other valid
        /// non-zero status is an unknown error. If no valid reply arrives, the command is resent
        /// every 500 ms. The method gives up with a timeout after five sends.
        /// </summary>
        private bool ChangeMode(Action<System.Action> action, IConnectionElement connectionElement, List<byte> receiveBuffer, byte[] command, String bodyName, bool engineering, ref bool messageFlag)
        {
            connectionElement.Reconnect();
            var time = DateTime.Now.AddSeconds(COMMAND_TIME_OUT_INITIALIZATION_SECOND);
            var count = 0;
            while (true)
            {
                if (Connection.CancellationTokenSource?.Token.IsCancellationRequested == true) return false;
                var commandResult = Tuple.Create<bool, byte>(false, 0x0);
                // No reply is awaited before the first send, so the first pass only writes the
                // command.
                if (count != 0)
                    commandResult = UARTCommand.ReceiveStatusCommand(connectionElement, receiveBuffer, 0x02);
                if (count != 0 && commandResult.Item1 && commandResult.Item2 == 0)
                    break;
                var errorResult = Tuple.Create<bool, ErrorCode>(false, ErrorCode.UnknownError);
                if (commandResult.Item2 == 0x9)
                    errorResult = Tuple.Create<bool, ErrorCode>(true, ErrorCode.ThisCommandDoesNotExistError);
                if (!errorResult.Item1 && commandResult.Item1 && commandResult.Item2 != 0)
                    errorResult = Tuple.Create<bool, ErrorCode>(true, ErrorCode.UnknownError);
                if (errorResult.Item1)
                {
                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, errorResult.Item2), ref messageFlag);
                    return false;
                }
                if ((DateTime.Now - time).TotalMilliseconds > COMMAND_SEND_AGAIN_MILLISECOND)
                {
                    if (count > COMMAND_TIME_OUT_COUNT)
                    {
                        Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.ReceiveDataOutOfTimeControl), ref messageFlag);
                        return false;
                    }

                    connectionElement.Write(command, 0, command.Length);
                    // Resends after the first are reported as retransmission notices, shown
                    // according to the engineering flag.
                    if (count != 0)
                        Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Information, ErrorCode.RetransmissionMode, string.Format("{0}模式重送第{1:D2}次", bodyName, count)), engineering);
                    time = DateTime.Now;
                    count++;
                }
            }
            return true;
        }
        /// <summary>
        /// Asks the device for the start address of the updatable-resources area, expecting
        /// response code 0x04, with the same resend and timeout rules as ChangeMode. Item1 is true
        /// only when the status is 0 and the address is non-zero. A non-zero status shows an error
        /// and returns false.
        /// </summary>
        private Tuple<bool, uint> ReadUpdateableResourcesAddress(Action<System.Action> action, IConnectionElement connectionElement, List<byte> receiveBuffer, String bodyName, bool engineering, ref bool messageFlag)
        {
            var reqCommand = UARTCommand.GenerateReadUpdateableResourcesAddressCommand();
            var time = DateTime.Now.AddSeconds(-1);
            var count = 0;
            while (true)
            {
                if (Connection.CancellationTokenSource?.Token.IsCancellationRequested == true) return Tuple.Create<bool, uint>(false, 0);
                Tuple<bool, byte, uint> commandResult = null;
                if (count != 0)
                    commandResult = UARTCommand.ReceiveReadUpdateableResourcesAddressOrBodySizeCommand(connectionElement, receiveBuffer, 0x04);
                if (count != 0 && commandResult.Item1)
                {
                    if (commandResult.Item2 == 0)
                        return Tuple.Create(commandResult.Item3 != 0, commandResult.Item3);
                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.UpdatebleResourcesBinIncompleteError), ref messageFlag);
                    return Tuple.Create<bool, uint>(false, 0);
                }
                if ((DateTime.Now - time).TotalMilliseconds > COMMAND_SEND_AGAIN_MILLISECOND)
                {
                    if (count > COMMAND_TIME_OUT_COUNT)
                    {
                        Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.ReceiveDataOutOfTimeControl), ref messageFlag);
                        return Tuple.Create<bool, uint>(false, 0);
                    }
                    connectionElement.Write(reqCommand, 0, reqCommand.Length);
                    if (count != 0)
                        Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Information, ErrorCode.RetransmissionMode, string.Format("{0}模式重送第{1:D2}次", bodyName, count)), engineering);
                    time = DateTime.Now;
                    count++;
                }
            }
        }
        /// <summary>
        /// Asks the device for its body size, expecting response code 0x07, with the same resend
        /// and timeout rules as ChangeMode. Unlike the address query, a size of 0 is still returned
        /// as a success.
        /// </summary>
        private Tuple<bool, uint> ReadBodySize(Action<System.Action> action, IConnectionElement connectionElement, List<byte> receiveBuffer, String bodyName, bool engineering, ref bool messageFlag)
        {
            var reqCommand = UARTCommand.GenerateReadBodySizeCommand();
            var time = DateTime.Now.AddSeconds(COMMAND_TIME_OUT_INITIALIZATION_SECOND);
            var count = 0;
            while (true)
            {
                if (Connection.CancellationTokenSource?.Token.IsCancellationRequested == true) return Tuple.Create<bool, uint>(false, 0);
                Tuple<bool, byte, uint> commandResult = null;
                if (count != 0)
                    commandResult = UARTCommand.ReceiveReadUpdateableResourcesAddressOrBodySizeCommand(connectionElement, receiveBuffer, 0x07);
                if (count != 0 && commandResult.Item1)
                {
                    if (commandResult.Item2 == 0)
                        return Tuple.Create(true, commandResult.Item3);
                    Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.UpdatebleResourcesBinIncompleteError), ref messageFlag);
                    return Tuple.Create<bool, uint>(false, 0);
                }
                if ((DateTime.Now - time).TotalMilliseconds > COMMAND_SEND_AGAIN_MILLISECOND)
                {
                    if (count > COMMAND_TIME_OUT_COUNT)
                    {
                        Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.ReceiveDataOutOfTimeControl), ref messageFlag);
                        return Tuple.Create<bool, uint>(false, 0);
                    }
                    connectionElement.Write(reqCommand, 0, reqCommand.Length);
                    if (count != 0)
                        Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Information, ErrorCode.RetransmissionMode, string.Format("{0}模式重送第{1:D2}次", bodyName, count)), engineering);
                    time = DateTime.Now;
                    count++;
                }
            }
        }
        /// <summary>
        /// Sends a buffer in packets and waits for a status reply to each before moving on. Errors
        /// and timeouts show a message and return false. Any exception is caught and reported the
        /// same way. The finally block always sets this handler to the full value.
        /// </summary>
        private bool UpdateData(Action<System.Action> action, IConnectionElement connectionElement, List<byte> receiveBuffer, byte[] buffer, uint sourceStartAddress,
            uint targeStartAddress, IProgressHandler handler, OptionBase<bool> option, String bodyName, bool engineering, ref bool messageFlag)
        {
            try
            {
                // For "IC" the first packet is 520 bytes and the rest 512; for other targets every
                // packet is 512. The packet count is 1 plus the remaining bytes divided by 512,
                // rounded up, or 1 when the buffer is shorter than the first packet. For example,
                // IC with 1032 bytes gives 2 packets (520 + 512). Another target with 1000 bytes
                // gives 2 packets (512 + 488).
                int count = ((buffer.Length - (bodyName == "IC" ? 520 : IC_SECTOR_SIZE)) >= 0 ?
                    1 + (buffer.Length - (bodyName == "IC" ? 520 : IC_SECTOR_SIZE)) / IC_SECTOR_SIZE + ((buffer.Length - (bodyName == "IC" ? 520 : IC_SECTOR_SIZE)) % IC_SECTOR_SIZE == 0 ? 0 : 1)
                    : 1);
                // Each finished packet advances one step within 0 to 99 of the handler.
                var updateProgress = new IncrementProgressHandler(new Quaneno.Core.RangeProgressHandler(handler, 0, 99), count);
                var totalBufferIndex = 0;
                for (int i = 0; i < count; i++)
                {
                    // The command result holds the bytes to write, a value passed on to match the
                    // status reply, and the number of buffer bytes the packet used. That count
                    // advances totalBufferIndex.
                    var result = UARTCommand.GenerateUpdateCommand(buffer, sourceStartAddress, targeStartAddress, totalBufferIndex, i == 0 && bodyName == "IC" ? 520 : IC_SECTOR_SIZE);
                    var time = DateTime.Now.AddSeconds(-1);
                    var index = 0;
                    while (true)
                    {
                        if (Connection.CancellationTokenSource?.Token.IsCancellationRequested == true) return false;
                        Tuple<bool, byte> commandResult = null;
                        if (index != 0)
                            commandResult = UARTCommand.ReceiveStatusCommand(connectionElement, receiveBuffer, 3, result.Item2);
                        if (index != 0 && commandResult.Item1)
                        {
                            if (commandResult.Item2 == 0)
                                break;
                            Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error,
                                option.Value ? ErrorCode.LackOfUpdateDataForDownloadMode : ErrorCode.LackOfUpdateDataForErasureMode, bodyName), ref messageFlag);
                            return false;
                        }
                        // A packet is resent every 500 ms without a good reply. The send limit
                        // depends on DATA_TIME_OUT_COUNT, so the default of 4 allows five sends.
                        if ((DateTime.Now - time).TotalMilliseconds > 500)
                        {
                            if (index > DATA_TIME_OUT_COUNT)
                            {
                                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.ReceiveDataOutOfTimeControl), ref messageFlag);
                                return false;
                            }
                            connectionElement.Write(result.Item1, 0, result.Item1.Length);
                            // Each resend is followed by a growing pause of 100 ms times the
                            // resend number, so the pauses are 100, 200, 300 and 400 ms.
                            if (index > 0)
                                System.Threading.Thread.Sleep(RESET_TIME_OUT_COMMAND_SEND_AGAIN_MILLISECOND * index);
                            if (index != 0)
                                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Information,
                                    ErrorCode.RetransmissionMode, string.Format("資料重送第{0:D2}次,位置:0x{1:X}", index, totalBufferIndex)), engineering);
                            time = DateTime.Now;
                            index++;
                        }
                    }
                    totalBufferIndex += result.Item3;
                    updateProgress.ProgressChange(RESET_TIME_OUT_COMMAND_SEND_AGAIN_MILLISECOND);
                }
                return true;
            }
            catch
            {
                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error,
                    option.Value ? ErrorCode.LackOfUpdateDataForDownloadMode : ErrorCode.LackOfUpdateDataForErasureMode, bodyName), ref messageFlag);
                return false;
            }
            finally
            {
                handler.ProgressChange(RESET_TIME_OUT_COMMAND_SEND_AGAIN_MILLISECOND);
            }
        }
        /// <summary>
        /// Reads length bytes starting at address in 512-byte requests. The last request carries
        /// the remainder. For example, 1030 bytes take three requests, the last for 6 bytes at
        /// address + 1024. Each reply, expected with code 0x05 for the requested address, is copied
        /// to its place in the result. A length of 0 sends nothing and returns an empty array. Any
        /// failure returns false with a null array.
        /// </summary>
        private Tuple<bool, byte[]> ReadData(Action<System.Action> action, IConnectionElement connectionElement, List<byte> receiveBuffer, uint address, int length, String bodyName, bool engineering, ref bool messageFlag)
        {
            var buffer = new byte[length];
            var data = length % IC_SECTOR_SIZE;
            var count = length / IC_SECTOR_SIZE + (data == 0 ? 0 : 1);
            for (int i = 0; i < count; i++)
            {
                var ic = (uint)(address + IC_SECTOR_SIZE * i);
                var result = UARTCommand.GenerateReadCommand(ic, (ushort)((i == count - 1) && data != 0 ? data : IC_SECTOR_SIZE));
                var time = DateTime.Now.AddSeconds(COMMAND_TIME_OUT_INITIALIZATION_SECOND);
                var index = 0;
                while (true)
                {
                    if (Connection.CancellationTokenSource?.Token.IsCancellationRequested == true) return Tuple.Create<bool, byte[]>(false, null);
                    Tuple<bool, byte, byte[]> commandResult = null;
                    if (index != 0)
                        commandResult = UARTCommand.ReceiveReadCommand(connectionElement, receiveBuffer, 0x05, ic);
                    if (index != 0 && commandResult.Item1)
                    {
                        if (commandResult.Item2 == 0)
                        {
                            Buffer.BlockCopy(commandResult.Item3, 0, buffer, i * IC_SECTOR_SIZE, commandResult.Item3.Length);
                            break;
                        }
                        Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.UpdatePackageReadIsFailError, bodyName), ref messageFlag);
                        return Tuple.Create<bool, byte[]>(false, null);
                    }
                    if ((DateTime.Now - time).TotalMilliseconds > COMMAND_SEND_AGAIN_MILLISECOND)
                    {
                        // Reads use the command resend interval with the data retry limit, so the
                        // default allows five sends per request.
                        if (index > DATA_TIME_OUT_COUNT)
                        {
                            Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.ReceiveDataOutOfTimeControl), ref messageFlag);
                            return Tuple.Create<bool, byte[]>(false, null);
                        }
                        connectionElement.Write(result, 0, result.Length);
                        if (index != 0)
                            Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Information,
                                ErrorCode.RetransmissionMode, string.Format("資料重讀第{0:D2}次,位置:0x{1:X}", index, ic)), engineering);
                        time = DateTime.Now;
                        index++;
                    }
                }
            }
            return Tuple.Create<bool, byte[]>(true, buffer);
        }
        /// <summary>
        /// Erases length bytes from address, one erase command per block and rounded up. For
        /// example, 0x7C00 bytes with 4096-byte blocks gives 8 commands at address, address + 4096
        /// and so on. Each command waits for status 0 with response code 0x06. A length of 0 sends
        /// nothing and returns true. The finally block always sets the handler to full.
        /// </summary>
        private bool EraseData(Action<System.Action> action, IConnectionElement connectionElement, List<byte> receiveBuffer, uint address, uint length, int blockSize,
            IProgressHandler handler, String bodyName, bool engineering, ref bool messageFlag)
        {
            try
            {
                var data = length % blockSize;
                var count = (int)((length - data) / blockSize + (data == 0 ? 0 : 1));
                var updateProgress = new IncrementProgressHandler(new Quaneno.Core.RangeProgressHandler(handler, 0, 99), count);
                for (int i = 0; i < count; i++)
                {
                    var result = UARTCommand.GenerateEraseCommand((uint)(address + i * blockSize));
                    var time = DateTime.Now.AddSeconds(-1);
                    int index = 0;
                    while (true)
                    {
                        if (Connection.CancellationTokenSource?.Token.IsCancellationRequested == true) return false;
                        Tuple<bool, byte> commandResult = null;
                        if (index != 0)
                            commandResult = UARTCommand.ReceiveStatusCommand(connectionElement, receiveBuffer, 0x06, result.Item2);
                        if (index != 0 && commandResult.Item1)
                        {
                            if (commandResult.Item2 == 0)
                                break;
                            Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.LackOfUpdateDataForErasureMode, bodyName), ref messageFlag);
                            return false;
                        }
                        if ((DateTime.Now - time).TotalMilliseconds > 500)
                        {
                            if (index > DATA_TIME_OUT_COUNT)
                            {
                                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.ReceiveDataOutOfTimeControl), ref messageFlag);
                                return false;
                            }
                            connectionElement.Write(result.Item1, 0, result.Item1.Length);
                            // The retransmission notice for an erase carries the block number i,
                            // not the byte address.
                            if (index != 0)
                                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Information, ErrorCode.RetransmissionMode, string.Format("資料重送第{0:D2}次,位置:0x{1:X}", index, i)), engineering);
                            time = DateTime.Now;
                            index++;
                        }
                    }
                    // Each erased block advances one step within 0 to 99 of the handler.
                    updateProgress.ProgressChange(RESET_TIME_OUT_COMMAND_SEND_AGAIN_MILLISECOND);
                }
                return true;
            }
            catch
            {
                Connection.ShowMessage(action, new MessageInformation(MessageSeverity.Error, ErrorCode.LackOfUpdateDataForErasureMode, bodyName), ref messageFlag);
                return false;
            }
            finally
            {
                handler.ProgressChange(RESET_TIME_OUT_COMMAND_SEND_AGAIN_MILLISECOND);
            }
        }
    }
}
