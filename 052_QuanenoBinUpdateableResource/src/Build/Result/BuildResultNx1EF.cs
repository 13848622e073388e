/*
 * Carries a build outcome like the default result, plus SourceData, which keeps the bytes grouped
 * by section.
 */
namespace Quaneno.Bin.UpdateableResource.Build.Result
{
    using Quaneno.Bin.UpdateableResource.Build.Data;
    using Quaneno.Bin.UpdateableResource.Enum;
    using Quaneno.Core;
    using System.Collections.Generic;

    public class BuildResultNx1EF : IBuildResult
    {
        #region Property

        public ResultType ResultType { get; set; }

        /// <summary>
        /// This property is not part of IBuildResult, so code that holds only the interface cannot
        /// reach it without a cast.
        /// </summary>
        public BuildResultDataNx1EF SourceData { get; set; }

        public List<byte> BuildData { get; set; }

        public string Message { get; set; }

        public bool IsOverrunTheMemorySize { get; set; }

        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public IEnumerable<IExternalRiffSerializable> TransferInfoCollection { get; set; } = new List<IExternalRiffSerializable>();

        #endregion Property
    }
}
