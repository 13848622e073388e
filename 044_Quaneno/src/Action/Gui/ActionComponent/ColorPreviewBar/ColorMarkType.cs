/*
 * Three color mark kinds, numbered NoChange 0, GradualChange 1 and OnRoute 2.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent.ColorPreviewBar
{
  /// <summary>
  /// 顏色標類型
  /// </summary>
  public enum ColorMarkType
  {
    NoChange,
    GradualChange,
    OnRoute
  }
}
