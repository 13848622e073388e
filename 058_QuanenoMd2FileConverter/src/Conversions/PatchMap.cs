namespace Quaneno.Md2FileConverter.Conversions
{
  using Audio.Idb2;
  using Collection;
  using Core;
  using QFile;

  /// <summary>MIDI のプログラムチェンジと NY5X の楽器の関連付けを行うクラスです。</summary>
  internal class PatchMap
  {
    /// <summary>対応する IDB 楽器を表す <see cref="IdbFileV2Patch"/>です。</summary>
    public IdbFileV2Patch IdbPatch;

    /// <summary>対応する変換済楽器を表す <see cref="IdbFileV2Patch"/>です。</summary>
    public IdbFileV2Patch ConversionPatch;

    /// <summary>2つの楽器情報を指定して、クラスの新しいインスタンスを初期化します。</summary>
    /// <param name="idbPath">対応する IDB 楽器を表す <see cref="IdbFileV2Patch"/>を指定します。</param>
    /// <param name="conversionPatch">対応する変換済楽器を表す <see cref="IdbFileV2Patch"/>を指定します。</param>
    public PatchMap(IdbFileV2Patch idbPath, IdbFileV2Patch conversionPatch)
    {
      // IdbPatch is the source from the database; ConversionPatch is the output patch that gathers
      // only the sub-patches actually used.
      IdbPatch = idbPath;
      ConversionPatch = conversionPatch;
    }

    /// <summary>情報が空であるかどうかを取得します。</summary>
    public bool IsEmpty => IdbPatch == null || ConversionPatch == null;

    /// <summary>値を表す文字列を取得します。</summary>
    /// <returns>値を表す文字列を返します。</returns>
    public override string ToString()
    {
      return string.Format("Idb Patch:{0}, Cov. Patch:{1}", IdbPatch, ConversionPatch);
    }
  }
}
