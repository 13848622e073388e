namespace Quaneno.Assembly.Linker.Core.Relocs
{
  /// <summary>
  /// 再配置を評価するためのインタフェースです。
  /// </summary>
  interface IRelocEvaluator
  {
    /// <summary>
    /// 再配置を評価し、整数値を返します。
    /// </summary>
    /// <param name="reloc_item">再配置アイテム</param>
    /// <param name="rom_width">出力サイズ</param>
    /// <returns>評価結果</returns>
    int EvaluateInt(RelItem reloc_item, RomWidth rom_width);
    /// <summary>
    /// Companion to EvaluateInt that returns the evaluated value without applying the mask for the
    /// given ROM width.
    /// </summary>
    int EvaluateIntWithoutMask(RelItem reloc_item, RomWidth rom_width);
  }
}
