/*
 * Nine values: Center plus eight directions, listed clockwise starting from Left.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent
{
  /// <summary>
  /// 迪卡兒八大方位類型
  /// </summary>
  public enum EightDirections
  { 
    Center,
    Left,
    LeftTop,
    Top,
    RightTop,
    Right,
    RightBottom,
    Bottom,
    LeftBottom
  }
}
