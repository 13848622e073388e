using System;
namespace Quaneno.Bin.Core;

/// <summary>
/// MIDIセクション
/// </summary>
public class MidiSection : IOption
{
    /// <summary>
    /// テンポ
    /// </summary>
    public int Tempo { get; set; }

    /// <summary>
    /// テンポ演奏
    /// </summary>
    public int PlayTempo { get; set; }

    /// <summary>
    /// ジャンプサイズ
    /// </summary>
    public long JumpRomSize { get; set; }

    /// <summary>
    /// フルサイズ
    /// </summary>
    public long RomSize { get; set; }

    /// <summary>
    /// テストジャンプサイズ
    /// </summary>
    public long TestJumpRomSize { get; set; }

    /// <summary>
    /// 演奏の長さ
    /// </summary>
    public int PlayTime { get; set; }

    /// <summary>
    /// セクションID
    /// </summary>
    public int SectionId { get; set; }

    /// <summary>
    /// 開始アドレス
    /// </summary>
    public long StartAddress { get; internal set; }

    /// <summary>
    /// セクションの最大サイズ
    /// </summary>
    public long SectionRomCount { get; set; }

    /// <summary>
    /// ファイル名
    /// </summary>
    public string FileName { get; set; } = string.Empty;

    /// <summary>
    /// jsonなどを吐き出した際にreplaceする用
    /// </summary>
    public long OtpRomSize { get; set; }

    /// <summary>
    /// ファイルパス
    /// </summary>
    public string FilePath { internal get; set; } = string.Empty;

    /// <summary>
    /// オプションのテーブルを取得
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="optionItem"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public Option<T> GetOption<T>(OptionItem optionItem)
    {
        // Either failure in TryGetOption ends here: the item is not in this section's table, or
        // the stored option is not an Option<T> for the requested T.
        if (TryGetOption<T>(optionItem, out var result))
            return result;
        throw new Exception("Option Item 不存在。");
    }

    /// <summary>
    /// オプションのテーブルを取得(存在チェック)
    /// </summary>
    /// <param name="optionItem"></param>
    /// <param name="result"></param>
    /// <returns></returns>
    public bool TryGetOption<T>(OptionItem optionItem, out Option<T>? result)
    {
        // The out value stays null on every false return, so callers must check the return value
        // before using it.
        result = null;

        // The table is rebuilt on every call, so it always reflects the current property values
        // and is never cached between lookups.
        OptionList option = new OptionList()
        {
            {OptionItem.FileName, FileName },
        };
        option.Add(OptionItem.Tempo, Tempo, Tempo);
        option.Add(OptionItem.PlayTempo, PlayTempo, PlayTempo);
        option.Add(OptionItem.JumpRomSize, JumpRomSize, JumpRomSize);
        option.Add(OptionItem.RomSize, RomSize, RomSize);
        option.Add(OptionItem.TestJumpRomSize, TestJumpRomSize, TestJumpRomSize);
        option.Add(OptionItem.SectionRomCount, SectionRomCount, SectionRomCount);
        // PlayTime is an int here but is stored as Option<long>, so callers must ask for T = long,
        // or the cast below yields null.
        option.Add<long>(OptionItem.PlayTime, PlayTime, PlayTime);
        option.Add(OptionItem.SectionID, SectionId, SectionId);
        option.Add(OptionItem.StartAddress, StartAddress, StartAddress);
        option.Add(OptionItem.OtpRomSize, OtpRomSize, OtpRomSize);

        if (!option.ContainsKey(optionItem))
            return false;
        // A type mismatch between T and the stored option type gives null here rather than an
        // exception.
        result = option[optionItem] as Option<T>;
        if (result == null)
            return false;
        return true;
    }
}
