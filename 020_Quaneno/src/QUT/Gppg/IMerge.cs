#pragma warning disable 162;
namespace QUT.Gppg {
    /// <summary>
    /// Joins two location spans, used when a rule covers several tokens.
    /// </summary>
    interface IMerge<TSpan>
    {
        TSpan Merge(TSpan last);
    }

}
#pragma warning restore 162
