/*
 * Defines the read-only view of a build outcome that both result classes implement, exposing the
 * status, message, bytes, overrun flag and transfer info.
 */
namespace Quaneno.Bin.UpdateableResource.Build.Result
{
    using Quaneno.Bin.UpdateableResource.Enum;
    using Quaneno.Core;
    using System.Collections.Generic;

    public interface IBuildResult
    {
        #region Property

        ResultType ResultType { get; }

        List<byte> BuildData { get; }

        string Message { get; }

        bool IsOverrunTheMemorySize { get; }

        IEnumerable<IExternalRiffSerializable> TransferInfoCollection { get; }

        #endregion Property
    }
}
