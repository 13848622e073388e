/*
 * Left is 0 here, the reverse of RulerComponent.Ruler.VerticalScaleDock.
 */
using System;

namespace Quaneno.Action.Gui.RulerProperties
{
  /// <summary>
  /// 垂直刻度方向
  /// </summary>
  public enum VerticalScaleDock
  {
    Left,
    Right
  }
}
