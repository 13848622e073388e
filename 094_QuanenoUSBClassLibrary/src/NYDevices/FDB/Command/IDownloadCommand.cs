/*
 * Command set that moves data to and from a chip's flash by chip ID: upload, erase, download and
 * verify, plus quad-mode, output-voltage and reset controls. The transfer calls report progress
 * through a handler and return a bool for success. Upload, download and verify also accept a
 * cancellation token that defaults to none.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using System.Threading;

namespace Quaneno.USBClassLibrary.NYDevices.FDB.Command
{
    interface IDownloadCommand
    {
        int BLOCK_SIZE { get; }

        bool UploadData(int chipID, DataInfomation[] dataInfomations, out DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default);

        bool EraseFlash(int chipID, DataInfomation[] dataInfomations, IProgressHandler handle);

        bool DownloadData(int chipID, DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default);

        bool VerifyData(int chipID, DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default);

        bool QuadModeControl(bool enable);

        bool OutputVoltageControl(VoltageType voltageType);

        bool ResetEvChip();

        bool SpecialResetEvChip();
    }
}
