using Quaneno.Core;
using Quaneno.SpiEncoder.Domain.Detail;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Domain {
    /// <summary>
    /// 取得專案資訊的結果。
    /// </summary>
    [System.Serializable]
    public class GetProjectInformationResult_Third : GetProjectInformationResult_Second {
        /// <summary>
        /// 取得 MultiCyberon 語音資源檔案路徑集合。
        /// </summary>
        public ReadOnlyCollection<string> MultiCyberonVoiceRecognitionFilePath { get; internal set; } = new ReadOnlyCollection<string>(new System.Collections.Generic.List<string>());
        /// <summary>取得 MultiCyberon 語音資源檔 Adapt 標記之集合。</summary>
        public ReadOnlyCollection<bool> MultiCyberonVoiceRecognitionAdapt { get; internal set; } = new ReadOnlyCollection<bool>(new System.Collections.Generic.List<bool>());
    }
}
