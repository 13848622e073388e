using System;
using System.ComponentModel;

namespace Quaneno.ActionConverter.Action
{
  /// <summary>
  /// 縮放模式類型
  /// </summary>
  public enum ConvertMode
  {
    /// <summary>
    /// 取樣
    /// </summary>
    [Description("Sample")]
    Sample,

    /// <summary>
    /// 斜率
    /// </summary>
    [Description("Slope")]
    Slope
  }
}
