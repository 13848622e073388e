using System;

namespace Quaneno.Action.Commands.Menu
{
  /// <summary>
  /// 指令功能表的指令類型
  /// </summary>
  public enum MenuCommandType
  {
    /// <summary>
    /// Menu command kinds, listed alphabetically. If any code stores or compares these values as
    /// integers, inserting a new entry shifts every later value.
    /// </summary>
    Add,            // 增加
    AddCustomColor, // 新增自訂色
    Clear,          // 清除
    ClearAll,       // 全部清除
    ClearAllActionMark,       // 全部清除Action Mark
    ColorWheelMode, // 色環模式
    Copy,       // 複製
    Delete,       // 刪除
    EqualInterval,      // 等間
    Export,       // 匯出
    GradualChange,      // 漸變
    Import,       // 匯入
    InsertActionMark,   // 加入ActionMark
    Loop,       // 循環
    MarkList,       // 標記列表
    MarkProperties,       // 標記屬性
    MarkView,     // 標記檢視
    NoChange,       // 不變
    OnRoute,       // 跑馬燈
    Paste,        // 貼上
    Properties,        // 屬性
    RGBSwitch,                // RGB切換
    Redo,         // 重作
    RemoveActionMark,        // 移除ActionMark
    RemoveMark,       // 移除標記
    Reset,        //重置
    Reverse,       // 反向
    Undo,        // 復原
    ZoomIn,       // 放大
    ZoomOut,      // 縮小
  }
}
