namespace Quaneno.Gui.Wpf.Core
{
    /// <summary>
    /// 指令型態
    /// </summary>
    public enum CommandType
    {
        /// <summary>
        /// 新檔
        /// </summary>
        New,
        /// <summary>
        /// 開檔
        /// </summary>
        Open,
        /// <summary>
        /// 存檔
        /// </summary>
        Save,
        /// <summary>
        /// 存檔另存
        /// </summary>
        SaveAs,
        /// <summary>
        /// 離開
        /// </summary>
        Exit,
        /// <summary>
        /// 剪下
        /// </summary>
        Cut,
        /// <summary>
        /// 複製
        /// </summary>
        Copy,
        /// <summary>
        /// 貼上
        /// </summary>
        Paste,
        /// <summary>
        /// 滑鼠滾輪
        /// </summary>
        MouseWheel,
        /// <summary>
        /// 滑鼠按下
        /// </summary>
        MouseDown,
        /// <summary>
        /// 滑鼠移動
        /// </summary>
        MouseMove,
        /// <summary>
        /// 滑鼠擡起
        /// </summary>
        MouseUp,
        /// <summary>
        /// 鍵盤按下
        /// </summary>
        KeyboardDown,
        /// <summary>
        /// 鍵盤擡起
        /// </summary>
        KeyboardUp,
        /// <summary>
        /// 全選
        /// </summary>
        SelectAll,
        /// <summary>
        /// 補足位元組
        /// </summary>
        Padding,
        /// <summary>
        /// 補置位元組-接受
        /// </summary>
        PaddingVerify,
        /// <summary>
        /// 補置位元組-取消
        /// </summary>
        PaddingCancel,
        /// <summary>
        /// 補置位元組長度-輸入檢查
        /// </summary>
        PaddingLengthPreviewTextInput,
        /// <summary>
        /// 補置位元組數值-輸入檢查
        /// </summary>
        PaddingDefaultValuePreviewTextInput,
        /// <summary>
        /// 清除
        /// </summary>
        Clear,
        /// <summary>
        /// 清除-接受
        /// </summary>
        ClearVerify,
        /// <summary>
        /// 清除-取消
        /// </summary>
        ClearCancel,
        /// <summary>
        /// 清除-數值輸入檢查
        /// </summary>
        ClearDefaultValuePreviewTextInput
    }
}
