using System;
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
namespace Quaneno.Bin.Core;

/// <summary>
/// NY1搬送パルスシーケンスステップの基底クラス
/// </summary>
public abstract class NY1BaseStep : IStep, IOption
{
    /// <summary>
    /// Field initializers run before this body, so OutputSignal already exists when it is cleared
    /// and filled here.
    /// </summary>
    protected NY1BaseStep()
    {
        OutputSignal.Clear();
        // PinTypes is abstract and is read here before the derived constructor runs, so overrides
        // must not depend on derived instance state.
        foreach (var pinType in PinTypes)
        {
            // Each pin starts with an empty signal string, so the derived lookup tables can index
            // every pin in PinTypes without a missing key.
            OutputSignal.Add(pinType, string.Empty);
        }
    }

    /// <summary>
    /// 基底クラスから派生先で設定するピンの割り当て
    /// </summary>
    public abstract List<PinType> PinTypes { get; }

    /// <summary>
    /// セクションインデックス
    /// </summary>
    public int SectionIndex { get; set; }

    /// <summary>
    /// セクションの種類
    /// </summary>
    internal byte SectionType { get; set; }

    /// <summary>
    /// センテンス
    /// </summary>
    public int Sentence { get; set; }

    /// <summary>
    /// 演奏時間
    /// </summary>
    internal long PlayTime { get; set; }

    /// <summary>
    /// セクション名
    /// </summary>
    internal string SectionName { get; set; } = string.Empty;

    /// <summary>
    /// 最終ステップ
    /// </summary>
    public bool IsEnd { get; set; }

    /// <summary>
    /// ファイル拡張子
    /// </summary>
    public string Extension { get; set; } = string.Empty;

    /// <summary>
    /// PinType別出力する信号
    /// </summary>
    public Dictionary<PinType, string> OutputSignal { get; internal set; } = new Dictionary<PinType, string>();

    /// <summary>
    /// 基底クラスから派生先で実装するオプションのテーブルを取得
    /// </summary>
    /// <param name="optionItem"></param>
    /// <param name="result"></param>
    /// <returns></returns>
    public abstract bool TryGetOption<T>(OptionItem optionItem, out Option<T>? result);

    /// <summary>
    /// オプションのテーブルを取得
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="optionItem"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    public Option<T> GetOption<T>(OptionItem optionItem)
    {
        // This throws a plain Exception for an unknown item or a mismatched T, since TryGetOption
        // reports both as false.
        if (TryGetOption<T>(optionItem, out var result))
            return result;
        throw new Exception("Option Item 不存在。");
    }
}
