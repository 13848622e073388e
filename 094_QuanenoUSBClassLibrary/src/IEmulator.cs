using System.Collections.Generic;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Emulator control; it also takes firmware updates through IUpdateFirmware.
    /// </summary>
    public interface IEmulator : IUpdateFirmware
    {
        /// <summary>
        /// 仿真Power-On-Reset後，會停止仿真
        /// </summary>
        IDeviceResult Reset();

        /// <summary>
        /// 呼叫後會執行到斷點或出現Watchdog
        /// </summary>
        IDeviceResult Run();
        /// <summary>
        /// 呼叫後會停止仿真
        /// </summary>
        /// <returns></returns>
        IDeviceResult Pause();

        /// <summary>
        /// Status and DeviceExist have the same names as in IDevice, but this interface does not
        /// extend it.
        /// </summary>
        DeviceStatus Status { get; }

        bool DeviceExist { get; }

        event StatusEventHandle StatusChanged;

        /// <summary>
        /// 暫存的斷點紀錄
        /// </summary>
        List<int> BreakPointList { get; }

        /// <summary>
        /// Add BreakPoint without check the limit
        /// </summary>
        bool AddBreakPoint(int address);

        /// <summary>
        /// Returns the registers and the current address.
        /// </summary>
        bool GetRegister(out int[] reg, out int currentaddress);

        bool RemoveBreakPoint(int address);

        /// <summary>
        /// 呼叫後會執行一個指令
        /// </summary>
        /// <returns></returns>
        bool SingleStep();
        
        /// <summary>
        /// 呼叫後會執行到下一行
        /// </summary>
        /// <returns></returns>
        bool StepOver();

        /// <summary>
        /// 呼叫後會執行到目前function結束
        /// </summary>
        /// <returns></returns>
        bool StepOut();

        /// <summary>
        /// Writes one data value at an address.
        /// </summary>
        bool WriteBus(int address, int data);
    }
}
