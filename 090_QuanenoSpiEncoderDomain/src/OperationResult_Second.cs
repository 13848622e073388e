using Quaneno.Core;
using Quaneno.SpiEncoder.Domain.Detail;
using System.Collections.Generic;
using System;

namespace Quaneno.SpiEncoder.Domain {
    /// <summary>
    /// 幕後處理作業 (Burn/Build) 結果。這些處理作業通常在另一個 AppDomain 中執行。
    /// </summary>
    [System.Serializable]
    public class OperationResult_Second : OperationResult {
        /// <summary>
        /// 取得專案各資源的位置、長度資料。若 <see cref="OperationResult.Success"/> 為 <c>true</c>，此成員存在相關資料。
        /// </summary>
        /// <remarks>Key - 資源名稱。</remarks>
        public Dictionary<string, long> ResourcesInformation;

        /// <summary>
        /// ResourcesInformation starts empty rather than null, so callers can read it even when
        /// Success is false.
        /// </summary>
        public OperationResult_Second(bool success, string error_message = null) : base(success, error_message) {
            ResourcesInformation = new Dictionary<string, long>();
        }
    }
}
