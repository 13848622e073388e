/*
 * Adds a WarningMessage list to OperationResult_Second. The constructor creates it empty, so it is
 * non-null right after construction whether or not the operation succeeded.
 */
using Quaneno.Core;
using Quaneno.SpiEncoder.Domain.Detail;
using System.Collections.Generic;
using System;

namespace Quaneno.SpiEncoder.Domain {
    /// <summary>
    /// 幕後處理作業 (Burn/Build) 結果。這些處理作業通常在另一個 AppDomain 中執行。
    /// </summary>
    [System.Serializable]
    public class OperationResult_Third : OperationResult_Second {
        public List<string> WarningMessage;
        public OperationResult_Third(bool success, string error_message = null) : base(success, error_message) {
            WarningMessage = new List<string>();
        }
    }
}
