using System;

namespace Quaneno.ActionConverter
{
  /// <summary>
  /// 轉換器基底結構定義
  /// </summary>
  public interface IConverter
  {
    /// <summary>
    /// 取得正在轉換中的檔案完整名稱
    /// </summary>
    String CurrentFilePath { get; }

    /// <summary>
    /// 轉換後，是否輸出清單資訊檔
    /// </summary>
    Boolean IsOutputListFile { get; set; }

    /// <summary>
    /// 是否鎖定轉換檔案
    /// </summary>
    Boolean Encrypt { get; set; }

    /// <summary>
    /// 設定輸出目的目錄路徑
    /// </summary>
    String OutputDirectoryPath { set; }

    /// <summary>
    /// 取的ROM空間大小
    /// </summary>
    UInt64 RomSize { get; }

    /// <summary>
    /// Converts the file at the given path. Check Result before using any output.
    /// </summary>
    ConverterResult Convert(String path);
  }
}
