using System;
namespace Quaneno.Bin.Core;

/// <summary>
/// NY2ボイスセクション
/// </summary>
public class NY2VoiceSection : IOption
{
    /// <summary>
    /// FileName
    /// </summary>
    public string FileName { get; set; } = string.Empty;

    /// <summary>
    /// サンプルレート
    /// </summary>
    public int SampleRate { get; set; }

    /// <summary>
    /// 演奏速度
    /// </summary>
    public int PlaySpeed { get; set; }

    /// <summary>
    /// ソースの長さ
    /// </summary>
    public long SourceLength { get; set; }

    /// <summary>
    /// 拡大率
    /// </summary>
    public string Factor { get; set; } = string.Empty;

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
    /// ベースミュート
    /// </summary>
    public byte BaseMute { get; set; }

    /// <summary>
    /// 無音データの長さ
    /// </summary>
    public long MuteLength { get; set; }

    /// <summary>
    /// テストジャンプサイズ
    /// </summary>
    public long TestJumpRomSize { get; set; }

    /// <summary>
    /// セクションID
    /// </summary>
    public int SectionId { get; set; }

    /// <summary>
    /// 開始アドレス
    /// </summary>
    public long StartAddress { get; internal set; }

    /// <summary>
    /// ファイルパス
    /// </summary>
    public string FilePath { internal get; set; } = string.Empty;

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
        // The caller gets a plain Exception for either an unknown item or a T that does not match
        // the stored option.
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

        // A new table is built on every lookup, so it never goes stale but is rebuilt each time.
        OptionList option = new OptionList()
        {
            {OptionItem.FileName, FileName },
        };
        option.Add(OptionItem.SampleRate, SampleRate, SampleRate);
        option.Add(OptionItem.PlaySpeed, PlaySpeed, PlaySpeed);
        option.Add(OptionItem.SourceLength, SourceLength, SourceLength);
        // Factor is a string and is added without a second numeric argument, like FileName.
        option.Add(OptionItem.Factor, Factor);
        option.Add(OptionItem.JumpRomSize, JumpRomSize, JumpRomSize);
        option.Add(OptionItem.SectionRomCount, SectionRomCount, SectionRomCount);
        option.Add(OptionItem.RomSize, RomSize, RomSize);
        // BaseMute is a byte, so it is looked up with T matching how Add stores a byte entry.
        option.Add(OptionItem.BaseMute, BaseMute, BaseMute);
        option.Add(OptionItem.MuteLength, MuteLength, MuteLength);
        option.Add(OptionItem.TestJumpRomSize, TestJumpRomSize, TestJumpRomSize);
        option.Add(OptionItem.SectionID, SectionId, SectionId);
        option.Add(OptionItem.StartAddress, StartAddress, StartAddress);
        option.Add(OptionItem.OtpRomSize, OtpRomSize, OtpRomSize);


        if (!option.ContainsKey(optionItem))
            return false;
        // When T does not match the stored option type, the result is null and the method returns
        // false.
        result = option[optionItem] as Option<T>;
        if (result == null)
            return false;
        return true;
    }
}
