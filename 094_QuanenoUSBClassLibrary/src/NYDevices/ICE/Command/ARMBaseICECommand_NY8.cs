// Stand-in: the commands of the NY8 ICE version B (NY8ICEDevice_VerB); the device protocol of this writer is not in the sources; every command answers that no device is there.
using System.Threading;
using Quaneno.Core;
using Quaneno.USBClassLibrary.USBClassBase;

namespace Quaneno.USBClassLibrary.NYDevices.ICE.Command
{
    /// <summary>
    /// Every command fails as a transfer to an absent adapter does in the sibling ICE command
    /// classes: false, no data, no EV, -1 for an opcode; the chip data layout is not known, so
    /// no data is converted.
    /// </summary>
    internal class ARMBaseICECommand_NY8 : IICECommand
    {
        public ARMBaseICECommand_NY8(USBKernel kernel)
        {
        }

        public bool AddBreakPoint(int address) => false;

        public bool GetFirmwareVersion(out int firmwareVersion)
        {
            firmwareVersion = -1;
            return false;
        }

        public bool GetFpgaVersion(out int fpgaVersion)
        {
            fpgaVersion = -1;
            return false;
        }

        public bool DownloadFirmware(byte[] firmware, IProgressHandler handle) => false;

        public bool DownloadFpga(byte[] fpga, IProgressHandler handle) => false;

        public bool UploadFpga(int readSize, out byte[] fpga)
        {
            fpga = null;
            return false;
        }

        public Ev GetEv() => null;

        public bool GetICStatus(out DeviceStatus status)
        {
            status = DeviceStatus.Unknow;
            return false;
        }

        public bool Pause() => false;

        public bool Read(out byte[] data, IProgressHandler handle, CancellationToken cancellationToken)
        {
            data = null;
            return false;
        }

        public bool ReadRegister(out int[] regs, out int PC)
        {
            regs = null;
            PC = 0;
            return false;
        }

        public bool RemoveBreakPoint(int Address) => false;

        public bool Reset() => false;

        public bool UsbReset() => false;

        public int ReturnOPCode(int address) => -1;

        public bool Run() => false;

        public bool StepInto() => false;

        public bool StepOver(int adderss) => false;

        public bool Verify(byte[] write, byte[] receive) => false;

        public bool Write(byte[] data, IProgressHandler handle, CancellationToken cancellationToken) => false;

        public bool WriteRegister(int address, int data) => false;

        public byte[] ConvertToICData(byte[] data) => null;
    }
}
