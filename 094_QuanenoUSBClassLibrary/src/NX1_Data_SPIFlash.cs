/*
 * Builds and writes the SPI flash image of an NX1 target, and checks a target's flash against a
 * bin file. Download resets the chip, gets the flash description from GetSPIFlash, then reads the
 * header at the start of flash and compares its ID field with the boot image made from the bin. On
 * a match it works out which of the Data and XIP blocks changed, and then patches only those
 * blocks, rewrites just the max ROM field, or rebuilds the whole image. The resulting buffers are
 * erased, written and verified through Device.Command, with progress split into 0-30, 31-60 and
 * 61-98. BinCompare makes the same header reads but only compares, and returns at the first
 * mismatch.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Progress;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// The flash header is read and written at fixed offsets given by the SPI_FLASH_* constants of
    /// the base class. The Data, XIP and Program blocks are located through the length and start
    /// fields stored at those offsets.
    /// </summary>
    class NX1_Data_SPIFlash : Abstract_NX1_SPIFlash
    {
        internal NX1_Data_SPIFlash(IUpdateSPIFlash device) : base(device)
        {
        }

        /// <summary>
        /// Returns the first failure as a device result; uploadSpiFlash is set by GetSPIFlash and
        /// its ByteMode and ROM size shape the boot image and the size limits. The action flags
        /// choose which blocks from the bin take part: All or Auto bring both XIP and Data, while
        /// SPI_Data brings Data only and keeps any XIP block already on the device.
        /// </summary>
        public override IDeviceResult Download(ChipFamily chipFamily, IBuffer buffer, Ev ev, IBinFile bin, SPIFlashActionType action, int commandId, ISPIFlash downloadSpiFlash, VoltageType voltageType, out ISPIFlash uploadSpiFlash, IProgressHandler handle, CancellationToken cancellationToken)
        {
            uploadSpiFlash = default;
            if (!Device.Command.ResetEvChip())
            {
                return CreateDeviceResult(MessageCode.RESET_FAIL, default, false);
            }
            // Cancel gives a non-default result once cancellation is requested. This check repeats
            // between device steps so that no further command is sent after a cancel.
            var r = Cancel(cancellationToken);
            if (r != default)
            {
                return r;
            }
            var spiFlashResult = Device.GetSPIFlash(chipFamily, buffer, bin, downloadSpiFlash, out uploadSpiFlash);
            r = Cancel(cancellationToken);
            if (r != default)
            {
                return r;
            }
            if (!spiFlashResult.Success)
            {
                // The chip is reset again before GetSPIFlash's own failure result is passed back.
                Device.Command.ResetEvChip();
                return spiFlashResult;
            }
            r = Cancel(cancellationToken);
            if (r != default)
            {
                return r;
            }
            // The boot image depends on the flash byte mode found above, so this call must come
            // after GetSPIFlash.
            var bootBuffer = bin.GetEvBuffer(ev.Id, ev.Revision, new NX_BootConfig(uploadSpiFlash.ByteMode));
            if (!bootBuffer.Ok)
            {
                return CreateDeviceResult(bootBuffer, ChipInformationService.EV_FDB_HardwareName(ev.Family));
            }
            new USBProgressHandle(handle, DownloadStatus.Erase).ProgressChange(0);
            r = Cancel(cancellationToken);
            if (r != default)
            {
                return r;
            }
            // Reads as many bytes from block 0 as the boot image holds. These bytes are the header
            // now on the device, and every device-side field below is parsed from them.
            DataInfomation[] dataInfos = [new((int)bootBuffer.Buffer.Length, 0)];
            if (!Device.Command.UploadData(commandId, dataInfos, out var getData, null, cancellationToken))
            {
                // A failed read counts as CANCEL only if the token was cancelled meanwhile;
                // otherwise it is READ_FAIL.
                return CreateDeviceResult(cancellationToken.IsCancellationRequested ? MessageCode.CANCEL : MessageCode.READ_FAIL, default, false);
            }
            r = Cancel(cancellationToken);
            if (r != default)
            {
                return r;
            }
            var xipFeatureBuffer = new byte[bootBuffer.Buffer.Length];
            Buffer.BlockCopy(getData[0].Data, 0, xipFeatureBuffer, 0, xipFeatureBuffer.Length);
            // The reader works on a copy of the device header, so the later changes to getData do
            // not alter the values read here.
            BinaryReader xipReader = new(new MemoryStream(xipFeatureBuffer));
            var xOut = bin.GetEvBuffer(ev.Id, new NX_XipConfig());
            if (!xOut.Ok)
            {
                return CreateDeviceResult(xOut, ChipInformationService.EV_FDB_HardwareName(ev.Family));
            }
            var spiOut = bin.GetEvBuffer(ev.Id, new NX_SpiDataConfig(0));
            if (!spiOut.Ok)
            {
                return CreateDeviceResult(spiOut, ChipInformationService.EV_FDB_HardwareName(ev.Family));
            }
            // Holds one fresh SPIFlashBlockInfo per SPIFlashBlockType value, so every block type
            // can be indexed without a check.
            var blockInfos = Enum.GetValues(typeof(SPIFlashBlockType)).OfType<SPIFlashBlockType>().ToDictionary(type => type, type => new SPIFlashBlockInfo());
            // The Data block from the bin is used only when it is non-empty and the action
            // includes All, Auto or SPI_Data; otherwise it is an empty array and adds nothing to
            // the image.
            var dataFlashBuffer = spiOut.Buffer.Length != 0 && (action & (SPIFlashActionType.All | SPIFlashActionType.Auto | SPIFlashActionType.SPI_Data)) != 0 ? spiOut.Buffer.ToArray() : [];
            // XIP is left out whenever SPI_Data is set, even together with All or Auto, so a
            // data-only action never changes the XIP area.
            var xipFlashBuffer = xOut.Buffer.Length != 0 && (action & (SPIFlashActionType.All | SPIFlashActionType.Auto)) != 0 && (action & SPIFlashActionType.SPI_Data) == 0 ? xOut.Buffer.ToArray() : [];
            xipReader.BaseStream.Position = SPI_FLASH_ID_ADDRESS;
            // True when the 32-bit ID field on the device equals the boot image's. In that case
            // the header fields are read and only the changed parts are written; when false, the
            // full rebuild below always runs.
            var isProtectBootLoad = xipReader.ReadUInt32() == BitConverter.ToUInt32(bootBuffer.Buffer.ToArray(), SPI_FLASH_ID_ADDRESS);
            // isNeedAdjust sends a matched device down the full-rebuild path. isUpdateMaxRom
            // becomes false only when nothing differs at all, and then erase and write are
            // skipped.
            var isNeedAdjust = false;
            var isUpdateMaxRom = true;
            if (isProtectBootLoad)
            {
                xipReader.BaseStream.Position = SPI_FLASH_DATA_LENGTH_ADDRESS;
                // When the action holds every All bit and not SPI_Data, the Data and XIP fields
                // are set to zero and not read, so those blocks count as absent and the fresh
                // image replaces them. Each read is skipped together with its partner, so the
                // explicit Position assignments keep the reader in step.
                blockInfos[SPIFlashBlockType.Data].Length = (action & SPIFlashActionType.All) == SPIFlashActionType.All && (action & SPIFlashActionType.SPI_Data) != SPIFlashActionType.SPI_Data ? 0 : xipReader.ReadUInt32();
                blockInfos[SPIFlashBlockType.Data].Start = (action & SPIFlashActionType.All) == SPIFlashActionType.All && (action & SPIFlashActionType.SPI_Data) != SPIFlashActionType.SPI_Data ? 0 : xipReader.ReadUInt32();
                xipReader.BaseStream.Position = SPI_FLASH_DATA_PROGRAM_CHECKSUM_ADDRESS;
                // Checksums take up 3 bytes in the header, so only the low 24 bits of the 32-bit
                // read are kept.
                blockInfos[SPIFlashBlockType.Data].ProgramChecksum = (action & SPIFlashActionType.All) == SPIFlashActionType.All && (action & SPIFlashActionType.SPI_Data) != SPIFlashActionType.SPI_Data ? 0 : xipReader.ReadUInt32() & 0xFFFFFF;
                xipReader.BaseStream.Position = SPI_FLASH_DATA_FEATURE_ADDRESS;
                blockInfos[SPIFlashBlockType.Data].Checksum = (action & SPIFlashActionType.All) == SPIFlashActionType.All && (action & SPIFlashActionType.SPI_Data) != SPIFlashActionType.SPI_Data ? 0 : xipReader.ReadUInt32() & 0xFFFFFF;
                xipReader.BaseStream.Position = SPI_FLASH_XIP_LENGTH_ADDRESS;
                blockInfos[SPIFlashBlockType.XIP].Length = (action & SPIFlashActionType.All) == SPIFlashActionType.All && (action & SPIFlashActionType.SPI_Data) != SPIFlashActionType.SPI_Data ? 0 : xipReader.ReadUInt32();
                blockInfos[SPIFlashBlockType.XIP].Start = (action & SPIFlashActionType.All) == SPIFlashActionType.All && (action & SPIFlashActionType.SPI_Data) != SPIFlashActionType.SPI_Data ? 0 : xipReader.ReadUInt32();
                xipReader.BaseStream.Position = 973;
                blockInfos[SPIFlashBlockType.XIP].ProgramChecksum = (action & SPIFlashActionType.All) == SPIFlashActionType.All && (action & SPIFlashActionType.SPI_Data) != SPIFlashActionType.SPI_Data ? 0 : xipReader.ReadUInt32() & 0xFFFFFF;
                xipReader.BaseStream.Position = SPI_FLASH_XIP_FEATURE_ADDRESS;
                blockInfos[SPIFlashBlockType.XIP].Checksum = (action & SPIFlashActionType.All) == SPIFlashActionType.All && (action & SPIFlashActionType.SPI_Data) != SPIFlashActionType.SPI_Data ? 0 : xipReader.ReadUInt32() & 0xFFFFFF;
                xipReader.BaseStream.Position = SPI_FLASH_PROGRAM_LENGTH_ADDRESS;
                blockInfos[SPIFlashBlockType.Program].Length = xipReader.ReadUInt32();
                blockInfos[SPIFlashBlockType.Program].Start = xipReader.ReadUInt32();
                // Bit 1 marks a Data block and bit 2 an XIP block found in the device header.
                // binFileFlag uses the same bits for blocks the bin holds, whatever the action.
                // Example: device with Data only and a bin with both gives 1 against 3.
                var loadBinFlag = (SPIFlashBlockType)((blockInfos[SPIFlashBlockType.Data].HasBlock ? 1 : 0) | (blockInfos[SPIFlashBlockType.XIP].HasBlock ? 2 : 0));
                var binFileFlag = (SPIFlashBlockType)((spiOut.Ok && spiOut.Buffer.Length != 0 ? 1 : 0) | (xOut.Ok && xOut.Buffer.Length != 0 ? 2 : 0));
                // With the Program fields at zero, the header copies below take the short form and
                // do not write a Program length or start.
                if (ev.Id != EvId.Evk_Nx1_Gl2_Normal_I2c)
                {
                    blockInfos[SPIFlashBlockType.Program].Length = 0;
                    blockInfos[SPIFlashBlockType.Program].Start = 0;
                }
                // If the device and the bin hold different sets of blocks, the layout can't be
                // patched in place and the whole image is rebuilt. The exception is SPI_Data,
                // which goes on to the checks below.
                if (loadBinFlag != binFileFlag && (action & SPIFlashActionType.SPI_Data) == 0)
                {
                    isNeedAdjust = true;
                }
                else
                {
                    // For each block the bin holds, compares the 24-bit checksum in the boot image
                    // at that block's feature address with the one read from the device.
                    // binBlockFlag collects the blocks whose checksum differs. Example: bin has
                    // both, Data checksums match, XIP differs, so binBlockFlag becomes XIP.
                    var checkTypeAndStartAddressBlocks = new Dictionary<SPIFlashBlockType, int>() { { SPIFlashBlockType.XIP, SPI_FLASH_XIP_FEATURE_ADDRESS }, { SPIFlashBlockType.Data, SPI_FLASH_DATA_FEATURE_ADDRESS } }.Where(type => (binFileFlag & type.Key) == type.Key && !((BitConverter.ToUInt32(bootBuffer.Buffer.ToArray(), type.Value) & 0xFFFFFF) == blockInfos[type.Key].Checksum));
                    var binBlockFlag = checkTypeAndStartAddressBlocks.Aggregate((SPIFlashBlockType)0, (current, type) => current | type.Key);
                    // A data-only action ends with binBlockFlag either 0 or exactly Data, and
                    // loadBinFlag keeps XIP only when the device already has an XIP block. This
                    // makes the later cases pick an in-place Data rewrite behind the existing XIP.
                    if ((action & SPIFlashActionType.SPI_Data) == SPIFlashActionType.SPI_Data)
                    {
                        // Even with matching checksums, Data is rewritten when the device's option
                        // flag is enabled and either of its two 2-bit access-mode fields is Quad.
                        if ((binBlockFlag & SPIFlashBlockType.Data) == 0)
                        {
                            xipReader.BaseStream.Position = SPI_FLASH_OPTION_FLAG_ADDRESS;
                            var optionFlag = xipReader.ReadByte();
                            // Option flag layout as used here: bit 0 enables the fields, bits 1-2
                            // and bits 3-4 each hold an SpiAccessMode.
                            if ((optionFlag & 0x01) == 1)
                            {
                                if (((optionFlag >> 1) & 3) == (byte)SpiAccessMode.Quad || ((optionFlag >> 3) & 3) == (byte)SpiAccessMode.Quad)
                                {
                                    binBlockFlag |= SPIFlashBlockType.Data;
                                }
                            }
                        }
                        // No Data change under SPI_Data means nothing needs writing, except
                        // possibly the max ROM field handled at 185.
                        if ((binBlockFlag & SPIFlashBlockType.Data) == 0)
                        {
                            binBlockFlag = 0;
                        }
                        else if ((loadBinFlag & SPIFlashBlockType.XIP) == 0)
                        {
                            loadBinFlag = SPIFlashBlockType.Data;
                            binBlockFlag = SPIFlashBlockType.Data;
                        }
                        else
                        {
                            loadBinFlag = SPIFlashBlockType.XIP | SPIFlashBlockType.Data;
                            binBlockFlag = SPIFlashBlockType.Data;
                        }
                    }
                    // When the bin has Data, a difference in any of the 8 password bytes or in bit
                    // 0 of the option flag also marks Data as changed. This puts the header fields
                    // through the Data rewrite path, which copies them from the boot image.
                    if ((binFileFlag & SPIFlashBlockType.Data) != 0)
                    {
                        if ((binBlockFlag & SPIFlashBlockType.Data) == 0)
                        {
                            xipReader.BaseStream.Position = SPI_FLASH_PROJECT_PASSWORD_ADDRESS;
                            for (int index = 0; index < 8; index++)
                            {
                                if (xipReader.ReadByte() != bootBuffer.Buffer[SPI_FLASH_PROJECT_PASSWORD_ADDRESS + index])
                                {
                                    binBlockFlag |= SPIFlashBlockType.Data;
                                }
                            }
                        }
                        if ((binBlockFlag & SPIFlashBlockType.Data) == 0)
                        {
                            xipReader.BaseStream.Position = SPI_FLASH_OPTION_FLAG_ADDRESS;
                            var optionFlag = xipReader.ReadByte();
                            if ((optionFlag & 0x01) != (bootBuffer.Buffer[SPI_FLASH_OPTION_FLAG_ADDRESS] & 0x01))
                            {
                                binBlockFlag |= SPIFlashBlockType.Data;
                            }
                            if ((optionFlag & 0x01) == 1)
                            {
                                if (((optionFlag >> 1) & 3) == (byte)SpiAccessMode.Quad || ((optionFlag >> 3) & 3) == (byte)SpiAccessMode.Quad)
                                {
                                    binBlockFlag |= SPIFlashBlockType.Data;
                                }
                            }
                        }
                    }
                    // Nothing changed: only the 16-bit max ROM field is compared. If it differs,
                    // one whole block 0 is read and those 2 bytes are patched, so the erase, write
                    // and verify cover just block 0.
                    if (binBlockFlag == 0)
                    {
                        xipReader.BaseStream.Position = SPI_FLASH_MAX_ROM_SIZE_ADDRESS;
                        if (xipReader.ReadUInt16() != BitConverter.ToUInt16(bootBuffer.Buffer.ToArray(), SPI_FLASH_MAX_ROM_SIZE_ADDRESS))
                        {
                            dataInfos = [new(Device.Command.BLOCK_SIZE, 0)];
                            if (!Device.Command.UploadData(commandId, dataInfos, out getData, null))
                            {
                                return CreateDeviceResult(MessageCode.READ_FAIL, default, false);
                            }
                            // Patches the 2 bytes in the block just read. The rest of block 0
                            // keeps its current device contents.
                            Buffer.BlockCopy(bootBuffer.Buffer.ToArray(), SPI_FLASH_MAX_ROM_SIZE_ADDRESS, getData[0].Data, SPI_FLASH_MAX_ROM_SIZE_ADDRESS, 2);
                        }
                        else
                        {
                            isUpdateMaxRom = false;
                        }
                    }
                    else if (loadBinFlag == SPIFlashBlockType.Data && binBlockFlag == SPIFlashBlockType.Data)
                    {
                        // These cases, where every block the device holds has changed, rebuild the
                        // full image just as a layout mismatch does.
                        isNeedAdjust = true;
                    }
                    else if (loadBinFlag == SPIFlashBlockType.XIP && binBlockFlag == SPIFlashBlockType.XIP)
                    {
                        isNeedAdjust = true;
                    }
                    else if (loadBinFlag == (SPIFlashBlockType.XIP | SPIFlashBlockType.Data) && binBlockFlag == (SPIFlashBlockType.XIP | SPIFlashBlockType.Data))
                    {
                        isNeedAdjust = true;
                    }
                    else if (loadBinFlag == (SPIFlashBlockType.XIP | SPIFlashBlockType.Data) && binBlockFlag == SPIFlashBlockType.XIP)
                    {
                        // The end of the existing XIP block, rounded up to 4 KiB, is where Data
                        // sits when both blocks are present. Example: Start 0x400 and Length
                        // 0x1900 give 0x1D00, which rounds up to 0x2000.
                        var Address = blockInfos[SPIFlashBlockType.XIP].Start + blockInfos[SPIFlashBlockType.XIP].Length;
                        if (Address % 0x1000 != 0)
                        {
                            Address += 0x1000 - (Address % 0x1000);
                        }
                        // The new boot plus XIP runs past that boundary, so the Data now on the
                        // device is read back and the full image is rebuilt with it placed after
                        // the new XIP.
                        if (xOut.Buffer.Length + bootBuffer.Buffer.Length > Address)
                        {
                            // Reads from the block that holds Data.Start. If Start = k*BLOCK_SIZE
                            // + r, this reads Length + r bytes from block k, and the copy at 229
                            // skips the first r bytes.
                            dataInfos = blockInfos[SPIFlashBlockType.Data].Start % Device.Command.BLOCK_SIZE == 0 ? [new((int)blockInfos[SPIFlashBlockType.Data].Length, (ushort)(blockInfos[SPIFlashBlockType.Data].Start / Device.Command.BLOCK_SIZE))] : [new((int)(blockInfos[SPIFlashBlockType.Data].Length + blockInfos[SPIFlashBlockType.Data].Start % Device.Command.BLOCK_SIZE), (ushort)(blockInfos[SPIFlashBlockType.Data].Start / Device.Command.BLOCK_SIZE))];
                            if (!Device.Command.UploadData(commandId, dataInfos, out getData, null))
                            {
                                return CreateDeviceResult(MessageCode.READ_FAIL, default, false);
                            }
                            dataFlashBuffer = new byte[blockInfos[SPIFlashBlockType.Data].Length];
                            Buffer.BlockCopy(getData[0].Data, (int)(blockInfos[SPIFlashBlockType.Data].Start % Device.Command.BLOCK_SIZE), dataFlashBuffer, 0, dataFlashBuffer.Length);
                            isNeedAdjust = true;
                        }
                        else
                        {
                            // The new XIP fits in front of the existing Data. Only the area from 0
                            // up to where Data starts is rebuilt, and the Data block stays where
                            // it is.
                            var dataAddress = bootBuffer.Buffer.Length + xipFlashBuffer.Length;
                            if (xipFlashBuffer.Length != 0 && (bootBuffer.Buffer.Length + xipFlashBuffer.Length) % 0x1000 != 0)
                            {
                                dataAddress += 0x1000 - ((bootBuffer.Buffer.Length + xipFlashBuffer.Length) % 0x1000);
                            }
                            // If the rebuilt area ends partway into the block where Data starts,
                            // that block is read so its Data bytes survive the block-wise erase.
                            // Example: dataAddress = 2*BLOCK_SIZE+100 gives a buffer of
                            // 3*BLOCK_SIZE bytes, and the tail of block 2 from Data.Start onward
                            // is restored from the device.
                            if (dataAddress % Device.Command.BLOCK_SIZE != 0 && dataAddress / Device.Command.BLOCK_SIZE == blockInfos[SPIFlashBlockType.Data].Start / Device.Command.BLOCK_SIZE)
                            {
                                dataInfos = [new(Device.Command.BLOCK_SIZE, (ushort)(blockInfos[SPIFlashBlockType.Data].Start / Device.Command.BLOCK_SIZE))];
                                if (!Device.Command.UploadData(commandId, dataInfos, out getData, null))
                                {
                                    return CreateDeviceResult(MessageCode.READ_FAIL, default, false);
                                }
                                var target = getData[0].Data;
                                getData = [new(dataAddress + (Device.Command.BLOCK_SIZE - (dataAddress % Device.Command.BLOCK_SIZE)), 0)];
                                Buffer.BlockCopy(target, (int)(blockInfos[SPIFlashBlockType.Data].Start % Device.Command.BLOCK_SIZE), getData[0].Data, (int)blockInfos[SPIFlashBlockType.Data].Start, (int)(Device.Command.BLOCK_SIZE - (blockInfos[SPIFlashBlockType.Data].Start % Device.Command.BLOCK_SIZE)));
                            }
                            else
                            {
                                // The end of the buffer is block-aligned, so a buffer of exactly
                                // dataAddress bytes is written.
                                getData = [new(dataAddress, 0)];
                            }
                            // Without a Program block only 30 header bytes from the max ROM
                            // address onward come from the boot image. Otherwise the boot image up
                            // to the Program length field is copied and the device's Program
                            // length and start are put after it.
                            if (blockInfos[SPIFlashBlockType.Program].Length == 0)
                            {
                                Buffer.BlockCopy(bootBuffer.Buffer.ToArray(), SPI_FLASH_MAX_ROM_SIZE_ADDRESS, getData[0].Data, SPI_FLASH_MAX_ROM_SIZE_ADDRESS, 30);
                            }
                            else
                            {
                                Buffer.BlockCopy(bootBuffer.Buffer.ToArray(), 0, getData[0].Data, 0, SPI_FLASH_PROGRAM_LENGTH_ADDRESS);
                                Buffer.BlockCopy(BitConverter.GetBytes(blockInfos[SPIFlashBlockType.Program].Length), 0, getData[0].Data, SPI_FLASH_PROGRAM_LENGTH_ADDRESS, 4);
                                Buffer.BlockCopy(BitConverter.GetBytes(blockInfos[SPIFlashBlockType.Program].Start), 0, getData[0].Data, SPI_FLASH_PROGRAM_START_ADDRESS, 4);
                            }
                            Buffer.BlockCopy(xipFlashBuffer.ToArray(), 0, getData[0].Data, (int)bootBuffer.Buffer.Length, xipFlashBuffer.Length);
                            var remainBytes = (uint)((bootBuffer.Buffer.Length + xipFlashBuffer.Length) % (uint)0x1000);
                            // Pads with 0xFF from the end of XIP to the next 4 KiB boundary.
                            // Example: boot plus XIP of 0x1D00 bytes gets 0x300 fill bytes, up to
                            // 0x2000.
                            if (remainBytes != 0)
                            {
                                var fillupSize = 0x1000 - remainBytes;
                                for (int index = 0; index < fillupSize; index++)
                                {
                                    getData[0].Data[bootBuffer.Buffer.Length + xipFlashBuffer.Length + index] = 0xFF;
                                }
                            }
                            // The header gets the new XIP length and a start equal to the boot
                            // length. The XIP checksums come from the boot image.
                            Buffer.BlockCopy(BitConverter.GetBytes((uint)xipFlashBuffer.Length), 0, getData[0].Data, SPI_FLASH_XIP_LENGTH_ADDRESS, 4);
                            Buffer.BlockCopy(BitConverter.GetBytes((uint)bootBuffer.Buffer.Length), 0, getData[0].Data, SPI_FLASH_XIP_START_ADDRESS, 4);
                            Buffer.BlockCopy(bootBuffer.Buffer.ToArray(), SPI_FLASH_XIP_FEATURE_ADDRESS, getData[0].Data, SPI_FLASH_XIP_FEATURE_ADDRESS, 3);
                            Buffer.BlockCopy(bootBuffer.Buffer.ToArray(), 973, getData[0].Data, 973, 3);
                            // The Data length, start and program checksum are written back from
                            // the device's own values, since the Data block is unchanged. Only the
                            // Data feature checksum comes from the boot image.
                            Buffer.BlockCopy(BitConverter.GetBytes(blockInfos[SPIFlashBlockType.Data].Length), 0, getData[0].Data, SPI_FLASH_DATA_LENGTH_ADDRESS, 4);
                            Buffer.BlockCopy(BitConverter.GetBytes(blockInfos[SPIFlashBlockType.Data].Start), 0, getData[0].Data, SPI_FLASH_DATA_START_ADDRESS, 4);
                            Buffer.BlockCopy(bootBuffer.Buffer.ToArray(), SPI_FLASH_DATA_FEATURE_ADDRESS, getData[0].Data, SPI_FLASH_DATA_FEATURE_ADDRESS, 3);
                            Buffer.BlockCopy(BitConverter.GetBytes(blockInfos[SPIFlashBlockType.Data].ProgramChecksum), 0, getData[0].Data, SPI_FLASH_DATA_PROGRAM_CHECKSUM_ADDRESS, 3);
                            Buffer.BlockCopy(bootBuffer.Buffer.ToArray(), SPI_FLASH_MAX_ROM_SIZE_ADDRESS, getData[0].Data, SPI_FLASH_MAX_ROM_SIZE_ADDRESS, 2);
                        }
                    }
                    else if (loadBinFlag == (SPIFlashBlockType.XIP | SPIFlashBlockType.Data) && binBlockFlag == SPIFlashBlockType.Data)
                    {
                        // Both blocks exist and only Data changed, so the new Data block is
                        // written at the 4 KiB-rounded end of the existing XIP block, which is
                        // left untouched.
                        var Address = blockInfos[SPIFlashBlockType.XIP].Start + blockInfos[SPIFlashBlockType.XIP].Length;
                        if (Address % 0x1000 != 0)
                        {
                            Address += 0x1000 - (Address % 0x1000);
                        }
                        // The SPI data buffer depends on its start address. It is built again for
                        // this Address unless it already carries the same StartAddress.
                        if (dataFlashBuffer.Length != 0 && (spiOut?.Buffer is not IOffsetBuffer spiStartAddress || spiStartAddress.StartAddress != Address))
                        {
                            spiOut?.Buffer?.Dispose();
                            spiOut = bin.GetEvBuffer(ev.Id, new NX_SpiDataConfig((int)Address));
                            if (!spiOut.Ok)
                            {
                                return CreateDeviceResult(spiOut, ChipInformationService.EV_FDB_HardwareName(ev.Family));
                            }
                            dataFlashBuffer = spiOut.Buffer.ToArray();
                        }
                        int romSize;
                        // Evk_Nx1_Gl2_Normal_I2c has a tighter limit. For revision 26 or earlier
                        // it is ROM minus NX1_PROGRAM_MAX_SIZE; for later revisions it is half the
                        // ROM, e.g. ROM 0x800000 gives 0x400000.
                        if (ev.Id == EvId.Evk_Nx1_Gl2_Normal_I2c)
                        {
                            romSize = (int)ev.Revision <= 26 ? uploadSpiFlash.ROM - NX1_PROGRAM_MAX_SIZE : uploadSpiFlash.ROM / 2;
                            var maxSize = Address + dataFlashBuffer.Length;
                            if (maxSize > romSize)
                            {
                                // An image that fits the whole ROM but not the reduced limit gives
                                // RESERVED_BOOTLOADING, together with a recommended flash size in
                                // Mb that counts the reserved program area. Any other overflow
                                // gives BIN_FILE_OVER_SIZE.
                                if ((int)ev.Revision <= 26 && maxSize <= uploadSpiFlash.ROM)
                                {
                                    return CreateDeviceResult(MessageCode.RESERVED_BOOTLOADING, new string[] { $"{RecommendedSPIFlash(maxSize + ((int)ev.Revision <= 26 ? NX1_PROGRAM_MAX_SIZE : 0))}Mb" }, false);
                                }
                                else
                                {
                                    return CreateDeviceResult(MessageCode.BIN_FILE_OVER_SIZE, default, false);
                                }
                            }
                        }
                        else
                        {
                            romSize = uploadSpiFlash.ROM;
                            if (Address + dataFlashBuffer.Length > romSize)
                            {
                                return CreateDeviceResult(MessageCode.BIN_FILE_OVER_SIZE, default, false);
                            }
                        }
                        // Block 0 is always read for the header. If Address falls partway into a
                        // later block, the bytes before Address in that block are read too.
                        // Example: Address = 3*BLOCK_SIZE+0x200 reads 0x200 bytes from block 3.
                        List<DataInfomation> getList = [new DataInfomation(Device.Command.BLOCK_SIZE, 0)];
                        if (Address % Device.Command.BLOCK_SIZE != 0 && (ushort)(Address / Device.Command.BLOCK_SIZE) != 0)
                        {
                            getList.Add(new((int)(Address % Device.Command.BLOCK_SIZE), (ushort)(Address / Device.Command.BLOCK_SIZE)));
                        }
                        if (!Device.Command.UploadData(commandId, [.. getList], out getData, null))
                        {
                            return CreateDeviceResult(MessageCode.READ_FAIL, default, false);
                        }
                        // The Data length and start in block 0 are changed to the new Data size
                        // and Address.
                        var sector0Buffer = getData[0];
                        Buffer.BlockCopy(BitConverter.GetBytes((uint)dataFlashBuffer.Length), 0, sector0Buffer.Data, SPI_FLASH_DATA_LENGTH_ADDRESS, 4);
                        Buffer.BlockCopy(BitConverter.GetBytes(Address), 0, sector0Buffer.Data, SPI_FLASH_DATA_START_ADDRESS, 4);
                        DataBuffer? sector1Buffer = default;
                        // Builds the buffer that carries Data. For an unaligned Address in a later
                        // block, the read prefix is joined with Data. When Address lies inside
                        // block 0, block 0 is extended to Address+Data. For an aligned Address,
                        // Data starts its own block.
                        if (Address % Device.Command.BLOCK_SIZE != 0)
                        {
                            if ((ushort)(Address / Device.Command.BLOCK_SIZE) != 0)
                            {
                                var sector1 = new byte[getData[1].Data.Length + dataFlashBuffer.Length];
                                Buffer.BlockCopy(getData[1].Data, 0, sector1, 0, getData[1].Data.Length);
                                Buffer.BlockCopy(dataFlashBuffer, 0, sector1, getData[1].Data.Length, dataFlashBuffer.Length);
                                sector1Buffer = new(sector1, (ushort)(Address / Device.Command.BLOCK_SIZE));
                            }
                            else
                            {
                                var sector0 = new byte[Address + dataFlashBuffer.Length];
                                Buffer.BlockCopy(sector0Buffer.Data, 0, sector0, 0, (int)Address);
                                Buffer.BlockCopy(dataFlashBuffer, 0, sector0, (int)Address, dataFlashBuffer.Length);
                                sector0Buffer = new(sector0, 0);
                            }
                        }
                        else
                        {
                            sector1Buffer = new(dataFlashBuffer, (ushort)(Address / Device.Command.BLOCK_SIZE));
                        }
                        // The list holds block 0 and, if needed, a second buffer that starts at
                        // the Data block. Erase, write and verify all use this list.
                        getData = sector1Buffer != default ? [sector0Buffer, sector1Buffer] : [sector0Buffer];
                        // Block 0 gets the max ROM size, the 8 password bytes, the low 5 bits of
                        // the option flag and the Data feature checksum from the boot image, as on
                        // the full-rebuild path.
                        Buffer.BlockCopy(bootBuffer.Buffer.ToArray(), SPI_FLASH_MAX_ROM_SIZE_ADDRESS, getData[0].Data, SPI_FLASH_MAX_ROM_SIZE_ADDRESS, 2);
                        Buffer.BlockCopy(bootBuffer.Buffer.ToArray(), SPI_FLASH_PROJECT_PASSWORD_ADDRESS, getData[0].Data, SPI_FLASH_PROJECT_PASSWORD_ADDRESS, 8);
                        getData[0].Data[SPI_FLASH_OPTION_FLAG_ADDRESS] &= 0xe0;
                        getData[0].Data[SPI_FLASH_OPTION_FLAG_ADDRESS] = (byte)(bootBuffer.Buffer[SPI_FLASH_OPTION_FLAG_ADDRESS] & 0x1f);
                        Buffer.BlockCopy(bootBuffer.Buffer.ToArray(), SPI_FLASH_DATA_FEATURE_ADDRESS, getData[0].Data, SPI_FLASH_DATA_FEATURE_ADDRESS, 3);
                        // The Data program checksum is the 24-bit sum of every Data byte except
                        // the four at Length-16 through Length-13. Example: for 20 bytes, indices
                        // 4-7 are left out. Only its low 3 bytes are written.
                        Buffer.BlockCopy(BitConverter.GetBytes(dataFlashBuffer.Where((t, index) => index < dataFlashBuffer.Length - 16 || index > dataFlashBuffer.Length - 13).Aggregate((uint)0, (current, t) => (uint)(current + t)) & 0xFFFFFF), 0, getData[0].Data, SPI_FLASH_DATA_PROGRAM_CHECKSUM_ADDRESS, 3);
                    }
                }
            }
            r = Cancel(cancellationToken);
            if (r != default)
            {
                return r;
            }
            // Full rebuild: a single buffer from address 0 holding the boot header, the XIP block
            // padded to 4 KiB, and then the Data block.
            if (!isProtectBootLoad || isNeedAdjust)
            {
                // Data begins straight after boot plus XIP, rounded up to 4 KiB only when an XIP
                // block is present. With no XIP it starts right after the boot image.
                var nowAddress = bootBuffer.Buffer.Length + xipFlashBuffer.Length;
                if (xipFlashBuffer.Length != 0 && (bootBuffer.Buffer.Length + xipFlashBuffer.Length) % 0x1000 != 0)
                {
                    nowAddress += 0x1000 - ((bootBuffer.Buffer.Length + xipFlashBuffer.Length) % 0x1000);
                }
                // Rebuilds the SPI data buffer for the computed start address unless it already
                // carries that StartAddress, the same rule as at 292.
                if (dataFlashBuffer.Length != 0 && (spiOut?.Buffer is not IOffsetBuffer spiStartAddress || spiStartAddress.StartAddress != nowAddress))
                {
                    spiOut?.Buffer?.Dispose();
                    spiOut = bin.GetEvBuffer(ev.Id, new NX_SpiDataConfig((int)nowAddress));
                    if (!spiOut.Ok)
                    {
                        return CreateDeviceResult(spiOut, ChipInformationService.EV_FDB_HardwareName(ev.Family));
                    }
                    dataFlashBuffer = spiOut.Buffer.ToArray();
                }
                if (dataFlashBuffer.Length != 0)
                {
                    nowAddress += dataFlashBuffer.Length;
                }
                // The buffer size is the whole image length, so the size limits below apply to the
                // full image.
                getData = [new(nowAddress, 0)];
                // Same limits and messages as at 303-325, applied to the whole image length.
                if (ev.Id == EvId.Evk_Nx1_Gl2_Normal_I2c)
                {
                    var romSize = (int)ev.Revision <= 26 ? uploadSpiFlash.ROM - NX1_PROGRAM_MAX_SIZE : uploadSpiFlash.ROM / 2;
                    var maxSize = getData[0].Data.Length;
                    if (maxSize > romSize)
                    {
                        if ((int)ev.Revision <= 26 && maxSize <= uploadSpiFlash.ROM)
                        {
                            return CreateDeviceResult(MessageCode.RESERVED_BOOTLOADING, new string[] { $"{RecommendedSPIFlash(maxSize + ((int)ev.Revision <= 26 ? NX1_PROGRAM_MAX_SIZE : 0))}Mb" }, false);
                        }
                        else
                        {
                            return CreateDeviceResult(MessageCode.BIN_FILE_OVER_SIZE, default, false);
                        }
                    }
                }
                else
                {
                    var romSize = uploadSpiFlash.ROM;
                    if (getData[0].Data.Length > romSize)
                    {
                        return CreateDeviceResult(MessageCode.BIN_FILE_OVER_SIZE, default, false);
                    }
                }
                // When the Program fields are zero, only 0x1C bytes from the ID address onward
                // come from the boot image. Otherwise the boot prefix and the kept Program length
                // and start are written, as at 254.
                if (blockInfos[SPIFlashBlockType.Program].Length == 0)
                {
                    Buffer.BlockCopy(bootBuffer.Buffer.ToArray(), SPI_FLASH_ID_ADDRESS, getData[0].Data, SPI_FLASH_ID_ADDRESS, 0x1C);
                }
                else
                {
                    Buffer.BlockCopy(bootBuffer.Buffer.ToArray(), 0, getData[0].Data, 0, SPI_FLASH_PROGRAM_LENGTH_ADDRESS);
                    Buffer.BlockCopy(BitConverter.GetBytes(blockInfos[SPIFlashBlockType.Program].Length), 0, getData[0].Data, SPI_FLASH_PROGRAM_LENGTH_ADDRESS, 4);
                    Buffer.BlockCopy(BitConverter.GetBytes(blockInfos[SPIFlashBlockType.Program].Start), 0, getData[0].Data, SPI_FLASH_PROGRAM_START_ADDRESS, 4);
                }
                // XIP is placed right after the boot image and padded with 0xFF to the next 4 KiB.
                // Its length, start and checksums are then written into the header.
                if (xipFlashBuffer.Length != 0)
                {
                    Buffer.BlockCopy(xipFlashBuffer.ToArray(), 0, getData[0].Data, (int)bootBuffer.Buffer.Length, xipFlashBuffer.Length);
                    var remainBytes = (uint)((bootBuffer.Buffer.Length + xipFlashBuffer.Length) % 0x1000);
                    if (remainBytes != 0)
                    {
                        var fillupSize = 0x1000 - remainBytes;
                        for (int index = 0; index < fillupSize; index++)
                        {
                            getData[0].Data[bootBuffer.Buffer.Length + xipFlashBuffer.Length + index] = 0xFF;
                        }
                    }
                    Buffer.BlockCopy(BitConverter.GetBytes((uint)xipFlashBuffer.Length), 0, getData[0].Data, SPI_FLASH_XIP_LENGTH_ADDRESS, 4);
                    Buffer.BlockCopy(BitConverter.GetBytes((uint)bootBuffer.Buffer.Length), 0, getData[0].Data, SPI_FLASH_XIP_START_ADDRESS, 4);
                    Buffer.BlockCopy(bootBuffer.Buffer.ToArray(), SPI_FLASH_XIP_FEATURE_ADDRESS, getData[0].Data, SPI_FLASH_XIP_FEATURE_ADDRESS, 3);
                    Buffer.BlockCopy(bootBuffer.Buffer.ToArray(), 973, getData[0].Data, 973, 3);
                }
                if (dataFlashBuffer.Length != 0)
                {
                    // Same address as nowAddress before the Data length was added, so Data is
                    // written exactly where its buffer was built to start.
                    var dataAddress = bootBuffer.Buffer.Length + xipFlashBuffer.Length;
                    if (xipFlashBuffer.Length != 0 && (bootBuffer.Buffer.Length + xipFlashBuffer.Length) % 0x1000 != 0)
                    {
                        dataAddress += 0x1000 - ((bootBuffer.Buffer.Length + xipFlashBuffer.Length) % 0x1000);
                    }
                    Buffer.BlockCopy(dataFlashBuffer.ToArray(), 0, getData[0].Data, (int)dataAddress, dataFlashBuffer.Length);
                    Buffer.BlockCopy(BitConverter.GetBytes(dataFlashBuffer.Length), 0, getData[0].Data, SPI_FLASH_DATA_LENGTH_ADDRESS, 4);
                    Buffer.BlockCopy(BitConverter.GetBytes(dataAddress), 0, getData[0].Data, SPI_FLASH_DATA_START_ADDRESS, 4);
                    Buffer.BlockCopy(bootBuffer.Buffer.ToArray(), SPI_FLASH_DATA_FEATURE_ADDRESS, getData[0].Data, SPI_FLASH_DATA_FEATURE_ADDRESS, 3);
                    // The same 24-bit program checksum as at 367, computed over the new Data
                    // block.
                    Buffer.BlockCopy(BitConverter.GetBytes(dataFlashBuffer.Where((t, index) => index < dataFlashBuffer.Length - 16 || index > dataFlashBuffer.Length - 13).Aggregate((uint)0, (current, t) => (uint)(current + t)) & 0xFFFFFF), 0, getData[0].Data, SPI_FLASH_DATA_PROGRAM_CHECKSUM_ADDRESS, 3);
                }
                // These header fields come from the boot image whatever blocks are present, and
                // only the low 5 option-flag bits are taken from it.
                Buffer.BlockCopy(bootBuffer.Buffer.ToArray(), SPI_FLASH_MAX_ROM_SIZE_ADDRESS, getData[0].Data, SPI_FLASH_MAX_ROM_SIZE_ADDRESS, 2);
                Buffer.BlockCopy(bootBuffer.Buffer.ToArray(), SPI_FLASH_PROJECT_PASSWORD_ADDRESS, getData[0].Data, SPI_FLASH_PROJECT_PASSWORD_ADDRESS, 8);
                getData[0].Data[SPI_FLASH_OPTION_FLAG_ADDRESS] &= 0xe0;
                getData[0].Data[SPI_FLASH_OPTION_FLAG_ADDRESS] = (byte)(bootBuffer.Buffer[SPI_FLASH_OPTION_FLAG_ADDRESS] & 0x1f);
            }
            r = Cancel(cancellationToken);
            if (r != default)
            {
                return r;
            }
            // Erases every buffer's range before writing it, with erase progress mapped to 0-30
            // and write progress to 31-60.
            if (isUpdateMaxRom)
            {
                //memory erase
                var eraseList = new DataInfomation[getData.Length];
                for (int i = 0; i < getData.Length; i++)
                {
                    eraseList[i] = new(getData[i]);
                }
                var eraseInfoHandle = new USBProgressHandle(new RangeProgressHandler(handle, 0, 30), DownloadStatus.Erase);
                if (!Device.Command.EraseFlash(commandId, eraseList, eraseInfoHandle))
                {
                    return CreateDeviceResult(MessageCode.ERASE_FAIL, default, false);
                }

                //cancel
                if (cancellationToken.IsCancellationRequested)
                {
                    // Only the token is checked here, since EraseFlash is not given it.
                    return CreateDeviceResult(MessageCode.CANCEL, default, false);
                }
                //memory write
                var writeInfoHandle = new USBProgressHandle(new RangeProgressHandler(handle, 31, 60), DownloadStatus.Download);
                if (!Device.Command.DownloadData(commandId, getData, writeInfoHandle, cancellationToken))
                {
                    return CreateDeviceResult(cancellationToken.IsCancellationRequested ? MessageCode.CANCEL : MessageCode.WRITE_FAIL, default, false);
                }
            }
            else
            {
                // Nothing is erased. DownloadData is called with an empty list under the 0-60
                // progress range, and its return value is not checked.
                var writeInfoHandle = new USBProgressHandle(new RangeProgressHandler(handle, 0, 60), DownloadStatus.Download);
                Device.Command.DownloadData(commandId, [], writeInfoHandle, default);
            }
            r = Cancel(cancellationToken);
            if (r != default)
            {
                return r;
            }
            //verify
            var verifyHandle = new USBProgressHandle(new RangeProgressHandler(handle, 61, 98), DownloadStatus.Verify) { Max = 99 };
            if (!Device.Command.VerifyData(commandId, getData, verifyHandle, cancellationToken))
            {
                return CreateDeviceResult(cancellationToken.IsCancellationRequested ? MessageCode.CANCEL : MessageCode.VERIFY_ERROR, default, false);
            }
            // After verify, quad mode is switched off and then on, the output voltage is set, and
            // both resets must succeed before success is reported.
            Device.Command.QuadModeControl(false);
            Device.Command.QuadModeControl(true);
            if (!Device.Command.OutputVoltageControl(voltageType))
            {
                return CreateDeviceResult(MessageCode.SET_VOLTAGE_OUTPUT_FAIL, default, false);
            }
            if (!Device.Command.ResetEvChip())
            {
                return CreateDeviceResult(MessageCode.RESET_FAIL, default, false);
            }
            if (!Device.Command.SpecialResetEvChip())
            {
                return CreateDeviceResult(MessageCode.RESET_FAIL, default, false);
            }
            new USBProgressHandle(handle, DownloadStatus.Verify).ProgressChange(100);
            return CreateDeviceResult(MessageCode.DOWNLOAD_SUCCESS, default, true);
        }

        /// <summary>
        /// Reports whether the device flash matches the bin; it reads only and writes nothing. It
        /// returns MessageCode values directly, and progress goes to the device's own handler.
        /// </summary>
        public override MessageCode BinCompare(ChipFamily chipFamily, IBuffer buffer, Ev ev, IBinFile bin, int commandId)
        {
            if (!Device.Command.ResetEvChip())
            {
                return MessageCode.RESET_FAIL;
            }
            var verInfo = new USBProgressHandle((Device as absDeviceBase).Handle, DownloadStatus.Verify);
            verInfo.ProgressChange(0);
            // The flash description must come first, since its byte mode selects the boot image to
            // compare with.
            var r = Device.GetSPIFlash(chipFamily, buffer, bin, default, out var spiFlash);
            if (!r.Success)
            {
                return r.ErrorCode;
            }
            var bootBuffer = bin.GetEvBuffer(ev.Id, ev.Revision, new NX_BootConfig(spiFlash.ByteMode));
            if (!bootBuffer.Ok)
            {
                return MessageCode.READ_FAIL;
            }
            // As in Download, the header now on the device is read from block 0 with the boot
            // image's length.
            DataInfomation[] getInfo = [new((int)bootBuffer.Buffer.Length, 0)];
            if (!Device.Command.UploadData(commandId, getInfo, out var getData, null))
            {
                return MessageCode.READ_FAIL;
            }
            verInfo.ProgressChange(10);
            var xipFeatureBuffer = new byte[bootBuffer.Buffer.Length];
            Buffer.BlockCopy(getData[0].Data, 0, xipFeatureBuffer, 0, xipFeatureBuffer.Length);
            BinaryReader xipReader = new(new MemoryStream(xipFeatureBuffer));
            var xOut = bin.GetEvBuffer(ev.Id, new NX_XipConfig());
            var spiOut = bin.GetEvBuffer(ev.Id, new NX_SpiDataConfig(0));
            if (!xOut.Ok || !spiOut.Ok)
            {
                return MessageCode.READ_FAIL;
            }
            var blockInfos = Enum.GetValues(typeof(SPIFlashBlockType)).OfType<SPIFlashBlockType>().ToDictionary(type => type, type => new SPIFlashBlockInfo());
            // Unlike Download, no action filter applies here: each non-empty block in the bin is
            // checked.
            var dataFlashBuffer = spiOut.Buffer.Length != 0 ? spiOut.Buffer.ToArray() : [];
            var xipFlashBuffer = xOut.Buffer.Length != 0 ? xOut.Buffer.ToArray() : [];
            xipReader.BaseStream.Position = SPI_FLASH_ID_ADDRESS;
            var isProtectBootLoad = xipReader.ReadUInt32() == BitConverter.ToUInt32(bootBuffer.Buffer.ToArray(), SPI_FLASH_ID_ADDRESS);
            verInfo.ProgressChange(20);
            // A device whose ID field differs from the boot image's, or a bin with neither XIP nor
            // Data, can't match.
            if (!isProtectBootLoad || (dataFlashBuffer.Length == 0 && xipFlashBuffer.Length == 0))
            {
                return MessageCode.VERIFY_ERROR;
            }
            xipReader.BaseStream.Position = SPI_FLASH_DATA_LENGTH_ADDRESS;
            blockInfos[SPIFlashBlockType.Data].Length = xipReader.ReadUInt32();
            blockInfos[SPIFlashBlockType.Data].Start = xipReader.ReadUInt32();
            xipReader.BaseStream.Position = SPI_FLASH_XIP_LENGTH_ADDRESS;
            blockInfos[SPIFlashBlockType.XIP].Length = xipReader.ReadUInt32();
            blockInfos[SPIFlashBlockType.XIP].Start = xipReader.ReadUInt32();
            // For each block the bin holds, the device header must give a non-zero start and
            // length, and the length must equal the bin block's size.
            if (dataFlashBuffer.Length != 0 && (blockInfos[SPIFlashBlockType.Data].Length == 0 || blockInfos[SPIFlashBlockType.Data].Start == 0 || dataFlashBuffer.Length != blockInfos[SPIFlashBlockType.Data].Length))
            {
                return MessageCode.VERIFY_ERROR;
            }
            if (xipFlashBuffer.Length != 0 && (blockInfos[SPIFlashBlockType.XIP].Length == 0 || blockInfos[SPIFlashBlockType.XIP].Start == 0 || xipFlashBuffer.Length != blockInfos[SPIFlashBlockType.XIP].Length))
            {
                return MessageCode.VERIFY_ERROR;
            }
            verInfo.ProgressChange(30);
            // Data is read before XIP, and getDataIndex below follows that order. Each read covers
            // the block's length plus its offset inside the first block.
            List<DataInfomation> readList = [];
            if (dataFlashBuffer.Length != 0)
            {
                var datainfo = (int)(blockInfos[SPIFlashBlockType.Data].Length + (blockInfos[SPIFlashBlockType.Data].Start % Device.Command.BLOCK_SIZE));
                readList.Add(new DataInfomation(datainfo, (ushort)(blockInfos[SPIFlashBlockType.Data].Start / Device.Command.BLOCK_SIZE)));
            }
            if (xipFlashBuffer.Length != 0)
            {
                var datainfo = (int)(blockInfos[SPIFlashBlockType.XIP].Length + (blockInfos[SPIFlashBlockType.XIP].Start % Device.Command.BLOCK_SIZE));
                readList.Add(new DataInfomation(datainfo, (ushort)(blockInfos[SPIFlashBlockType.XIP].Start / Device.Command.BLOCK_SIZE)));
            }
            // Read progress is mapped to 31-94 of the verify progress.
            if (!Device.Command.UploadData(commandId, [.. readList], out var uds, new RangeProgressHandler(verInfo, 31, 94)) || uds.Length < 1)
            {
                return MessageCode.READ_FAIL;
            }
            // The header fields here are compared with the boot image in the same way Download
            // writes them: the 2-byte max ROM size, the 8 password bytes, and only the low 5 bits
            // of the option flag.
            xipReader.BaseStream.Position = SPI_FLASH_MAX_ROM_SIZE_ADDRESS;
            if (xipReader.ReadUInt16() != BitConverter.ToUInt16(bootBuffer.Buffer.ToArray(), SPI_FLASH_MAX_ROM_SIZE_ADDRESS))
            {
                return MessageCode.VERIFY_ERROR;
            }
            verInfo.ProgressChange(95);
            xipReader.BaseStream.Position = SPI_FLASH_PROJECT_PASSWORD_ADDRESS;
            for (int index = 0; index < 8; index++)
            {
                if (bootBuffer.Buffer[SPI_FLASH_PROJECT_PASSWORD_ADDRESS + index] != xipReader.ReadByte())
                {
                    return MessageCode.VERIFY_ERROR;
                }
            }
            verInfo.ProgressChange(96);
            xipReader.BaseStream.Position = SPI_FLASH_OPTION_FLAG_ADDRESS;
            if ((bootBuffer.Buffer[SPI_FLASH_OPTION_FLAG_ADDRESS] & 0x1f) != (xipReader.ReadByte() & 0x1f))
            {
                return MessageCode.VERIFY_ERROR;
            }
            verInfo.ProgressChange(97);
            byte[] tempData;
            // getDataIndex goes up only after a Data block is checked, so XIP uses entry 0 when
            // the bin has no Data.
            var getDataIndex = 0;
            if (dataFlashBuffer.Length != 0)
            {
                xipReader.BaseStream.Position = SPI_FLASH_DATA_FEATURE_ADDRESS;
                if ((xipReader.ReadUInt32() & 0xFFFFFF) != (BitConverter.ToUInt32(bootBuffer.Buffer.ToArray(), SPI_FLASH_DATA_FEATURE_ADDRESS) & 0xFFFFFF))
                {
                    return MessageCode.VERIFY_ERROR;
                }
                tempData = new byte[(int)blockInfos[SPIFlashBlockType.Data].Length];
                // Skips the offset of Start inside its first block, then compares byte by byte
                // with the bin block.
                Buffer.BlockCopy(uds[getDataIndex].Data, (int)(blockInfos[SPIFlashBlockType.Data].Start % Device.Command.BLOCK_SIZE), tempData, 0, tempData.Length);
                if (tempData.Length != dataFlashBuffer.Length || dataFlashBuffer.Where((t, idx) => t != tempData[idx]).Any())
                {
                    return MessageCode.VERIFY_ERROR;
                }
                getDataIndex++;
            }
            verInfo.ProgressChange(98);
            if (xipFlashBuffer.Length != 0)
            {
                // For XIP, the 24-bit fields at the XIP feature address and at offset 973 must
                // both equal the boot image's before the bytes are compared.
                xipReader.BaseStream.Position = SPI_FLASH_XIP_FEATURE_ADDRESS;
                if ((xipReader.ReadUInt32() & 0xFFFFFF) != (BitConverter.ToUInt32(bootBuffer.Buffer.ToArray(), SPI_FLASH_XIP_FEATURE_ADDRESS) & 0xFFFFFF))
                {
                    return MessageCode.VERIFY_ERROR;
                }
                xipReader.BaseStream.Position = 973;
                if ((xipReader.ReadUInt32() & 0xFFFFFF) != (BitConverter.ToUInt32(bootBuffer.Buffer.ToArray(), 973) & 0xFFFFFF))
                {
                    return MessageCode.VERIFY_ERROR;
                }
                tempData = new byte[(int)blockInfos[SPIFlashBlockType.XIP].Length];
                Buffer.BlockCopy(uds[getDataIndex].Data, (int)(blockInfos[SPIFlashBlockType.XIP].Start % Device.Command.BLOCK_SIZE), tempData, 0, tempData.Length);
                if (tempData.Length != xipFlashBuffer.Length || xipFlashBuffer.Where((t, idx) => t != tempData[idx]).Any())
                {
                    return MessageCode.VERIFY_ERROR;
                }
            }
            verInfo.ProgressChange(99);
            // The chip is reset once more after a full match before success is returned.
            if (!Device.Command.ResetEvChip())
            {
                return MessageCode.RESET_FAIL;
            }
            verInfo.ProgressChange(100);
            return MessageCode.SUCCESS;
        }

        /// <summary>
        /// Gives the smallest power-of-two flash size, from 0x800000 bytes upward, that holds
        /// romSize, in megabits (0x20000 bytes = 1 Mb). Example: 0x500000 gives 64, and 0xA00000
        /// grows to 0x1000000 and gives 128.
        /// </summary>
        private ulong RecommendedSPIFlash(long romSize)
        {
            var recommendSize = (ulong)0x800000;
            while ((ulong)romSize > recommendSize)
            {
                recommendSize *= 2;
            }
            return recommendSize / 0x20000;
        }
    }
}
