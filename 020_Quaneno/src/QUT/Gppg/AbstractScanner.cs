namespace QUT.Gppg {
    /// <summary>
    /// Base of the scanners the parsers read from: yylex returns the next token number and leaves
    /// its semantic value in yylval and its location in yylloc.
    /// </summary>
    public abstract class AbstractScanner<TValue, TSpan>
    {
        /// <summary>
        /// A field, so scanner actions can set the members of a struct value in place.
        /// </summary>
        public TValue yylval;

        public virtual TSpan yylloc
        {
            get { return default(TSpan); }
            set { }
        }

        public abstract int yylex();

        /// <summary>
        /// Called by the parser with its syntax error message; the default drops it.
        /// </summary>
        public virtual void yyerror(string format, params object[] args) { }
    }
}
