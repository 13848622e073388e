using System;
namespace Quaneno.Bin.Core;

/// <summary>
/// NY2ミュートセクション
/// </summary>
public class NY2MuteSection : IOption
{
    /// <summary>
    /// 無音データの長さ
    /// </summary>
    public long MuteLength { get; set; }

    /// <summary>
    /// 演奏速度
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
    /// jsonなどを吐き出した際にreplaceする用
    /// </summary>
    public long OtpRomSize { get; set; }

    /// <summary>
    /// オプションのテーブルを取得
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="optionItem"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public Option<T> GetOption<T>(OptionItem optionItem)
    {
        // Both lookup failures end in the same plain Exception, so callers cannot tell a missing
        // item from a wrong T.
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
        result = null;

        // Unlike the other sections with a table, this one has no FileName entry, so asking for
        // FileName returns false.
        OptionList option = new OptionList();
        option.Add(OptionItem.MuteLength, MuteLength, MuteLength);
        option.Add(OptionItem.PlayTempo, PlayTempo, PlayTempo);
        option.Add(OptionItem.JumpRomSize, JumpRomSize, JumpRomSize);
        option.Add(OptionItem.RomSize, RomSize, RomSize);
        option.Add(OptionItem.TestJumpRomSize, TestJumpRomSize, TestJumpRomSize);
        option.Add(OptionItem.SectionRomCount, SectionRomCount, SectionRomCount);
        // The int PlayTime is widened and stored as Option<long>. Request it with T = long, or the
        // lookup fails.
        option.Add<long>(OptionItem.PlayTime, PlayTime, PlayTime);
        option.Add(OptionItem.SectionID, SectionId, SectionId);
        option.Add(OptionItem.StartAddress, StartAddress, StartAddress);
        option.Add(OptionItem.OtpRomSize, OtpRomSize, OtpRomSize);


        if (!option.ContainsKey(optionItem))
            return false;
        // A mismatched T yields null here, which this method reports as false instead of throwing.
        result = option[optionItem] as Option<T>;
        if (result == null)
            return false;
        return true;
    }
}
