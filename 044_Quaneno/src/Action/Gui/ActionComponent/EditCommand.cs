using System;

namespace Quaneno.Action.Gui.ActionComponent
{
  /// <summary>
  /// Commands for editing signals. LevelHight is spelled this way in code. Copy, Paste, Undo and
  /// Redo also appear in MenuCommandType as a separate enum.
  /// </summary>
  public enum EditCommand
  { 
    LevelLow, //低準位
    LevelHight, //高準位
    LevelControl, //準位控制
    Ascend, //漸層上升
    Descend, //漸層下降
    Flashing, //閃爍
    Invert, //反轉
    Reverse, //反向
    Offset, //偏移
    Shift, //極性位移
    Copy, //複製
    Cut, //剪下
    Paste, //貼上
    Undo, //復原
    Redo, //重作
    QColor, //Q彩
    QActionWithPower, // QAction時間功率
    QActionWithLevel, // QAction準位
    QActionWithEnvelope, // QAction包絡線
    PowerMeter, //電源計量
  }
}
