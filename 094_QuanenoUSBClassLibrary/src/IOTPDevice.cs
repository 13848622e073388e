/*
 * OTP writer contract: IDevice state and events, chip identity, a license flag, and Execute for an
 * ActionType from a path or a loaded bin, revision defaulting to B.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using System.Threading;

namespace Quaneno.USBClassLibrary
{
    public interface IOTPDevice : IDevice, IGetChip
    {
        bool SupportLicense { get; }

        IDeviceResult Execute(ActionType action, OtpId otpId, string path, CancellationToken cancellationToken = default);

        IDeviceResult Execute(ActionType action, OtpId otpId, IBinFile binFile, WriterConfigData config, ChipRevision chipRevision = ChipRevision.B);
    }
}
