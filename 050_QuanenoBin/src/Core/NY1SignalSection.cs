using System;
namespace Quaneno.Bin.Core;

/// <summary>
/// NY1セクション
/// </summary>
public class NY1SignalSection : IOption
{
    /// <summary>
    /// 演奏の長さ
    /// </summary>
    public long PlayTime { get; set; }

    /// <summary>
    /// ジャンプサイズ
    /// </summary>
    public long JumpRomSize { get; set; }

    /// <summary>
    /// セクションの最大サイズ
    /// </summary>
    public long SectionRomCount { get; set; }

    /// <summary>
    /// フルサイズ
    /// </summary>
    public long RomSize { get; set; }

    /// <summary>
    /// jsonなどを吐き出した際にreplaceする用
    /// </summary>
    public long OtpRomSize { get; set; }

    /// <summary>
    /// ファイル名
    /// </summary>
    public string FileName { get; set; } = string.Empty;

    /// <summary>
    /// セクションの種類
    /// </summary>
    internal byte SectionType { get; set; }

    /// <summary>
    /// 開始アドレス
    /// </summary>
    public long StartAddress { get; set; }

    /// <summary>
    /// オプションのテーブルを取得
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="optionItem"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public Option<T> GetOption<T>(OptionItem optionItem)
    {
        // This throws the same plain Exception whether the item is missing or T does not match.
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

        // FileName is the only entry added through the collection initializer; every numeric entry
        // passes its value twice through Add.
        OptionList option = new OptionList()
        {
            {OptionItem.FileName, FileName },
        };
        option.Add(OptionItem.JumpRomSize, JumpRomSize, JumpRomSize);
        option.Add(OptionItem.SectionRomCount, SectionRomCount, SectionRomCount);
        option.Add(OptionItem.RomSize, RomSize, RomSize);
        option.Add(OptionItem.PlayTime, PlayTime, PlayTime);
        // SectionType is internal but still reachable through this public lookup, stored with byte
        // as its source type.
        option.Add(OptionItem.SectionType, SectionType, SectionType);
        option.Add(OptionItem.StartAddress, StartAddress, StartAddress);
        option.Add(OptionItem.OtpRomSize, OtpRomSize, OtpRomSize);
        if (!option.ContainsKey(optionItem))
            return false;
        // The cast fails to null when T does not match how the entry was stored, for example int
        // instead of long for PlayTime.
        result = option[optionItem] as Option<T>;
        if (result == null)
            return false;
        return true;
    }
}
