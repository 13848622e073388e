/*
 * Node visibility: Visible is 0, so it is the enum's default value.
 */
using System;

namespace Quaneno.Action.Gui.GammaAdjustComponent
{
  /// <summary>
  /// 節點可見類型
  /// </summary>
  public enum NodeMode
  {
    Visible,
    Invisible
  }
}
