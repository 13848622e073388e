/*
 * Emulator operations: ICE mode, chip identity, download, memory, SFR and PC access, run control
 * and breakpoints. Every call except SetICEMode and GetChipID returns an IDeviceResult, and reads
 * deliver their bytes through out parameters.
 */
using Quaneno.Core;
using Quaneno.Bin.Core;

namespace Quaneno.USBClassLibrary
{
    public interface IEmulator_Keil
    {
        bool SetICEMode();
        IDeviceResult GetChip(out Otp otp);
        byte[] GetChipID();
        IDeviceResult Download(IBinFile binFile, bool showUI);
        IDeviceResult Download(Otp chip, byte[] data);
        IDeviceResult WriteMemory(MemoryType memoryType, int address, byte[] buffer);
        IDeviceResult ReadMemory(MemoryType memoryType, int address, int length, out byte[] readData);

        IDeviceResult Reset();

        IDeviceResult Disconnect();

        IDeviceResult Stop();
        IDeviceResult Run();

        /// <summary>
        /// Step Into
        /// </summary>
        IDeviceResult Step();

        IDeviceResult FreeRun();

        /// <summary>
        /// A breakpoint is an address paired with a byte number, and removal takes that same pair.
        /// </summary>
        IDeviceResult AddBreakPoint(int address, byte number);

        IDeviceResult RemoveBreakPoint(int address, byte number);

        /// <summary>
        /// Conditional breakpoints are given as raw bytes here: address length, compare data, mode,
        /// number and mask, and are removed by address and number.
        /// </summary>
        IDeviceResult AddConditionBreakPoint(
            int address,
            byte addressLength,
            byte compareData,
            byte mode,
            byte number,
            byte mask); 

        IDeviceResult RemoveConditionBreakPoint(int address, byte number);

        /// <summary>
        /// Write an SFR
        /// </summary>
        IDeviceResult WriteSFR(int address, byte number);
        IDeviceResult WritePC(int pc);
        /// <summary>
        /// Length sets how many SFR bytes are requested; they come back in outData.
        /// </summary>
        IDeviceResult ReadSFR(int address, int length, out byte[] outData);

        /// <summary>
        /// Run or stop state arrives as raw bytes in outData, not as a DeviceStatus.
        /// </summary>
        IDeviceResult CheckRunStopStatus(out byte[] outData);
    }

}
