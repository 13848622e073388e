// Stand-in: the commands of the first ICE adapter (ICEDevice); the device protocol of this writer is not in the sources; every command answers that no device is there.
using System.Threading;
using Quaneno.Core;
using Quaneno.USBClassLibrary.USBClassBase;

namespace Quaneno.USBClassLibrary.NYDevices.ICE.Command
{
    /// <summary>
    /// Every command fails as a transfer to an absent adapter does in the sibling ICE command
    /// classes: false, no EV, no registers, and FAIL for the mini code.
    /// </summary>
    internal abstract class CSIICECommand
    {
        protected CSIICECommand(USBKernel kernel)
        {
        }

        /// <summary>
        /// The program counter of the last register read; no read has succeeded, so it is 0.
        /// </summary>
        internal int PCAdr => 0;

        internal Ev GetEv() => null;

        internal bool Reset() => false;

        internal bool Run() => false;

        internal bool Pause() => false;

        internal bool StepInto() => false;

        internal bool StepOver(int address) => false;

        internal bool IsIdel() => false;

        internal bool IsHALT() => false;

        internal bool AddBreakPoint(int address) => false;

        internal bool RemoveBreakPoint(int address) => false;

        internal bool ReadRegister(out int[] regs, out int pc)
        {
            regs = null;
            pc = 0;
            return false;
        }

        internal bool WriteRegister(int address, int data) => false;

        internal MessageCode MiniCode(CancellationToken cancellationToken) => MessageCode.FAIL;

        internal bool Write(byte[] data, IProgressHandler handle, CancellationToken cancellationToken) => false;

        internal bool DownloadFirmware(byte[] firmware, IProgressHandler handle) => false;
    }

    internal class CSIICECommand_NY4 : CSIICECommand
    {
        internal CSIICECommand_NY4(USBKernel kernel) : base(kernel)
        {
        }
    }

    internal class CSIICECommand_NY5 : CSIICECommand
    {
        internal CSIICECommand_NY5(USBKernel kernel) : base(kernel)
        {
        }
    }
}
