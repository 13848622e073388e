using Quaneno.SpiEncoder.Domain.Detail;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Domain {
    /// <summary>
    /// 取得專案資訊的結果。
    /// </summary>
    [System.Serializable]
    public class GetProjectInformationResult_Sixth : GetProjectInformationResult_Fifth {
        /// <summary>取得資源集合</summary>
        public ReadOnlyCollection<string> VoiceFilePath { get; internal set; } = new ReadOnlyCollection<string>(new System.Collections.Generic.List<string>());
    }
}
