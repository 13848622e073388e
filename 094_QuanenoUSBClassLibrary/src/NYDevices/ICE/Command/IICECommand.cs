using Quaneno.Core;
using System.Threading;

namespace Quaneno.USBClassLibrary.NYDevices.ICE.Command
{
    /// <summary>
    /// 用於說明ICE Command的相關方法與規範
    /// </summary>
    interface IICECommand
    {
        /// <summary>
        /// 加入Break Point
        /// </summary>
        /// <param name="address">檔案位址</param>
        /// <returns></returns>
        bool AddBreakPoint(int address);

        /// <summary>
        /// 讀取Firmware版本
        /// </summary>
        /// <param name="firmwareVersion">Firmware版本</param>
        /// <returns></returns>
        bool GetFirmwareVersion(out int firmwareVersion);

        /// <summary>
        /// 讀取Fpga版本
        /// </summary>
        /// <param name="fpgaVersion">Fpga版本</param>
        /// <returns></returns>
        bool GetFpgaVersion(out int fpgaVersion);

        /// <summary>
        /// 燒錄Firmware
        /// </summary>
        /// <param name="firmware">Firmware的檔案</param>
        /// <param name="handle">顯示燒錄進度</param>
        /// <returns></returns>
        bool DownloadFirmware(byte[] firmware, IProgressHandler handle);

        /// <summary>
        /// 燒錄FPGA
        /// </summary>
        /// <param name="fpga">FPGA的檔案</param>
        /// <param name="handle">顯示燒錄進度</param>
        /// <returns></returns>
        bool DownloadFpga(byte[] fpga, IProgressHandler handle);

        /// <summary>
        /// 讀取FPGA
        /// </summary>
        /// <param name="readSize">讀取大小</param>
        /// <param name="fpga">讀取的FPGA資料</param>
        /// <returns></returns>
        bool UploadFpga(int readSize, out byte[] fpga);

        /// <summary>
        /// 讀取EV板狀態
        /// </summary>
        /// <returns></returns>
        Ev GetEv();

        /// <summary>
        /// 讀取IC狀態
        /// </summary>
        /// <returns></returns>
        bool GetICStatus(out DeviceStatus status);

        /// <summary>
        /// 停止目前的執行
        /// </summary>
        /// <returns></returns>
        bool Pause();

        /// <summary>
        /// 從Code Memory讀取資料
        /// </summary>
        /// <param name="handle">顯示讀取進度</param>
        /// <returns></returns>
        bool Read(out byte[] data, IProgressHandler handle, CancellationToken cancellationToken);

        /// <summary>
        /// 讀取Register值
        /// </summary>
        /// <param name="regs">暫存器的值</param>
        /// <param name="PC">PC值</param>
        /// <returns></returns>
        bool ReadRegister(out int[] regs, out int PC);

        /// <summary>
        /// 移除Breakpoint
        /// </summary>
        /// <param name="Address">檔案位址</param>
        /// <returns></returns>
        bool RemoveBreakPoint(int Address);

        /// <summary>
        /// G2000 Reset
        /// </summary>
        /// <returns></returns>
        bool Reset();

        /// <summary>
        /// USB Reset
        /// </summary>
        /// <returns></returns>
        bool UsbReset();

        /// <summary>
        /// 回傳該address OP的值
        /// </summary>
        /// <param name="address">檔案位址</param>
        /// <returns></returns>
        int ReturnOPCode(int address);

        /// <summary>
        /// 開始執行
        /// </summary>
        /// <returns></returns>
        bool Run();

        /// <summary>
        /// 單步執行
        /// </summary>
        /// <returns></returns>
        bool StepInto();

        /// <summary>
        /// 單步跳過
        /// </summary>
        /// <returns></returns>
        bool StepOver(int adderss);

        /// <summary>
        /// 比對寫入與讀取的值
        /// </summary>
        /// <param name="write">寫入值</param>
        /// <param name="receive">檢查比較的值</param>
        /// <returns></returns>
        bool Verify(byte[] write, byte[] receive);

        /// <summary>
        /// 將資料寫回晶片
        /// </summary>
        /// <param name="data">寫入資料</param>
        /// <param name="handle">顯示燒錄進度</param>
        /// <returns></returns>
        bool Write(byte[] data, IProgressHandler handle, CancellationToken cancellationToken);

        /// <summary>
        /// 寫入Register
        /// </summary>
        /// <param name="address">暫存器位址</param>
        /// <param name="data">寫入的資料</param>
        /// <returns></returns>
        bool WriteRegister(int address, int data);
    }
}
