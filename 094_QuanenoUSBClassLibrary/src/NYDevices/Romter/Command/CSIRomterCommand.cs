/*
 * Drives a USB programmer over bulk transfers that start with a five-byte command header: an
 * opcode, a 24-bit little-endian length and a chip code. GetChipID or GetNY7ChipID asks the device
 * which chip is attached and stores its code in _chipID. Run, WriteData, VerifyData and UploadData
 * then put that code in their headers, and Run, WriteData and VerifyData send nothing while it
 * holds ERROR_CHIP. Payload follows the header in chunks: writes go in 4096-byte packets, and
 * reads come in packets of up to 65536 bytes whose total is given in a five-byte reply.
 * DownloadFirmware chains write, verify, upgrade and reset against the fixed chip code 0x60.
 */
using System.Threading;
using System.Collections.Generic;
using System;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary.NYDevices.Romter.Command
{
    internal class CSIRomterCommand
    {
        /// <summary>
        /// Chip code shared by every transfer. It is ERROR_CHIP (0x55) until a chip-ID query
        /// recognizes the device or DownloadFirmware forces 0x60, and it keeps that value for later
        /// calls.
        /// </summary>
        private int _chipID { get; set; } = CSIRomterConstant.ERROR_CHIP;

        public CSIRomterCommand(Quaneno.USBClassLibrary.USBClassBase.USBKernel kernel)
        {
            // DeviceStatus starts at Prepare; WriteData and VerifyData move it to Download and
            // Verify, and nothing in this class sets it back.
            DeviceStatus = DownloadStatus.Prepare;
            Kernel = kernel;
        }
        protected Quaneno.USBClassLibrary.USBClassBase.USBKernel Kernel { get; }

        public DownloadStatus DeviceStatus{get;set;}

        public virtual bool Run()
        {
            // Header for PLAY: only the opcode and the chip byte carry meaning, and the three
            // length bytes are filler.
            byte[] m_cPlay = new byte[CSIRomterConstant.FT_MSG_SIZE] { CSIRomterConstant.PLAY, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE, (byte)_chipID };//Play Data
            if (_chipID != CSIRomterConstant.ERROR_CHIP)
            {
                if (Kernel.DeviceWrite_BULK(m_cPlay, 5000))
                {
                    // A one-byte acknowledgement must arrive, but its value is not examined,
                    // unlike Reset, which requires 0x06.
                    if (Kernel.DeviceRead_BULK(1, out byte[] ack))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool Reset()
        {
            byte[] m_cPlay = new byte[CSIRomterConstant.FT_MSG_SIZE] { CSIRomterConstant.RESET, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE };
            if (Kernel.DeviceWrite_BULK(m_cPlay, 5000))
            {
                if (Kernel.DeviceRead_BULK(1, out byte[] ack))
                {
                    System.Threading.Thread.Sleep(130);
                    // Success only when the acknowledgement byte is 0x06; the pause runs before
                    // this check, whatever the byte is.
                    return ack[0] == 0x06;
                }
            }

            return false;
        }

        public int GetFirmwareVersion()
        {
            byte[] m_cFirmware = new byte[CSIRomterConstant.FT_MSG_SIZE] { CSIRomterConstant.FIRMWARE_VERSION, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE };
            if (Kernel.DeviceWrite_BULK(m_cFirmware, 5000))
            {
                // The reply is four bytes and the version is the last one; -1 means the write or
                // the read failed.
                if (Kernel.DeviceRead_BULK(4, out byte[] fireware))
                {
                    if (fireware[0] == 0x11 && fireware[1] == 0x01 && fireware[2] == 0x00)
                    {
                        return fireware[3];
                    }

                    return fireware[3];
                }
            }

            return -1;
        }
        public bool DownloadFirmware(byte[] firmware, IProgressHandler? handle)
        {
            // Firmware goes to chip code 0x60, which also replaces any detected chip for later
            // calls; the size limit is 65536 * 64 = 4194304 bytes, and data must be strictly
            // shorter.
            _chipID = 0x60;
            // Short-circuit chain: each step runs only if the previous one succeeded, so a verify
            // mismatch stops before the upgrade command and the device reset.
            return
            this.WriteData(firmware, null, CSIRomterConstant.MAX_PACKAGE_SIZE_READ*64, CancellationToken.None) &&
            this.VerifyData(firmware, null, CSIRomterConstant.MAX_PACKAGE_SIZE_READ * 64, CancellationToken.None) &&
            this.SetChangeFirmware() &&
            Kernel.ResetDevice();
        }

        public bool UploadData(out byte[] data)
        {
            // Reads whatever the current _chipID selects; for NY5P0 a Reset follows the read, and
            // its outcome does not change the returned result.
            var result = ReadData(_chipID, out data);
            if(_chipID == CSIRomterConstant.NY5P0){
                Reset();
            }
            return result;
        }

        public bool UploadFirmware(out byte[] data)
        {
            // Reads with the fixed chip code 0x60 instead of the detected chip.
            return ReadData(0x60, out data);
        }

        public bool GetNY7ChipID(out byte[] data)
        {
            // Sends the FIRMWARE_VERSION opcode and treats the four-byte reply as an identity:
            // only the prefix 07 00 3F marks an NY7P0, and anything else leaves ERROR_CHIP.
            byte[] m_cChipID = new byte[CSIRomterConstant.FT_MSG_SIZE] { CSIRomterConstant.FIRMWARE_VERSION, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE };
            _chipID = CSIRomterConstant.ERROR_CHIP;
            data = null;
            if (Kernel.DeviceWrite_BULK(m_cChipID, 5000))
            {
                if (Kernel.DeviceRead_BULK(4, out data))
                {
                    if (data[0] == 0x07 && data[1] == 0x00 && data[2] == 0x3F)
                    {
                        _chipID = CSIRomterConstant.NY7P0;
                    }
                    // The reply is reversed after the check, so callers see the bytes in the
                    // opposite order; true means the exchange worked, not that the chip was
                    // recognized.
                    Array.Reverse(data);
                    return true;
                }
            }
            return false;
        }

        public bool GetChipID(out byte[] data)
        {
            // Maps families reported by EvManager to chip codes; both CSI5 variants share NY4P0,
            // and any family not listed leaves _chipID at ERROR_CHIP.
            Dictionary<ChipFamily, int> curChipDic = new Dictionary<ChipFamily, int>(){ [ChipFamily.CSI7] = CSIRomterConstant.NY7P0,
                    [ChipFamily.CSI6_N2] = CSIRomterConstant.NY6P0,
                    [ChipFamily.CSI6_N1] = CSIRomterConstant.NY5P0,
                    [ChipFamily.CSI5_N2] = CSIRomterConstant.NY4P0,
                    [ChipFamily.CSI5_N1] = CSIRomterConstant.NY4P0,
                    [ChipFamily.CSI4_N2] = CSIRomterConstant.NY3P0,
                    [ChipFamily.CSI4_N1] = CSIRomterConstant.NY3P1,
                    [ChipFamily.CSI3_N2] = CSIRomterConstant.NY2P0 };
            byte[] m_cChipID = new byte[CSIRomterConstant.FT_MSG_SIZE] { CSIRomterConstant.CHIP_ID, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE };
            // Cleared first so that a failed or unrecognized query never leaves a chip code from
            // an earlier device.
            _chipID = CSIRomterConstant.ERROR_CHIP;
            data = null;
            if (Kernel.DeviceWrite_BULK(m_cChipID, 5000))
            {
                if (Kernel.DeviceRead_BULK(4, out data))
                {
                    // The four reply bytes are reversed before the lookup and stay reversed in
                    // data for the caller; true is returned even when the family is not in the
                    // map.
                    Array.Reverse(data);
                    var result = EvManager.GetEv(data[0], data[1], data[2], data[3]);
                    if (curChipDic.ContainsKey(result.Family))
                    {
                        _chipID = curChipDic[result.Family];
                    }
                    return true;

                }
            }
            return false;
        }

        public virtual bool VerifyData(byte[] data, IProgressHandler? handle, int maxSize, CancellationToken cancellationToken)
        {
            DeviceStatus = DownloadStatus.Verify;

            // Requires a detected chip and data shorter than maxSize. The header then carries
            // data.Length in bytes 1-3, low byte first: for example, 70000 = 0x011170 gives 0x70,
            // 0x11, 0x01.
            if (_chipID != CSIRomterConstant.ERROR_CHIP && data is not null && data.Length < maxSize)
            {
                byte[] m_cWrCmd = new byte[CSIRomterConstant.FT_MSG_SIZE] { CSIRomterConstant.READ, (byte)(data.Length & 0xFF),
                    (byte)((data.Length & 0xFF00) >> 8), (byte)((data.Length & 0xFF0000) >> 16), (byte)_chipID };
                // Cancellation is checked only once, before the header goes out; a transfer that
                // has started runs to its end.
                if (cancellationToken.IsCancellationRequested)
                {
                    return false;
                }

                if (Kernel.DeviceWrite_BULK(m_cWrCmd, 5000))
                {
                    if (Kernel.DeviceRead_BULK(5, out byte[] ack))
                    {
                        bool bError = false;
                        bool bResult = true;
                        // The device reports the byte count it will send in ack bytes 1-3,
                        // little-endian, and chunk count p rounds up. For example, size 73728
                        // gives n = 1 and a remainder of 8192, so p = 2, reading 65536 bytes and
                        // then 8192.
                        int size = ack[1] & 0xFF | ((ack[2] << 8) & 0xFF00) | ((ack[3] << 16) & 0xFF0000);
                        int n = (size / CSIRomterConstant.MAX_PACKAGE_SIZE_READ);
                        int p = n + ((size % CSIRomterConstant.MAX_PACKAGE_SIZE_READ) > 0 ? 1 : 0);

                        int i = 0;
                        while ((i < p) && bResult)
                        {
                            int pos = CSIRomterConstant.MAX_PACKAGE_SIZE_READ * i++;
                            int readCount = CSIRomterConstant.MAX_PACKAGE_SIZE_READ;
                            if (i >= p)
                            {
                                readCount = size - pos;
                            }
                            bResult = Kernel.DeviceRead_BULK((uint)readCount, out ack);
                            for (int j = 0; (j < ack.Length) && bResult; ++j)
                            {
                                // For chip 0x60, indices 0xE000 through 0xE003 of each received
                                // chunk are not compared.
                                if (!(_chipID == 0x60 && j >= 0xE000 && j <= 0xE003))
                                {
                                    // A mismatch sets bError, but the loop keeps reading so that
                                    // all announced chunks are drained; only a failed read stops
                                    // it early.
                                    if (ack[j] != data[j + pos])
                                    {
                                        bError = true;
                                    }
                                }
                            }
                            if (handle is not null)
                            {
                                // Progress is chunks done over total chunks: with p = 3 it reports
                                // 33, 66 and 100.
                                handle.ProgressChange(i * 100 / p);
                            }
                        }
                        return !bError && bResult;

                    }
                }
            }
            return false;
        }

        public virtual bool WriteData(byte[] data, IProgressHandler? handle, int maxSize, CancellationToken cancellationToken)
        {
            DeviceStatus = DownloadStatus.Download;
            if (_chipID != CSIRomterConstant.ERROR_CHIP && data is not null && data.Length < maxSize)
            {
                // Same header layout as VerifyData but with the WRITE opcode; no reply is read
                // before the payload follows.
                byte[] m_cWrCmd = new byte[CSIRomterConstant.FT_MSG_SIZE] { CSIRomterConstant.WRITE, (byte)(data.Length & 0xFF),
                    (byte)((data.Length & 0xFF00) >> 8), (byte)((data.Length & 0xFF0000) >> 16), (byte)_chipID };


                if (cancellationToken.IsCancellationRequested)
                {
                    return false;
                }
                if (Kernel.DeviceWrite_BULK(m_cWrCmd, 5000))
                {
                    bool bResult = true;
                    // Payload goes out in 4096-byte packets with a shorter last one: 10000 bytes
                    // gives n = 2, p = 3 and packets of 4096, 4096 and 1808.
                    int n = (data.Length / CSIRomterConstant.MAX_PACKAGE_SIZE_WRITE);
                    int p = n + ((data.Length % CSIRomterConstant.MAX_PACKAGE_SIZE_WRITE) > 0 ? 1 : 0);


                    int i = 0;
                    while ((i < p) && bResult)
                    {
                        int pos = CSIRomterConstant.MAX_PACKAGE_SIZE_WRITE * i++;
                        int writeCount = CSIRomterConstant.MAX_PACKAGE_SIZE_WRITE;
                        if (i >= p)
                        {
                            writeCount = data.Length - pos;
                        }

                        // Each packet is copied into its own array because the write call here
                        // takes only an array and a timeout.
                        byte[] writed = new byte[writeCount];
                        Array.Copy(data, pos, writed, 0, writeCount);
                        bResult = Kernel.DeviceWrite_BULK(writed, 5000);

                        if (handle is not null)
                        {
                            handle.ProgressChange(i * 100 / p);
                        }
                    }
                    // i == p holds only when every packet was sent; empty data gives p = 0 and
                    // returns true after just the header.
                    return (bResult && i == p);
                }
            }
            return false;
        }


        public bool ReadData(int chip, out byte[] data)
        {
            // The read header carries no length, only the chip byte; the device answers with the
            // size, which is decoded and chunked as in VerifyData.
            byte[] m_cRdCmd = new byte[CSIRomterConstant.FT_MSG_SIZE] { CSIRomterConstant.READ, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE, (byte)chip };
            if (Kernel.DeviceWrite_BULK(m_cRdCmd, 5000))
            {
                if (Kernel.DeviceRead_BULK(5, out byte[] ack))
                {
                    bool bResult = true;
                    int size = ack[1] & 0xFF | ((ack[2] << 8) & 0xFF00) | ((ack[3] << 16) & 0xFF0000);

                    int n = size / CSIRomterConstant.MAX_PACKAGE_SIZE_READ + ((size % CSIRomterConstant.MAX_PACKAGE_SIZE_READ) > 0 ? 1 : 0);
                    int i = 0;
                    // The buffer is sized from the count the device announces, and each chunk is
                    // copied in at its offset pos; a size of 0 yields an empty array and true.
                    data = new byte[size];
                    while ((i < n) && bResult)
                    {
                        int pos = CSIRomterConstant.MAX_PACKAGE_SIZE_READ * i++;
                        int readCount = CSIRomterConstant.MAX_PACKAGE_SIZE_READ;
                        if (i >= n)
                        {
                            readCount = size - pos;
                        }
                        bResult = Kernel.DeviceRead_BULK((uint)readCount, out ack);

                        for (int j = 0; (j < ack.Length) && bResult; ++j)
                        {
                            data[j + pos] = ack[j];
                        }

                    }
                    return bResult;
                }
            }
            // data is null only when the header write or the size reply fails.
            data = null;
            return false;
        }

        private bool SetChangeFirmware()
        {
            // Sends UPGRADE_FIRMWARE without reading an acknowledgement, so success means only
            // that the write went through.
            byte[] m_cPlay = new byte[CSIRomterConstant.FT_MSG_SIZE] { CSIRomterConstant.UPGRADE_FIRMWARE, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE };
            if (Kernel.DeviceWrite_BULK(m_cPlay, 5000))
            {
                return true;
            }
            return false;
        }

        internal virtual bool GetSPIID(out byte[] buf)
        {
            // This command array is six bytes long, one more than FT_MSG_SIZE, and the four-byte
            // reply is returned as received, without reversal.
            byte[] m_cDw = new byte[] { CSIRomterConstant.SPI_ID, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE, CSIRomterConstant.DONT_CARE };
            buf = null;
            if (Kernel.DeviceWrite_BULK(m_cDw, 5000) && Kernel.DeviceRead_BULK(4, out buf))
            {
                return true;
            }
            return false;
        }

        public virtual bool EraseFlash(uint length, IProgressHandler? handle)
        {
            // Returns false for every input; derived classes can override it.
            return false;
        }
    }

}
