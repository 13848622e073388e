/*
 * Writes an NX1 program image into an emulator board's SPI flash and checks it afterwards.
 * Download validates the image and reads the board's current boot header. It then builds a header
 * recording the program's length and start address, and erases, writes and verifies the header
 * block and the program through Device.Command. Progress is reported in fixed ranges, with
 * cancellation checked between stages. BinCompare reads the header and program back and compares
 * them with the expected image without writing. Both use one header layout: a 4-byte id at offset
 * 996, then length/start pairs at 1000, 1008 and 1016 for the Program, XIP and Data blocks.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Progress;
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace Quaneno.USBClassLibrary
{
    internal class NX1_Program_SPIFlash : Abstract_NX1_SPIFlash
    {
        internal NX1_Program_SPIFlash(IUpdateSPIFlash device) : base(device) { }

        public override IDeviceResult Download(ChipFamily chipFamily, IBuffer buffer, Ev ev, IBinFile bin, SPIFlashActionType action, int commandId, ISPIFlash downloadSpiFlash, VoltageType voltageType, out ISPIFlash uploadSpiFlash, IProgressHandler handle, CancellationToken cancellationToken)
        {
            // The out parameter is cleared first, so returns before GetSPIFlash leave it null.
            uploadSpiFlash = null;
            if (buffer == null || buffer.Length < 1) {
                return CreateDeviceResult(MessageCode.BIN_FILE_ERROR);
            }
            // The image must be non-empty and no larger than NX1_PROGRAM_MAX_SIZE.
            if (NX1_PROGRAM_MAX_SIZE < buffer.Length) {
                return CreateDeviceResult(MessageCode.BIN_FILE_OVER_SIZE);
            }
            if (!Device.Command.ResetEvChip()) {
                return CreateDeviceResult(MessageCode.RESET_FAIL);
            }
            var result = Cancel(cancellationToken);
            if (result != null) {
                return result;
            }
            // Finds the attached flash part. Its ROM size and byte mode drive the header buffer
            // and the program placement below.
            result = Device.GetSPIFlash(chipFamily, buffer, bin, downloadSpiFlash, out uploadSpiFlash);
            if (!result.Success) {
                return result;
            }
            result = Cancel(cancellationToken);
            if (result != null) {
                return result;
            }
            // Builds the expected boot header for this EV id and revision in the flash's byte
            // mode. Its length sets how much of the board's current header is read back.
            var binBufferResult = bin.GetEvBuffer(ev.Id, ev.Revision, new NX_BootConfig(uploadSpiFlash.ByteMode));
            if (!binBufferResult.Ok) {
                return CreateDeviceResult(binBufferResult, ChipInformationService.EV_FDB_HardwareName(ev.Family, false));
            }
            new USBProgressHandle(handle, DownloadStatus.Erase).ProgressChange(0);
            var infos = new DataInfomation[] { new DataInfomation((int)binBufferResult.Buffer.Length, 0) };
            // Reads the header now on the board from block 0, so its id and block table can be
            // checked against the new header.
            if (!Device.Command.UploadData(commandId, infos, out DataBuffer[] uploads, null, cancellationToken)) {
                return CreateDeviceResult(cancellationToken.IsCancellationRequested ? MessageCode.USER_CANCEL : MessageCode.READ_FAIL);
            }
            result = Cancel(cancellationToken);
            if (result != null) {
                return result;
            }
            var other = new byte[binBufferResult.Buffer.Length];
            Buffer.BlockCopy(uploads[0].Data, 0, other, 0, other.Length);
            var reader = new BinaryReader(new MemoryStream(other));
            var flashs = Enum.GetValues(typeof(SPIFlashBlockType)).OfType<SPIFlashBlockType>().ToDictionary(type => type, type => new SPIFlashBlockInfo());
            reader.BaseStream.Position = 996;
            // The board's id at offset 996 must equal the new header's id at SPI_FLASH_ID_ADDRESS
            // before the board's block table is used.
            var headerMatches = reader.ReadUInt32() == BitConverter.ToUInt32(binBufferResult.Buffer.ToArray(), (int)SPI_FLASH_ID_ADDRESS);
            if (headerMatches) {
                // Each entry is a length followed by a start. Data is read from 1016, then the
                // stream moves back to 1008 for XIP.
                reader.BaseStream.Position = 1016;
                flashs[SPIFlashBlockType.Data].Length = reader.ReadUInt32();
                flashs[SPIFlashBlockType.Data].Start = reader.ReadUInt32();
                reader.BaseStream.Position = 1008;
                flashs[SPIFlashBlockType.XIP].Length = reader.ReadUInt32();
                flashs[SPIFlashBlockType.XIP].Start = reader.ReadUInt32();
            }
            DataBuffer[] datas;
            // With no matching header, or with neither a Data nor an XIP block recorded, the new
            // header is written whole. Otherwise only its first 973 bytes replace the board's, so
            // the board's block entries from 1000 onward are kept.
            if (!headerMatches || (!flashs[SPIFlashBlockType.Data].HasBlock && !flashs[SPIFlashBlockType.XIP].HasBlock)) {
                // Revisions up to 26 place the program at the top of flash, later ones at its
                // midpoint. The space checked is therefore ROM or ROM/2, and either must hold
                // NX1_PROGRAM_MAX_SIZE.
                if (((int)ev.Revision <= 26 ? uploadSpiFlash.ROM : uploadSpiFlash.ROM / 2) < NX1_PROGRAM_MAX_SIZE || other.Length > NX1_PROGRAM_MAX_SIZE) {
                    return CreateDeviceResult(MessageCode.BIN_FILE_OVER_SIZE);
                }
                datas = new DataBuffer[2];
                datas[0] = new DataBuffer(binBufferResult.Buffer.Length, 0);
                Buffer.BlockCopy(binBufferResult.Buffer.ToArray(), 0, datas[0].Data, 0, (int)datas[0].Data.Length);
                // The header records the program length and start address as 32-bit values at
                // fixed offsets, written with BitConverter.
                Buffer.BlockCopy(BitConverter.GetBytes((uint)buffer.Length), 0, datas[0].Data, SPI_FLASH_PROGRAM_LENGTH_ADDRESS, 4);
                Buffer.BlockCopy((int)ev.Revision <= 26 ? BitConverter.GetBytes((uint)(uploadSpiFlash.ROM - NX1_PROGRAM_MAX_SIZE)) : BitConverter.GetBytes((uint)(uploadSpiFlash.ROM / 2)), 0, datas[0].Data, SPI_FLASH_PROGRAM_START_ADDRESS, 4);
                // The program buffer is placed at its start address counted in blocks. With a 4
                // MiB ROM on a revision above 26 it starts at 0x200000, which is block 512 if
                // BLOCK_SIZE is 4096. The ushort cast limits the index to 65535.
                datas[1] = (int)ev.Revision <= 26 ? new DataBuffer(buffer.Length, (ushort)((uploadSpiFlash.ROM - NX1_PROGRAM_MAX_SIZE) / Device.Command.BLOCK_SIZE)) : new DataBuffer(buffer.Length, (ushort)(uploadSpiFlash.ROM / 2 / Device.Command.BLOCK_SIZE));
                Buffer.BlockCopy(buffer.ToArray(), 0, datas[1].Data, 0, (int)buffer.Length);
            }
            else {
                if (((int)ev.Revision <= 26 ? uploadSpiFlash.ROM : uploadSpiFlash.ROM / 2) < NX1_PROGRAM_MAX_SIZE) {
                    return CreateDeviceResult(MessageCode.BIN_FILE_OVER_SIZE);
                }
                // Reads one full block of the existing header, with no cancellation token, so the
                // new first 973 bytes can be laid over it.
                infos = new DataInfomation[] { new DataInfomation(Device.Command.BLOCK_SIZE, 0) };
                if (!Device.Command.UploadData(commandId, infos, out uploads, null, default)) {
                    return CreateDeviceResult(MessageCode.READ_FAIL);
                }
                other = new byte[Device.Command.BLOCK_SIZE];
                Buffer.BlockCopy(uploads[0].Data, 0, other, 0, (int)uploads[0].Data.Length);
                Buffer.BlockCopy(binBufferResult.Buffer.ToArray(), 0, other, 0, 973);
                datas = new DataBuffer[2];
                datas[0] = new DataBuffer(other.Length, 0);
                Buffer.BlockCopy(other, 0, datas[0].Data, 0, other.Length);
                Buffer.BlockCopy(BitConverter.GetBytes((uint)buffer.Length), 0, datas[0].Data, SPI_FLASH_PROGRAM_LENGTH_ADDRESS, 4);
                Buffer.BlockCopy((int)ev.Revision <= 26 ? BitConverter.GetBytes((uint)(uploadSpiFlash.ROM - NX1_PROGRAM_MAX_SIZE)) : BitConverter.GetBytes((uint)(uploadSpiFlash.ROM / 2)), 0, datas[0].Data, SPI_FLASH_PROGRAM_START_ADDRESS, 4);
                datas[1] = (int)ev.Revision <= 26 ? new DataBuffer(buffer.Length, (ushort)((uploadSpiFlash.ROM - NX1_PROGRAM_MAX_SIZE) / Device.Command.BLOCK_SIZE)) : new DataBuffer(buffer.Length, (ushort)(uploadSpiFlash.ROM / 2 / Device.Command.BLOCK_SIZE));
                Buffer.BlockCopy(buffer.ToArray(), 0, datas[1].Data, 0, (int)buffer.Length);
            }
            // Erase ranges come from the same buffers that will be written: the header block and
            // the program area.
            infos = new DataInfomation[datas.Length];
            for (var i = 0; i < datas.Length; i++) {
                infos[i] = new DataInfomation(datas[i]);
            }
            // The caller's progress is split into erase 1–33, download 34–66 and verify 67–98. 100
            // is reported only after the final resets.
            var newHandle = new USBProgressHandle(new RangeProgressHandler(handle, 1, 33), DownloadStatus.Erase);
            if (!Device.Command.EraseFlash(commandId, infos, newHandle)) {
                return CreateDeviceResult(MessageCode.ERASE_FAIL);
            }
            result = Cancel(cancellationToken);
            if (result != null) {
                return result;
            }
            newHandle = new USBProgressHandle(new RangeProgressHandler(handle, 34, 66), DownloadStatus.Download);
            if (!Device.Command.DownloadData(commandId, datas, newHandle, cancellationToken)) {
                return CreateDeviceResult(cancellationToken.IsCancellationRequested ? MessageCode.USER_CANCEL : MessageCode.DOWNLOAD_FAIL);
            }
            result = Cancel(cancellationToken);
            if (result != null) {
                return result;
            }
            newHandle = new USBProgressHandle(new RangeProgressHandler(handle, 67, 98), DownloadStatus.Verify) { Max = 99 };
            if (!Device.Command.VerifyData(commandId, datas, newHandle, cancellationToken)) {
                return CreateDeviceResult(cancellationToken.IsCancellationRequested ? MessageCode.USER_CANCEL : MessageCode.VERIFY_FAIL);
            }
            // Quad mode is switched off and back on, output voltage is set and the chip is reset
            // twice before success is reported. Each failing step returns its own code.
            Device.Command.QuadModeControl(false);
            Device.Command.QuadModeControl(true);
            if (!Device.Command.OutputVoltageControl(voltageType)) {
                return CreateDeviceResult(MessageCode.SET_VOLTAGE_OUTPUT_FAIL);
            }
            if (!Device.Command.ResetEvChip()) {
                return CreateDeviceResult(MessageCode.RESET_FAIL);
            }
            if (!Device.Command.SpecialResetEvChip()) {
                return CreateDeviceResult(MessageCode.RESET_FAIL);
            }
            new USBProgressHandle(handle, DownloadStatus.Verify).ProgressChange(100);
            return CreateDeviceResult(MessageCode.DOWNLOAD_SUCCESS, null, true);
        }

        /// <summary>
        /// Checks the board without writing. It reads back the header and the program region and
        /// compares them with the expected bytes. It returns a MessageCode instead of a device
        /// result and takes no cancellation token.
        /// </summary>
        public override MessageCode BinCompare(ChipFamily chipFamily, IBuffer buffer, Ev ev, IBinFile bin, int commandId)
        {
            if (buffer == null || buffer.Length < 1) {
                return MessageCode.BIN_FILE_ERROR;
            }
            if (!Device.Command.ResetEvChip()) {
                return MessageCode.RESET_FAIL;
            }
            var newHandle = new USBProgressHandle(Device.Handle, DownloadStatus.Verify);
            newHandle.ProgressChange(0);
            var result = Device.GetSPIFlash(chipFamily, buffer, bin, null, out ISPIFlash spiFlash);
            if (!result.Success) {
                return result.ErrorCode;
            }
            var ev_S = bin.GetEvBuffer(ev.Id, ev.Revision, new NX_BootConfig(spiFlash.ByteMode));
            if (!ev_S.Ok) {
                return MessageCode.READ_FAIL;
            }
            var infos = new DataInfomation[] { new DataInfomation((int)ev_S.Buffer.Length, 0) };
            if (!Device.Command.UploadData(commandId, infos, out DataBuffer[] uploads, null, default)) {
                return MessageCode.READ_FAIL;
            }
            newHandle.ProgressChange(10);
            var other = new byte[ev_S.Buffer.Length];
            Buffer.BlockCopy(uploads[0].Data, 0, other, 0, other.Length);
            var reader = new BinaryReader(new MemoryStream(other));
            newHandle.ProgressChange(20);
            var flashs = Enum.GetValues(typeof(SPIFlashBlockType)).OfType<SPIFlashBlockType>().ToDictionary(type => type, type => new SPIFlashBlockInfo());
            reader.BaseStream.Position = 996;
            var headerMatches = reader.ReadUInt32() == BitConverter.ToUInt32(ev_S.Buffer.ToArray(), (int)SPI_FLASH_ID_ADDRESS);
            newHandle.ProgressChange(30);
            if (!headerMatches) {
                return MessageCode.VERIFY_ERROR;
            }
            reader.BaseStream.Position = 1000;
            flashs[SPIFlashBlockType.Program].Length = reader.ReadUInt32();
            flashs[SPIFlashBlockType.Program].Start = reader.ReadUInt32();
            // A zero length or start, or a recorded length that differs from the image, fails
            // before any program data is read.
            if (flashs[SPIFlashBlockType.Program].Length == 0 || flashs[SPIFlashBlockType.Program].Start == 0 || flashs[SPIFlashBlockType.Program].Length != buffer.Length) {
                return MessageCode.VERIFY_ERROR;
            }
            // The read begins at the block containing Start, so the offset within that block is
            // added to the length. For Start 0x200010 with 4096-byte blocks, it reads block 512
            // for Length+16 bytes and copies from offset 16.
            var endLength = (int)(flashs[SPIFlashBlockType.Program].Length + flashs[SPIFlashBlockType.Program].Start % Device.Command.BLOCK_SIZE);
            if (!Device.Command.UploadData(commandId, new DataInfomation[] { new(endLength, (ushort)(flashs[SPIFlashBlockType.Program].Start / Device.Command.BLOCK_SIZE)) }, out DataBuffer[] downloads, new RangeProgressHandler(newHandle, 31, 90), default) || downloads.Length < 1) {
                return MessageCode.READ_FAIL;
            }
            var tempData = new byte[flashs[SPIFlashBlockType.Program].Length];
            Buffer.BlockCopy(downloads[0].Data, (int)(flashs[SPIFlashBlockType.Program].Start % Device.Command.BLOCK_SIZE), tempData, 0, tempData.Length);
            // Compares byte by byte; any mismatch fails verification.
            if (tempData.Length != buffer.Length || buffer.Where((t, idx) => t != tempData[idx]).Any()) {
                return MessageCode.VERIFY_ERROR;
            }
            newHandle.ProgressChange(95);
            // Only the first 973 header bytes are compared, the same span Download overwrites when
            // it keeps an existing block table.
            tempData = new byte[973];
            Buffer.BlockCopy(other, 0, tempData, 0, tempData.Length);
            var sf_setup = new byte[973];
            Buffer.BlockCopy(ev_S.Buffer.ToArray(), 0, sf_setup, 0, sf_setup.Length);
            if (tempData.Length != sf_setup.Length || sf_setup.Where((t, idx) => t != tempData[idx]).Any()) {
                return MessageCode.VERIFY_ERROR;
            }
            newHandle.ProgressChange(98);
            // The resets at the end match the close of Download.
            if (!Device.Command.ResetEvChip()) {
                return MessageCode.RESET_FAIL;
            }
            if (!Device.Command.SpecialResetEvChip()) {
                return MessageCode.RESET_FAIL;
            }
            newHandle.ProgressChange(100);
            return MessageCode.SUCCESS;
        }
    }
}
