/*
 * A reserved-word token that also carries a bit number; its constructor replaces the Name that the
 * base set from the source text with the given name.
 */
namespace Quaneno.QCode.Syntax
{
    public class ReservedWordBitToken : ReservedWordToken, IKeywordBitToken
    {
        public int Bit { get; private set; }

        public ReservedWordBitToken(string text, string name, ReservedWordId id, int bit, Location location)
            : base(text, id, location) 
        {
            this.Name = name;
            this.Bit = bit;
        }
    }
}
