using Quaneno.SpiEncoder.Domain.Detail;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Domain {
    /// <summary>
    /// 取得專案資訊的結果。
    /// </summary>
    [System.Serializable]
    public class GetProjectInformationResult_Seventh : GetProjectInformationResult_Sixth {
        /// <summary>
        /// 取得 LEDStrip 檔案路徑
        /// </summary>
        public ReadOnlyCollection<string> LEDStripFilePath { get; internal set; } = new ReadOnlyCollection<string>(new System.Collections.Generic.List<string>());
    }
}
