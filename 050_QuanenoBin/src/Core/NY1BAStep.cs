/*
 * Represents a step that drives seven pins, OKY1 and IO1 through IO6, and serves its values as
 * typed options. PinTypes builds a new list per read, and the base constructor uses it to seed
 * OutputSignal with an empty string per pin; GetOption in the base class throws when TryGetOption
 * here returns false.
 */
using System.Collections.Generic;
using Quaneno.Bin.Core.Options;
namespace Quaneno.Bin.Core;

/// <summary>
/// NY1BA搬送パルスシーケンスステップ
/// </summary>
public class NY1BAStep : NY1BaseStep
{
    /// <summary>
    /// ピンの割り当て
    /// </summary>
    public override List<PinType> PinTypes => new List<PinType>()
    {
        PinType.OKY1,
        PinType.IO1,
        PinType.IO2,
        PinType.IO3,
        PinType.IO4,
        PinType.IO5,
        PinType.IO6,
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

        // Each call builds a fresh table from the current properties, so edits made after
        // construction are seen; IsEnd carries 1 or 0 as its second value.
        var table = new Dictionary<OptionItem, BaseOption>()
        {
            {OptionItem.Sentence, new Option<int>(Sentence, Sentence)},
            {OptionItem.SectionName, new Option<string>(SectionName)},
            {OptionItem.SectionIndex, new Option<int>(SectionIndex, SectionIndex) },
            {OptionItem.PlayTime, new Option<long>(PlayTime, PlayTime )},

            {OptionItem.IsEnd, new Option<bool>(IsEnd, IsEnd ? 1 : 0) },
            {OptionItem.Extension, new Option<string>(Extension )},

            {OptionItem.SectionType, new Option<byte>(SectionType,SectionType) },

            {OptionItem.OKY1, new Option<string>(OutputSignal[PinType.OKY1]) },

            {OptionItem.IO1, new Option<string>( OutputSignal[PinType.IO1] )},
            {OptionItem.IO2, new Option<string>( OutputSignal[PinType.IO2] )},
            {OptionItem.IO3, new Option<string>( OutputSignal[PinType.IO3] )},
            {OptionItem.IO4, new Option<string>( OutputSignal[PinType.IO4] )},
            {OptionItem.IO5, new Option<string>( OutputSignal[PinType.IO5] )},
            {OptionItem.IO6, new Option<string>( OutputSignal[PinType.IO6] )},
        };

        if (!table.ContainsKey(optionItem))
            return false;
        // A type mismatch, such as T being int for the long PlayTime, leaves result null and the
        // method returns false.
        result = table[optionItem] as Option<T>;
        if (result == null)
            return false;
        return true;
    }
}
