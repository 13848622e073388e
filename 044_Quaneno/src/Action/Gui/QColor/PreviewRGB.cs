/*
 * Seven channel combinations for preview: all three channels, each pair, and each single channel.
 */
using System;

namespace Quaneno.Action.Gui.QColor
{
  /// <summary>
  /// RGB改變類型
  /// </summary>
  public enum PreviewRGB
  {
    RGB,
    RG,
    GB,
    RB,
    R,
    G,
    B
  }
}
