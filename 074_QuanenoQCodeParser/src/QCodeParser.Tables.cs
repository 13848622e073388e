namespace Quaneno.QCode.Parser
{
    /// <summary>
    /// Table set-up of the generated parser.
    /// </summary>
    /// <remarks>
    /// The rule and state tables come from the grammar file, which the project does not hold;
    /// rules, states and nonTerms stay null until the parser is generated again, and Parse then
    /// reports that the script could not be parsed instead of running the automaton.
    /// </remarks>
    public partial class QCodeParser
    {
        /// <summary>
        /// Whether the generated tables are present.
        /// </summary>
        internal static bool HasTables
        {
            get { return rules != null && states != null && nonTerms != null; }
        }

        protected override void Initialize()
        {
            InitSpecialTokens((int)Tokens.error, (int)Tokens.EOF);
            if (HasTables)
            {
                InitStates(states);
                InitRules(rules);
                InitNonTerminals(nonTerms);
            }
        }

        protected override string TerminalToString(int terminal)
        {
            if (aliases != null && aliases.ContainsKey(terminal))
            {
                return aliases[terminal];
            }
            if (((Tokens)terminal).ToString() != terminal.ToString(System.Globalization.CultureInfo.InvariantCulture))
            {
                return ((Tokens)terminal).ToString();
            }
            return CharToString((char)terminal);
        }
    }
}
