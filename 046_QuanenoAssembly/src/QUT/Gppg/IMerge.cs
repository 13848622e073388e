/*
 * Lets a span type join itself with a later span into one; ParsingLocation implements it.
 */
namespace QUT.Gppg
{
    internal interface IMerge<TSpan>
    {
        TSpan Merge(TSpan last);
    }
}
