using Quaneno.Core;
using Quaneno.SpiEncoder.Domain.Detail;

namespace Quaneno.SpiEncoder.Domain {
    /// <summary>
    /// 取得專案資訊的結果。
    /// </summary>
    [System.Serializable]
    public class GetProjectInformationResult_Fourth : GetProjectInformationResult_Third {
        /// <summary>
        /// 取得 Need Action Option 標記。
        /// </summary>
        public bool NeedActionOptionSetting;

        /// <summary>
        /// 取得 TimeBase。
        /// </summary>
        public ulong TimeBase;

        /// <summary>
        /// 取得 FrameRate。
        /// </summary>
        public ushort FrameRate;
    }
}
