using System;

namespace Quaneno.Action.Gui.QColor
{
  /// <summary>
  /// Q彩輪顏色點滑鼠事件處理常式
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  public delegate void QColorWheelControlColorPointMouseEventHandler(Object sender, QColorWheelControlColorPointMouseEventArgs e);
}
