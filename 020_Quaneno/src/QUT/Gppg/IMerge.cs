#pragma warning disable 162;
namespace QUT.Gppg {
    /// <summary>
    /// Joins two location spans, used when a rule covers several tokens.
    /// </summary>
#if EXPORT_GPPG
    public interface IMerge<TSpan>
#else
    interface IMerge<TSpan>
#endif
    {
        TSpan Merge(TSpan last);
    }

}
#pragma warning restore 162
