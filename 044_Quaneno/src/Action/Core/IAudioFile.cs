using System;
using System.Collections.Generic;

namespace Quaneno.Action.Core
{
  /// <summary>
  /// 音訊檔特性定義
  /// </summary>
  public interface IAudioFile
  {
    /// <summary>
    /// 取的或設定檔案完整路徑
    /// </summary>
    String FilePath { get; set; }

    /// <summary>
    /// 取的或設定檔案名稱
    /// </summary>
    String FileName { get; set; }

    /// <summary>
    /// 取的或設定檔案變更狀態
    /// </summary>
    Boolean IsChanged { get; set; }

    /// <summary>
    /// 取的或設定聲音檔的取樣集合
    /// </summary>
    List<Int32> Samples { get; set; }

    /// <summary>
    /// 取的或設定取樣頻率
    /// </summary>
    Double SampleRate { get; set; }
      
    /// <summary>
    /// 複製一個音訊檔物件
    /// </summary>
    /// <returns></returns>
    IAudioFile Clone();
  }
}
