using System;

namespace Quaneno.Action.Gui.QColor
{
  /// <summary>
  /// Q彩顏色點事件處理常式
  /// </summary>
  /// <param name="sender"></param>
  /// <param name="e"></param>
  public delegate void QColorWheelControlColorPointEventHandler(Object sender, QColorWheelControlColorPointEventArgs e);
}
