using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// Zero is First with the label "1st".
/// </summary>
public enum SentencesModeType
{
    [Description("1st")]
    First = 0,

    [Description("2nd")]
    Second = 1
}
