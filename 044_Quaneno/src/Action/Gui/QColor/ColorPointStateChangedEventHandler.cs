using System;

namespace Quaneno.Action.Gui.QColor
{
  /// <summary>
  /// 顏色點狀態改變事件處理常式
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  public delegate void ColorPointStateChangedEventHandler(Object sender, QColorWheelControlColorPointStateChangedEventArgs e);
}
