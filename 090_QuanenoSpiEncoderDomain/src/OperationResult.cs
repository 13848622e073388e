using System;

namespace Quaneno.SpiEncoder.Domain {
    /// <summary>
    /// 幕後處理作業 (Burn/Build) 結果。這些處理作業通常在另一個 AppDomain 中執行。
    /// </summary>
    [System.Serializable]
    public class OperationResult {
        /// <summary>
        /// 取得錯誤訊息。若 <see cref="Success"/> 為 <c>false</c>，本成員為錯誤原因。
        /// </summary>
        public string ErrorMessage;
        /// <summary>
        /// 取得本處理作業是否成功結束。
        /// </summary>
        public bool Success;

        /// <summary>
        /// ErrorMessage stays null unless the caller passes one, including on failure.
        /// </summary>
        public OperationResult(bool success, string error_message = null) {
            Success = success;
            ErrorMessage = error_message;
        }
    }
}
