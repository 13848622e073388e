/*
 * The base for non-token source text kept with its location. It never counts as reserved, and
 * visitors receive it through AcceptTrivia instead of AcceptToken.
 */
namespace Quaneno.QCode.Syntax
{
    public abstract class Trivia : IToken
    {
        #region Constructor

        internal Trivia(string text, Location location)
        {
            this.location = location;
            this.text = text;
        }

        #endregion

        #region Private members

        string text;
        Location location;

        #endregion

        #region IToken

        public string OriginalText { get { return text; } }
        /// <summary>
        /// Unlike Token, the location and text cannot be changed after construction.
        /// </summary>
        public Location Location { get { return location; } } 
        public bool IsReserved { get { return false; } } 

        #endregion

        public override string ToString()
        {
            return text;
        }

        public virtual void Accept(IVisitor visitor)
        {
            visitor.AcceptTrivia(this);
        }
    }
}
