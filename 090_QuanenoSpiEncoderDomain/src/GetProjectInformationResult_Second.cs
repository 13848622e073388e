using Quaneno.Core;
using Quaneno.SpiEncoder.Domain.Detail;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Domain {
    /// <summary>
    /// 取得專案資訊的結果。
    /// </summary>
    [System.Serializable]
    public class GetProjectInformationResult_Second : GetProjectInformationResult_First {
        /// <summary>取得 Action 檔案位置集合</summary>
        public ReadOnlyCollection<string> ActionFilePath { get; internal set; } = new ReadOnlyCollection<string>(new System.Collections.Generic.List<string>());
    }
}
