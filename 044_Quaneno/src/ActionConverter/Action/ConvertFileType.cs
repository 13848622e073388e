using System;

namespace Quaneno.ActionConverter.Action
{
  /// <summary>
  /// 轉換格檔案類型
  /// </summary>
  public enum ConvertFileType 
  {
    /// <summary>
    /// 聲音檔
    /// </summary>
    vix,

    /// <summary>
    /// 資料檔
    /// </summary>
    vdx,

    // The other names callers use: one data list per pin (vix), or all pins in one (vdx).
    EachPinFile = vix,
    None = vix,
    SingleFile = vdx,
    ListVdxFile = vdx,
    NullTerminateListFile = vdx
  }
}
