/*
 * Parses marker labels of the form M<number>-<n>-<n>-<n>-<track> into a marker number and a track
 * index for MetaEventConvert. Only the number and the last field are kept.
 */
namespace Quaneno.Md2FileConverter.Conversions
{
  using System.Text.RegularExpressions;

  /// <summary>挿入マーカー情報を表します。</summary>
  internal class InsertMarker
  {
    private InsertMarker(int number, int track)
    {
      Number = number;
      Track = track;
    }

    /// <summary>マーカー名を取得します。</summary>
    public string Name => string.Empty;

    /// <summary>マーカー番号を取得します。</summary>
    public int Number { get; private set; }

    /// <summary>対象トラックを取得します。</summary>
    public int Track { get; private set; }

    /// <summary>指定したラベルの文字列からマーカー情報を取得を試み、この操作が成功したかどうかを示す値を返します。</summary>
    /// <param name="label">マーカーラベルを指定します。</param>
    /// <param name="marker">この操作が成功すると、指定したラベルの文字列から取得したマーカー情報が格納されます。ラベルの分析に失敗した場合は、<c>null</c>が格納されます。</param>
    /// <returns>ラベルの分析に成功した場合は <c>true</c>。それ以外の場合は <c>false</c>。</returns>
    internal static bool TryParse(string label, out InsertMarker marker)
    {
      // marker is null on every failure path.
      marker = null;

      // [M][番号]-[数値]-[数値]-[数値]-[トラック]
      const string MarkerNamePattern =
              @"^[Mm](\d+)" +  // [M][番号]
              @"\-(\d+)"    +  // [数値]
              @"\-(\d+)"    +  // [数値]
              @"\-(\d+)"    +  // [数値]
              @"\-(\d+)"    +  // [トラック]
              "$";
      var match = Regex.Match(label, MarkerNamePattern, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
      // Each captured group must also fit in an int, so an over-long digit run fails even though
      // the pattern matches. The number must lie between 1 and 255, and the three middle fields
      // are read but discarded.
      if (!match.Success || !int.TryParse(match.Groups[1].Value, out var number) ||
          !int.TryParse(match.Groups[2].Value, out var _) ||
          !int.TryParse(match.Groups[3].Value, out var _) ||
          !int.TryParse(match.Groups[4].Value, out var _) ||
          !int.TryParse(match.Groups[5].Value, out var track) || number < 1 || number > 255)
        return false;

      // The label's track is shifted up by one to line up with AssignConversionChannel's minus
      // one. "M12-0-0-0-3" gives Number 12 and Track 4, which lands on conversion channel 3.
      marker = new InsertMarker(number, track + 1);
      return true;
    }
  }
}
