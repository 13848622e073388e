/*
 * Right is 0 here, unlike RulerProperties.VerticalScaleDock, where Left is 0.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent.RulerComponent.Ruler
{
  /// <summary>
  /// 垂直刻度方向
  /// </summary>
  public enum VerticalScaleDock
  {
    Right,
    Left
  }
}
