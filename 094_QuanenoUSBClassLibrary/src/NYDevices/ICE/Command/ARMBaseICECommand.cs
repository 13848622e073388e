/*
 * Speaks a USB bulk-transfer debugging protocol to an ARM-based in-circuit emulator. Most requests
 * are 5-byte frames holding an opcode, a 24-bit little-endian address and one parameter byte. They
 * are answered either by 5-byte replies whose byte 4 holds the result, or by 64-byte replies
 * carrying 60 data bytes from byte 4. The abstract base builds these frames for run control,
 * breakpoints, register and memory reads, program writes, firmware download and LCD probing; the
 * subclasses supply chip-specific register layouts, LCD areas and verification. Read only works
 * after a successful Write, because it reuses the stored download length, and a shared lock keeps
 * Reset, Pause and ResetAndRun from interleaving with an LCD probe read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.Util;

namespace Quaneno.USBClassLibrary.NYDevices.ICE.Command
{
    /// <summary>
    /// Holds the device kernel, the chip code used by the parameterless Read and Write, the LCD
    /// probe size chosen by EnableLcdProbe, and the length of the last successful Write.
    /// </summary>
    abstract class ARMBaseICECommand : IICECommand
    {
        /// <summary>
        /// Size of a control frame; WriteFirmware also uses it to place the payload after its six
        /// header bytes.
        /// </summary>
        protected const int CommandProtocolLength = 5;
        /// <summary>
        /// Size of a bulk data frame, sent or received: four header bytes followed by payload.
        /// </summary>
        protected const int DataProtocolLength = 64;
        /// <summary>
        /// Index of the result byte in a 5-byte reply and of the first payload byte in a 64-byte
        /// frame.
        /// </summary>
        private const int ResultLocation = 4;
        /// <summary>
        /// Payload bytes per 64-byte frame, 64 - 4 = 60; every chunked read and Write advances by
        /// this amount.
        /// </summary>
        protected const int DataOffset = DataProtocolLength - ResultLocation;

        /// <summary>
        /// Prefix that GetChipId requires at the start of the chip-ID reply before it returns the
        /// four bytes after it.
        /// </summary>
        private static readonly byte[] CheckNumber = { 0x5A, 0xA5, 0x73, 0x37 };

        private const int MaxLcdDataSize = 96;

        protected bool _commandExecuting;
        protected USBKernel kernel;
        private readonly int _chipID;
        private LcdMemorySize _currentLcdSize = LcdMemorySize.Unknown;

        /// <summary>
        /// SRAM byte count that ReadRegister reads for each chip code; a code without an entry
        /// makes ReadRegister fail.
        /// </summary>
        private readonly Dictionary<int, int> ChipCodeSramSizeMapping = new Dictionary<int, int>
        {
            {0x801, 1024},
            {0x802, 4096},
            {0x803, 3968}
        };

        /// <summary>
        /// Starting SRAM address for each chip code; every listed code starts at zero.
        /// </summary>
        private readonly Dictionary<int, int> ChipCodeSramStartAddressMapping = new Dictionary<int, int>
        {
            {0x801, 0x00},
            {0x802, 0x00},
            {0x803, 0x00}
        };

        /// <summary>
        /// Number of LCD bytes ReadLcdProbeData returns for each probe size; Unknown has no entry.
        /// </summary>
        private readonly Dictionary<LcdMemorySize, int> LcdSizeEnumValueMapping = new Dictionary<LcdMemorySize, int>
        {
            {LcdMemorySize.Bytes12, 0x0C},
            {LcdMemorySize.Bytes24, 0x18},
            {LcdMemorySize.Bytes40, 0x28},
            {LcdMemorySize.Bytes60, 0x3C},
            {LcdMemorySize.Bytes84, 0x54},
            {LcdMemorySize.Bytes96, 0x60}
        };

        /// <summary>
        /// 30 × 1024 = 30720 bytes; WriteFirmware refuses images of this length or more, and
        /// VerifyFirmware compares at most this many.
        /// </summary>
        protected const int MaxFirmwareLength = 30 * 1024;

        /// <summary>
        /// Holds -1 until a Write succeeds; Read allocates and reads back exactly this many bytes.
        /// </summary>
        protected int _prevDownloadLength = -1;

        protected ARMBaseICECommand(USBKernel kernel, int chipID)
        {
            this.kernel = kernel;
            _chipID = chipID;
        }

        public abstract bool ReadLcdRam(out byte[] lcdRam);

        /// <summary>
        /// Asks for the sleep state first and reports Sleep without a further query. Otherwise it
        /// sends opcode 0x0F and reports Running when reply byte 4 is 1, and Pause for any other
        /// value. Returns false without contacting the device while an LCD probe read has
        /// _commandExecuting raised.
        /// </summary>
        public virtual bool GetICStatus(out DeviceStatus status)
        {
            status = DeviceStatus.Unknow;
            if (_commandExecuting)
                return false;
            if (!CheckSleepStatus(out status))
                return false;
            if (status == DeviceStatus.Sleep)
            {
                return true;
            }

            byte[] command = { 0x0F, 0x00, 0x00, 0x00, 0x00 };
            if (kernel.DeviceWrite_BULK(command, 5000) && kernel.DeviceRead_BULK(0x5, out byte[] receive))
            {
                status = DeviceStatus.Running;
                if (receive[4] != 0x01)
                {
                    status = DeviceStatus.Pause;
                }

                return true;
            }
            status = DeviceStatus.Unknow;
            return false;
        }

        /// <summary>
        /// Opcode 0x17 has the opposite sense to GetICStatus: a zero byte 4 means Running and any
        /// non-zero value means Pause. It is also skipped while an LCD probe read runs.
        /// </summary>
        public bool GetIcPauseStatus(out DeviceStatus status)
        {
            status = DeviceStatus.Unknow;
            if (_commandExecuting)
                return false;
            byte[] command = { 0x17, 0x00, 0x00, 0x00, 0x00 };
            if (kernel.DeviceWrite_BULK(command, 5000) && kernel.DeviceRead_BULK(0x5, out byte[] receive))
            {
                status = DeviceStatus.Running;
                if (receive[4] != 0x00)
                {
                    status = DeviceStatus.Pause;
                }
                return true;
            }
            status = DeviceStatus.Unknow;
            return false;
        }

        /// <summary>
        /// Reads one byte at a 24-bit address with opcode 0x0B; the value comes from reply byte 4
        /// and is 0xFF when the exchange fails.
        /// </summary>
        public bool ReadSfr(int sfrAddress, out byte value)
        {
            byte[] command = { 0x0B, (byte)(sfrAddress & 0xFF), (byte)((sfrAddress >> 0x08) & 0xFF), (byte)((sfrAddress >> 0x10) & 0xFF), 0x00 };
            if (kernel.DeviceWrite_BULK(command, 5000)
                && kernel.DeviceRead_BULK(0x5, out byte[] bytes))
            {
                value = bytes[4];
                return true;
            }
            value = 0xFF;
            return false;
        }

        /// <summary>
        /// Returns the 60 payload bytes (reply bytes 4 to 63) of one 64-byte reply, starting at the
        /// address. ReadRegister and ReadLcdRam build longer reads from repeated calls.
        /// </summary>
        public virtual bool FastReadSfr(int sfrAddress, out byte[] values)
        {
            byte[] command = { 0x11, (byte)(sfrAddress & 0xFF), (byte)((sfrAddress >> 0x08) & 0xFF), (byte)((sfrAddress >> 0x10) & 0xFF), 0x00 };
            values = null;
            if (kernel.DeviceWrite_BULK(command, 5000) && kernel.DeviceRead_BULK(64, out byte[] receive))
            {
                values = new byte[DataOffset];
                int j = 0;
                for (int i = ResultLocation; i < DataProtocolLength; ++i)
                {
                    values[j++] = receive[i];
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports Sleep when reply byte 4 is 1 and Pause for any other value, so it only separates
        /// sleeping from not sleeping; GetICStatus sends its own query to tell Running from Pause.
        /// </summary>
        public virtual bool CheckSleepStatus(out DeviceStatus status)
        {
            byte[] command = { 0x10, 0x00, 0x00, 0x00, 0x00 };
            if (kernel.DeviceWrite_BULK(command, 5000)
                && kernel.DeviceRead_BULK(0x5, out byte[] bytes, 200))
            {
                status = bytes[4] == 0x01 ? DeviceStatus.Sleep : DeviceStatus.Pause;
                return true;
            }
            status = DeviceStatus.Unknow;
            return false;
        }

        public virtual bool GetFirmwareVersion(out int firmwareVersion)
        {
            throw new NotImplementedException();
        }

        public virtual bool GetFpgaVersion(out int fpgaVersion)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Runs four steps in order and stops at the first failure: send the image, read it back
        /// for comparison, send the switch frame, then reset the USB device. After success it waits
        /// 2 seconds before returning. A null or empty image fails at once, and the progress
        /// handler is not used.
        /// </summary>
        public virtual bool DownloadFirmware(byte[] firmware, Quaneno.Core.IProgressHandler handle)
        {
            if (firmware == null || firmware.Length == 0) return false;
            bool result = WriteFirmware(firmware) && VerifyFirmware(firmware) && ChangeFirmware() && kernel.ResetDevice();
            if (result) Thread.Sleep(2000);
            return result;
        }

        public virtual bool DownloadFpga(byte[] fpga, Quaneno.Core.IProgressHandler handle)
        {
            throw new NotImplementedException();
        }

        public virtual bool UploadFpga(int readSize, out byte[] fpga)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Sends opcode 0x02 and reads readbackLength bytes, 9 unless a caller passes another
        /// count. Returns reply bytes 4 to 7 only when bytes 0 to 3 match CheckNumber; a failed
        /// exchange or a mismatch gives null.
        /// </summary>
        internal byte[] GetChipId(uint readbackLength = 9)
        {
            byte[] command = { 0x02, 0x00, 0x00, 0x00, 0x00 };
            if (kernel.DeviceWrite_BULK(command, 5000)
                && kernel.DeviceRead_BULK(readbackLength, out byte[] receive))
            {
                for (int i = 0; i < CheckNumber.Length; i++)
                {
                    if (CheckNumber[i] != receive[i])
                        return null;
                }
                return new byte[] { receive[4], receive[5], receive[6], receive[7] };
            }
            return null;
        }

        /// <summary>
        /// Passes the four chip-ID bytes to EvManager.GetEv, or returns null when no valid ID is
        /// read.
        /// </summary>
        public virtual Ev GetEv()
        {
            byte[] command = GetChipId();
            if (command != null)
            {
                return EvManager.GetEv(command[0], command[1], command[2], command[3]);
            }
            return null;
        }

        /// <summary>
        /// Falls back to the Unknow entry from OtpManager when no valid chip ID is read.
        /// </summary>
        internal Otp GetOtp()
        {
            byte[] command = GetChipId();
            if (command != null)
            {
                return OtpUtils.CombineOtpId(command);
            }
            else
            {
                return OtpManager.GetBody(OtpId.Unknow);
            }
        }

        /// <summary>
        /// Sends opcode 0x01 under the LCD probe lock, so it cannot fall between the write and the
        /// two reads of ReadLcdProbeData.
        /// </summary>
        public virtual bool Reset()
        {
            byte[] command = { 0x01, 0x00, 0x00, 0x00, 0x00 };
            lock (_readLcdProbeDataLock)
            {
                return SendCommand(command);
            }
        }

        /// <summary>
        /// Sends a 4-byte frame and reports only whether the write succeeded; no reply is read.
        /// </summary>
        public bool WholeChipReset()
        {
            byte[] command = { 0x15, 0x03, 0x15, 0x37 };
            return kernel.DeviceWrite_BULK(command, 5000);
        }

        public bool UsbReset()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Delegates to the chip-coded overload with the code given to the constructor.
        /// </summary>
        public virtual bool Read(out byte[] data, IProgressHandler handle, CancellationToken cancellationToken)
        {
            return Read(_chipID, out data, handle, cancellationToken);
        }

        public virtual bool Write(byte[] data, IProgressHandler handle, CancellationToken cancellationToken)
        {
            return Write(_chipID, data, handle, cancellationToken);
        }

        /// <summary>
        /// Opcode 0x08 with a 24-bit address; only the low byte of data is sent. Success means only
        /// that the write went out, because no reply is read.
        /// </summary>
        public virtual bool WriteRegister(int address, int data)
        {
            byte[] command = { 0x08, (byte)(address & 0xFF), (byte)((address >> 0x08) & 0xFF), (byte)((address >> 0x10) & 0xFF), (byte)data };
            if (kernel.DeviceWrite_BULK(command, 5000))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opcodes 0x0D and 0x0E set and clear a breakpoint at a 24-bit address; SendCommand turns
        /// a zero result byte into false.
        /// </summary>
        public virtual bool AddBreakPoint(int address)
        {
            byte[] command = { 0x0D, (byte)(address & 0xFF), (byte)((address >> 0x08) & 0xFF), (byte)((address >> 0x10) & 0xFF), 0 };
            return SendCommand(command);
        }

        public virtual bool RemoveBreakPoint(int address)
        {
            byte[] command = { 0x0E, (byte)(address & 0xFF), (byte)((address >> 0x08) & 0xFF), (byte)((address >> 0x10) & 0xFF), 0 };
            return SendCommand(command);
        }

        /// <summary>
        /// Step, run and pause (0x0C, 0x0A, 0x09) carry no parameters; of the three, only Pause
        /// takes the LCD probe lock.
        /// </summary>
        public bool StepInto()
        {
            byte[] command = { 0x0C, 0x00, 0x00, 0x00, 0x00 };
            return SendCommand(command);
        }

        public bool Run()
        {
            byte[] command = { 0x0A, 0x00, 0x00, 0x00, 0x00 };
            return SendCommand(command);
        }

        public bool Pause()
        {
            byte[] command = { 0x09, 0x00, 0x00, 0x00, 0x00 };
            lock (_readLcdProbeDataLock)
            {
                return SendCommand(command);
            }
        }

        public virtual bool SetFreezeMode(byte freezeMode)
        {
            throw new NotImplementedException();
        }

        public abstract int ReturnOPCode(int address);
        public abstract bool ReadRegister(out int[] regs, out int PC);
        public abstract bool StepOver(int adderss);
        public abstract bool Verify(byte[] write, byte[] receive);
        public abstract byte[] ConvertToBinData(byte[] receive);
        public abstract byte[] ConvertToICData(byte[] data);
        protected abstract int GetADR(int[] Reg);

        /// <summary>
        /// Reads the chip's SRAM in 60-byte blocks, storing each byte as an int, then hands the
        /// filled array to GetADR. The counter serves as both device address and array index, and
        /// the inner check stops exactly at the size. For chip code 0x801 (1024 bytes) this takes
        /// 18 reads: 17 full blocks give 1020 bytes and the 18th supplies the last 4. A chip code
        /// without mappings fails at once, and a failed block read returns false with regs partly
        /// filled.
        /// </summary>
        protected bool ReadRegister(int chipCode, out int[] regs, out int ADR)
        {
            regs = null;
            ADR = -1;
            int sramLength;
            if (!ChipCodeSramSizeMapping.TryGetValue(chipCode, out sramLength))
            {
                return false;
            }
            int startAddress;
            if (!ChipCodeSramStartAddressMapping.TryGetValue(chipCode, out startAddress))
            {
                return false;
            }
            regs = new int[sramLength];
            while (startAddress < sramLength)
            {
                byte[] receive;
                if (!FastReadSfr(startAddress, out receive))
                    return false;
                for (int i = 0; i < DataOffset; ++i)
                {
                    if (startAddress == sramLength)
                        break;
                    regs[startAddress++] = receive[i];
                }
            }
            ADR = GetADR(regs);
            return true;
        }

        /// <summary>
        /// Copies lcdRamSize bytes from consecutive addresses in 60-byte blocks. For 96 bytes at
        /// 0x200, the first read covers 0x200 to 0x23B; the second starts at 0x23C and contributes
        /// the remaining 36. A failed block read returns false with lcdRam partly filled.
        /// </summary>
        protected bool ReadLcdRam(int startAddress, int lcdRamSize, out byte[] lcdRam)
        {
            int sfrRealAdress = startAddress;
            int lcdRamIndex = 0;
            lcdRam = new byte[lcdRamSize];
            while (lcdRamIndex < lcdRamSize)
            {
                byte[] receive;
                if (!FastReadSfr(sfrRealAdress, out receive))
                    return false;
                for (int i = 0; i < DataOffset; ++i)
                {
                    if (lcdRamIndex == lcdRamSize)
                        break;
                    lcdRam[lcdRamIndex++] = receive[i];
                    sfrRealAdress++;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads back the image last sent by Write: opcode 0x06 fetches 60 bytes at each offset,
        /// and copying stops once _prevDownloadLength bytes are filled, so the last frame may be
        /// partly used. Fails at once if no Write has succeeded, and also on cancellation before a
        /// frame or on a failed transfer. chipID is not used.
        /// </summary>
        protected bool Read(int chipID, out byte[] data, IProgressHandler handle, CancellationToken cancellationToken)
        {
            data = null;
            if (-1 == _prevDownloadLength) return false;
            data = new byte[_prevDownloadLength];
            int index = 0;
            int fillIndex = 0;
            while (index < _prevDownloadLength)
            {
                byte[] command = { 0x06, (byte)(index & 0xFF), (byte)((index >> 0x08) & 0xFF), (byte)((index >> 0x10) & 0xFF), 0x00 };
                if (cancellationToken.IsCancellationRequested)
                    return false;
                if (kernel.DeviceWrite_BULK(command, 5000)
                    && kernel.DeviceRead_BULK(64, out byte[] receive))
                {
                    for (int i = 4; i < DataProtocolLength; ++i)
                    {
                        data[fillIndex++] = receive[i];
                        if (fillIndex == _prevDownloadLength)
                            break;
                    }
                    // Progress is computed from the offset after this frame, which moves in
                    // 60-byte steps.
                    index += DataOffset;
                    if (handle != null)
                        handle.ProgressChange((index * 100) / _prevDownloadLength);
                    continue;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends data in 64-byte frames: opcode 0x05, the 24-bit offset and up to 60 payload bytes,
        /// with unused bytes set to 0xFF. 100 bytes go out as a frame at offset 0 with 60 bytes and
        /// a frame at offset 60 with 40 bytes plus 20 bytes of padding. Cancellation is checked
        /// before each frame. The length is stored for Read only after every frame is written; an
        /// empty array sends nothing and stores 0.
        /// </summary>
        protected bool Write(int chipID, byte[] data, IProgressHandler handle, CancellationToken cancellationToken)
        {
            if (data == null || data.Length < 0)
                return false;
            int index = 0;
            int filledIndex = 0;
            for (; index < data.Length; index += DataOffset)
            {
                byte[] command = new byte[DataProtocolLength];
                for (int j = 0; j < DataProtocolLength; ++j)
                {
                    command[j] = 0xFF;
                }
                command[0] = 0x05;
                command[1] = (byte)(index & 0xFF);
                command[2] = (byte)((index >> 0x08) & 0xFF);
                command[3] = (byte)((index >> 0x10) & 0xFF);
                for (int i = ResultLocation; i < DataProtocolLength; ++i)
                {
                    command[i] = data[filledIndex++];
                    if (filledIndex == data.Length)
                        break;
                }
                if (cancellationToken.IsCancellationRequested)
                    return false;
                if (!kernel.DeviceWrite_BULK(command, 5000))
                {
                    return false;
                }
                if (handle != null)
                    handle.ProgressChange((filledIndex * 100) / data.Length);
            }
            _prevDownloadLength = data.Length;
            return true;
        }

        /// <summary>
        /// Unlike Write, frames use opcode 0x07, start at the given device address, carry 32
        /// payload bytes in bytes 4 to 35 and leave unused bytes zero. With startAddress 0x100 and
        /// 40 bytes, frames go to 0x100 (32 bytes) and 0x120 (8 bytes). No length is recorded for
        /// Read.
        /// </summary>
        protected virtual bool WriteFlash(byte[] data, int startAddress, IProgressHandler handle, CancellationToken cancellationToken)
        {
            if (data == null || data.Length < 0)
                return false;
            int index = startAddress;
            int filledIndex = 0;
            // Sends 32 data bytes per packet in a 64-byte frame; the loop runs from startAddress
            // to startAddress + data.Length while filledIndex counts from 0.
            for (; index < startAddress + data.Length; index += 32)
            {
                byte[] command = new byte[DataProtocolLength];
                command[0] = 0x07;
                command[1] = (byte)(index & 0xFF);
                command[2] = (byte)((index >> 0x08) & 0xFF);
                command[3] = (byte)((index >> 0x10) & 0xFF);
                for (int i = ResultLocation; i < 36; ++i)
                {
                    command[i] = data[filledIndex++];
                    if (filledIndex == data.Length)
                        break;
                }
                if (cancellationToken.IsCancellationRequested)
                    return false;
                if (!kernel.DeviceWrite_BULK(command, 5000))
                {
                    return false;
                }
                if (handle != null)
                    handle.ProgressChange((filledIndex * 100) / data.Length);
            }
            return true;
        }

        /// <summary>
        /// The image goes out in a single bulk write, six bytes longer than the image, with the
        /// payload starting at index 6 (CommandProtocolLength + 1).
        /// </summary>
        protected virtual bool WriteFirmware(byte[] data)
        {
            if (data.Length >= MaxFirmwareLength)
            {
                return false; //fw length cannot beyond 30k            
            }
            //52 + AD + 73 + 37 + fw_len(2bytes,low byte first) + fw
            byte[] firmware = new byte[data.Length + CommandProtocolLength + 1];
            int length = data.Length;
            firmware[0] = 0x52;
            firmware[1] = 0xAD;
            firmware[2] = 0x73;
            firmware[3] = 0x37;
            firmware[4] = (byte)(length & 0xFF);
            firmware[5] = (byte)(length >> 8 & 0xFF);
            for(int index = 0; index < data.Length; ++ index){
                firmware[CommandProtocolLength+1+index] = data[index];
            }
            return kernel.DeviceWrite_BULK(firmware, 5000);
        }

        /// <summary>
        /// Reads the image back with opcode 0x16 in 64-byte replies. Each reply must be exactly 64
        /// bytes, echo the requested 24-bit address in bytes 1 to 3, and match the image byte for
        /// byte from byte 4. The address advances by the bytes checked, at most 60: a 150-byte
        /// image is checked at 0, 60 and 120, and the last step covers 30 bytes.
        /// </summary>
        protected virtual bool VerifyFirmware(byte[] data)
        {
            byte[] datafirmware = new byte[data.Length];
            if (data.Length >= MaxFirmwareLength)
            {
                datafirmware = new byte[MaxFirmwareLength]; //fw length cannot beyond 30k       
                Array.Copy(data, datafirmware, MaxFirmwareLength);
            }
            else
            {
                Array.Copy(data, datafirmware, data.Length);
            }

            int dataLength = datafirmware.Length;

            uint address = 0x00;
            byte[] receive;
            int dataIdx = 0;
            while (dataLength > 0)
            {
                uint procLen = (uint)(dataLength < DataOffset ? dataLength : DataOffset);

                byte[] command = { 0x16, (byte)(address & 0xFF), (byte)((address >> 0x08) & 0xFF), (byte)((address >> 0x10) & 0xFF), 0xFF };
                if (kernel.DeviceWrite_BULK(command, 5000) && kernel.DeviceRead_BULK((uint)DataProtocolLength, out receive))
                {
                    if (receive.Length != DataProtocolLength) return false;
                    if (((receive[1] & 0xFF) | ((receive[2] << 8) & 0xFF00) | ((receive[3] << 16) & 0xFF0000)) != address)
                        return false;

                    for (int i = ResultLocation; i < receive.Length; ++i)
                    {
                        if (dataIdx >= datafirmware.Length) break;
                        if (datafirmware[dataIdx++] != receive[i])
                            return false;
                    }

                    dataLength -= (int)procLen;
                    address += procLen;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sends a 4-byte frame that differs from WholeChipReset only in its second byte, and
        /// reports only whether the write succeeded.
        /// </summary>
        protected bool ChangeFirmware()
        {
            byte[] command = { 0x15, 0x00, 0x15, 0x37 };
            return kernel.DeviceWrite_BULK(command, 5000);
        }

        /// <summary>
        /// Writes a frame and reads a 5-byte reply; returns true only when the result byte is
        /// non-zero. A zero result and a failed transfer both give false.
        /// </summary>
        protected bool SendCommand(byte[] command)
        {
            if (kernel.DeviceWrite_BULK(command, 5000)
                && kernel.DeviceRead_BULK(0x5, out byte[] bytes))
            {
                if (bytes[ResultLocation] == 0x00)
                    return false;
                else return true;
            }
            else return false;
        }

        /// <summary>
        /// Stores the size before sending, so it is kept even when the device rejects the frame;
        /// DisableLcdProbe and ReadLcdProbeData depend on it. The enum value itself is sent as the
        /// parameter byte.
        /// </summary>
        public bool EnableLcdProbe(LcdMemorySize lcdSize)
        {
            byte[] command = { 0x12, 0x00, 0x00, 0x00, (byte)lcdSize };
            _currentLcdSize = lcdSize;
            return SendCommand(command);
        }

        /// <summary>
        /// Fails without contacting the device until EnableLcdProbe has set a size, then resends
        /// that same size with opcode 0x13.
        /// </summary>
        public bool DisableLcdProbe()
        {
            if (_currentLcdSize == LcdMemorySize.Unknown)
                return false;
            byte[] command = { 0x13, 0x00, 0x00, 0x00, (byte)_currentLcdSize };
            return SendCommand(command);
        }

        /// <summary>
        /// Serializes ReadLcdProbeData against Reset, Pause and ResetAndRun, so their frames cannot
        /// land between the probe request and its two replies.
        /// </summary>
        private object _readLcdProbeDataLock = new object();

        /// <summary>
        /// Raises _commandExecuting so the status queries back off, then under the lock sends
        /// opcode 0x14 and reads two 64-byte replies. The byte count comes from the probe size: up
        /// to 60 bytes from the first reply (from byte 4) and the rest from the second. For Bytes96
        /// that is 60 plus 36; for Bytes40 all 40 come from the first reply, though the second must
        /// still arrive. Fails at once if no probe size is set.
        /// </summary>
        public bool ReadLcdProbeData(out byte[] data)
        {
            data = null;
            if (_currentLcdSize == LcdMemorySize.Unknown)
                return false;
            byte[] command = { 0x14, 0x00, 0x00, 0x00, 0x00 };
            _commandExecuting = true;

            lock (_readLcdProbeDataLock)
            {
                if (kernel.DeviceWrite_BULK(command, 5000)
                    && kernel.DeviceRead_BULK(64, out byte[] receive1, 2000)
                    && kernel.DeviceRead_BULK(64, out byte[] receive2, 2000))
                {
                    int dataLength;
                    if (!LcdSizeEnumValueMapping.TryGetValue(_currentLcdSize, out dataLength))
                    {
                        return false;
                    }
                    data = new byte[dataLength];

                    int j = 0;
                    for (int i = ResultLocation; i < receive1.Length; ++i)
                    {
                        data[j++] = receive1[i];
                        if (j >= dataLength)
                            break;
                    }
                    if (j < dataLength)
                    {
                        for (int i = ResultLocation; i < receive2.Length; ++i)
                        {
                            data[j++] = receive2[i];
                            if (j >= dataLength)
                                break;
                        }
                    }

                    _commandExecuting = false;
                    return true;
                }
                _commandExecuting = false;
                return false;
            }
        }

        /// <summary>
        /// Opcode 0x1B carries a fixed two-byte marker, the rail code from GetVDDType and an action
        /// byte: 0xB0 switches on, 0xA0 switches off.
        /// </summary>
        public bool SetVDD(VoltageType vdd, bool turnOn)
        {
            byte[] command = { 0x1B, 0x5A, 0xA5, GetVDDType(vdd), (byte)(turnOn ? 0xB0 : 0xA0) };
            return SendCommand(command);
        }

        /// <summary>
        /// Sends the same frame with action 0xB1; the answer is SendCommand's non-zero test.
        /// </summary>
        public bool CheckVDD(VoltageType vdd)
        {
            byte[] command = { 0x1B, 0x5A, 0xA5, GetVDDType(vdd), 0xB1 };
            return SendCommand(command);
        }

        /// <summary>
        /// Any VoltageType other than E, P or M maps to 0.
        /// </summary>
        private byte GetVDDType(VoltageType vdd)
        {
            switch (vdd)
            {
                case VoltageType.E:
                    return 0x01;
                case VoltageType.P:
                    return 0x02;
                case VoltageType.M:
                    return 0x03;
            }
            return 0x00;
        }

        /// <summary>
        /// Sends opcode 0x03 under the LCD probe lock, like Reset and Pause.
        /// </summary>
        public bool ResetAndRun()
        {
            byte[] command = { 0x03, 0x00, 0x00, 0x00, 0x00 };
            lock (_readLcdProbeDataLock)
            {
                return SendCommand(command);
            }
        }
    }

    /// <summary>
    /// Variant bound to chip code 0x801, which picks its SRAM size for ReadRegister; its LCD RAM is
    /// 96 bytes from address 0x200.
    /// </summary>
    class ARMBaseICECommand_TELTENIX : ARMBaseICECommand
    {
        private const int LcdRamStartAddress = 0x200;
        private const int LcdRamSize = 96;

        public ARMBaseICECommand_TELTENIX(USBKernel kernel) : base(kernel, 0x801)
        {
        }

        /// <summary>
        /// Reads an 8-byte chip-ID reply instead of the default 9; the four ID bytes are taken the
        /// same way.
        /// </summary>
        public override Ev GetEv()
        {
            byte[] command = GetChipId(readbackLength: 8);
            if (command != null)
            {
                return EvManager.GetEv(command[0], command[1], command[2], command[3]);
            }
            return null;
        }

        public override int ReturnOPCode(int address) => throw new NotImplementedException();

        public override bool ReadRegister(out int[] regs, out int ADR)
        {
            return ReadRegister(0x801, out regs, out ADR);
        }

        public override bool StepOver(int adderss) => throw new NotImplementedException();

        /// <summary>
        /// Compares write and receive at the same indexes; receive must be at least as long as
        /// write, and any extra bytes in receive are ignored.
        /// </summary>
        public override bool Verify(byte[] write, byte[] receive)
        {
            return !write.Where((t, index) => t != receive[index]).Any();
        }


        public override byte[] ConvertToBinData(byte[] receive) => throw new NotImplementedException();

        public override byte[] ConvertToICData(byte[] data) => throw new NotImplementedException();

        public override bool ReadLcdRam(out byte[] lcdRam)
        {
            return ReadLcdRam(LcdRamStartAddress, LcdRamSize, out lcdRam);
        }

        /// <summary>
        /// Assembles a 24-bit value from SRAM bytes 0x387 (low), 0x388 and 0x389 (high); the
        /// 1024-entry array from ReadRegister covers these indexes.
        /// </summary>
        protected override int GetADR(int[] Reg)
        {
            return (Reg[0x387] & 0xFF) | ((Reg[0x388] & 0xFF) << 8) | ((Reg[0x389] & 0xFF) << 16);
        }
    }

    /// <summary>
    /// Follows Reset with a single step and ignores the first 768 bytes when verifying.
    /// </summary>
    class ARMBaseICECommand_TELTENIX_EV : ARMBaseICECommand_TELTENIX
    {
        private const int SpiDataProtocolLength = 36;
        private const int SpiDataOffset = 32;

        public ARMBaseICECommand_TELTENIX_EV(USBKernel kernel) : base(kernel)
        {
        }

        /// <summary>
        /// Waits 50 ms after a successful reset before stepping; either failure returns false.
        /// </summary>
        public override bool Reset()
        {

            bool result = base.Reset();
            if (!result) return false;
            Thread.Sleep(50);
            result = StepInto();
            if (!result) return false;

            return result;
        }

        public override Ev GetEv()
        {
            // Asks for 9 bytes explicitly, matching the base default, in place of the 8 its parent
            // uses.
            byte[] command = GetChipId(readbackLength: 9);
            if (command != null)
            {
                return EvManager.GetEv(command[0], command[1], command[2], command[3]);
            }
            return null;
        }

        /// <summary>
        /// Drops the first 768 bytes of both arrays before the base comparison, so both must be at
        /// least that long.
        /// </summary>
        public override bool Verify(byte[] write, byte[] receive)
        {
            byte[] data = new byte[write.Length - 768];
            Array.Copy(write, 768, data, 0, data.Length);
            byte[] recive = new byte[receive.Length - 768];
            Array.Copy(receive, 768, recive, 0, recive.Length);

            return base.Verify(data, recive);
        }
    }
}
