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
    vdx
  }
}
