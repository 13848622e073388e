using System;

namespace Quaneno.Action.Commands.Menu
{
  /// <summary>
  /// Action視窗的編輯功能表指令選單狀態更新
  /// </summary>
  public interface IStatusUpdate
  {
    /// <summary>
    /// 更新指令的狀態
    /// </summary>
    void UpdateStatus();

    /// <summary>
    /// 更新指令的顯示文字
    /// </summary>
    void UpdateText();
  }
}
