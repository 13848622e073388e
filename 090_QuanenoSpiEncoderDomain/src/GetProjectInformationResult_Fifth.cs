using Quaneno.Core;
using Quaneno.SpiEncoder.Domain.Detail;

namespace Quaneno.SpiEncoder.Domain {
    /// <summary>
    /// 取得專案資訊的結果。
    /// </summary>
    [System.Serializable]
    public class GetProjectInformationResult_Fifth : GetProjectInformationResult_Fourth {
        /// <summary>取得 Chip Family</summary>
        public ChipFamily ChipFamily { get; internal set; } = ChipFamily.Unknown;
    }
}
