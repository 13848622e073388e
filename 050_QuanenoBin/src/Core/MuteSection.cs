using System;
namespace Quaneno.Bin.Core;

/// <summary>
/// ミュートセクション
/// </summary>
public class MuteSection : IOption
{
    /// <summary>
    /// 無音データの長さ
    /// </summary>
    public long MuteLength { get; set; }

    /// <summary>
    /// ミュートの演奏速度(Hz)
    /// </summary>
    public int PlaySpeed { get; set; }

    /// <summary>
    /// オプションのテーブルを取得
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="optionItem"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public Option<T> GetOption<T>(OptionItem optionItem)
    {
        // A false result, whether from an unknown item or a wrong T, is turned into a plain
        // Exception.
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

        // This section exposes only MuteLength and PlaySpeed. Any other item, FileName included,
        // returns false.
        OptionList option = new OptionList();
        option.Add(OptionItem.MuteLength, MuteLength, MuteLength);
        option.Add(OptionItem.PlaySpeed, PlaySpeed, PlaySpeed);
        if (!option.ContainsKey(optionItem))
            return false;
        // A null here means T differs from the stored option type, and that is reported the same
        // way as a missing item.
        result = option[optionItem] as Option<T>;
        if (result == null)
            return false;
        return true;
    }
}
