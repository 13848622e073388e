/*
 * Launches an auto-update tool for the product name set by Initialize, which must run before
 * Update.
 */
using Quaneno.Tools;
using System;

namespace Quaneno.QSound.Service;
public class UpdateService {
    static string _productName { get; set; }

    /// <summary>
    /// 設定 更新 服務 的 產品名稱
    /// </summary>
    /// <param name="productName">產品名稱</param>
    public static void Initialize(string productName) {
        _productName = productName;
    }

    public static void Update(bool activeCheck = false) {
        if (_productName == null) {
            throw new InvalidOperationException("UpdateService should call Initialize() first");
        }

        UpdateTask(activeCheck);
    }

    static void UpdateTask(bool activeCheck) {
        IToolInfo info;
        // If no auto-update tool is registered, nothing happens. Otherwise the caller blocks until
        // the tool exits.
        if (ToolInfoManager.TryGetInfo(ToolId.AutoUpdate, out info)) {
            info.Invoke(new AutoUpdateInvokeParameter(_productName, null) { CheckForUpdates = activeCheck });
            info.WaitForExit();
        }
    }
}
