/*
 * Represents a step that drives three pins, OKY1, IO1 and IO2, and serves its values as typed
 * options. The base constructor reads PinTypes to seed OutputSignal with an empty string per pin,
 * which is what lets the pin lookups in TryGetOption find their keys.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
namespace Quaneno.Bin.Core;

/// <summary>
/// NY1AA搬送パルスシーケンスステップ
/// </summary>
public class NY1AAStep : NY1BaseStep
{
    /// <summary>
    /// ピンの割り当て
    /// </summary>
    public override List<PinType> PinTypes => new List<PinType>()
    {
        PinType.OKY1,
        PinType.IO1,
        PinType.IO2,
    };

    /// <summary>
    /// オプションのテーブルを取得
    /// </summary>
    /// <param name="optionItem"></param>
    /// <param name="result"></param>
    /// <returns></returns>
    public override bool TryGetOption<T>(OptionItem optionItem, out Option<T>? result)
    {
        result = null;

        // Rebuilt from current property values on each call, and a pin missing from OutputSignal
        // makes this throw KeyNotFoundException.
        var table = new Dictionary<OptionItem, BaseOption>()
        {
            {OptionItem.Sentence, new Option<int>(Sentence, Sentence)},
            {OptionItem.SectionName, new Option<string>(SectionName)},
            {OptionItem.PlayTime, new Option<long>(PlayTime, PlayTime )},

            {OptionItem.SectionIndex, new Option<int>(SectionIndex, SectionIndex) },
            {OptionItem.IsEnd, new Option<bool>(IsEnd, IsEnd ? 1 : 0) },
            {OptionItem.Extension, new Option<string>(Extension )},

            {OptionItem.SectionType, new Option<byte>(SectionType,SectionType) },

            {OptionItem.OKY1, new Option<string>(OutputSignal[PinType.OKY1]) },

            {OptionItem.IO1, new Option<string>( OutputSignal[PinType.IO1] )},
            {OptionItem.IO2, new Option<string>( OutputSignal[PinType.IO2] )},
        };

        if (!table.ContainsKey(optionItem))
            return false;
        // Null when T differs from the stored type, e.g. Option<int> requested for PlayTime, which
        // is stored as Option<long>.
        result = table[optionItem] as Option<T>;
        if (result == null)
            return false;
        return true;
    }
}
