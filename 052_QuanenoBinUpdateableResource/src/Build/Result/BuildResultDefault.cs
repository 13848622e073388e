/*
 * Carries a build outcome in plain settable properties: the result type, message, built bytes,
 * overrun flag and transfer info.
 */
namespace Quaneno.Bin.UpdateableResource.Build.Result
{
    using Quaneno.Bin.UpdateableResource.Enum;
    using Quaneno.Core;
    using System.Collections.Generic;

    public class BuildResultDefault : IBuildResult
    {
        #region Property

        public ResultType ResultType { get; set; }

        public string Message { get; set; }

        public List<byte> BuildData { get; set; }

        public bool IsOverrunTheMemorySize { get; set; }

        /// <summary>
        /// Starts as an empty list rather than null, so it can be enumerated without a check.
        /// </summary>
        public IEnumerable<IExternalRiffSerializable> TransferInfoCollection { get; set; } = new List<IExternalRiffSerializable>();

        #endregion Property
    }
}
