/*
 * A token that keeps an identifier's source text together with a separate name and bit number,
 * both fixed at construction and read through the keyword-bit interface.
 */
namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// re-tokenize identifier as bit type token.
    /// </summary>
    public class IdentifierBitToken : Token, IKeywordBitToken
    {
        public int Bit { get; private set; }

        public IdentifierBitToken(string text, string name, int bit, Location location)
            : base(text, location)
        {
            Name = name;
            Bit = bit;
        }

        #region IKeywordBitToken Members

        public string Name { get; private set; }

        #endregion
    }
}
