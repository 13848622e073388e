using System;

namespace Quaneno.QCode.Syntax
{
    public abstract class Token : IToken
    {
        /// <summary>
        /// Derived reserved tokens override IsReserved instead of using this field.
        /// </summary>
        private bool isResv = false;
        private string text = String.Empty;
        private Location location = Location.NO_LOCATION;

        /// <summary>
        /// The constructor replaces the NO_LOCATION default.
        /// </summary>
        protected Token(string text, Location location)
        {
            this.text = text;
            this.location = location;
        }

        #region ISourceNode Members

        /// <summary>
        /// Gets original text from source code.
        /// </summary>
        public string OriginalText {
            get { return text; }
        }

        /// <summary>
        /// Gets the location information.
        /// </summary>
        public Location Location { get { return location; } internal set { location = value; } }

        /// <summary>
        /// Gets a value only true while the token is system reserved.
        /// </summary>
        public virtual bool IsReserved { get { return isResv;} internal set{isResv = value;} }

        #endregion

        public virtual void Accept(IVisitor visitor)
        {
            visitor.AcceptToken(this);
        }

        /// <summary>
        /// Returning the source text lets tokens be written back out unchanged.
        /// </summary>
        public override string ToString()
        {
            return OriginalText;
        }
    }
}
