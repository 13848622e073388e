using System.ComponentModel;

namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// 单目以及双目运算符
    /// </summary>
    public enum OperatorId
    {
        /// <summary>
        /// UNKNOWN is the value 0, so an unset operator is the default and matches no symbol. Each
        /// other member carries its source symbol in a Description attribute, which lets code map
        /// between enum values and text in both directions. Keep the symbols unique, because two
        /// members with the same description would make reverse lookup ambiguous. EQUAL means
        /// assignment "=", not comparison; NOT_EQUAL, MORE, MORE_EQUAL, LESS and LESS_EQUAL are the
        /// comparison operators. Members are numbered implicitly by their order, so inserting a new
        /// member shifts every value after it. This matters wherever values are stored or compared
        /// numerically, so add new members at the end. Brackets, punctuation and FROM_TO ".." share
        /// this enum with the arithmetic operators, so checks for an arithmetic operator must list
        /// the members explicitly instead of relying on a numeric range.
        /// </summary>
        UNKNOWN,

        /// <summary>
        /// ++
        /// </summary>
        [Description("++")]
        INCREMENT,

        /// <summary>
        /// --
        /// </summary>
        [Description("--")]
        DECREMENT,

        /// <summary>
        /// +
        /// </summary>
        [Description("+")]
        PLUS,

        /// <summary>
        /// -
        /// </summary>
        [Description("-")]
        MINUS,

        /// <summary>
        /// *
        /// </summary>
        [Description("*")]
        MULTIPLY,

        /// <summary>
        /// /
        /// </summary>
        [Description("/")]
        DIVIDE,

        /// <summary>
        /// %
        /// </summary>
        [Description("%")]
        MODULO,

        /// <summary>
        /// &amp;
        /// </summary>
        [Description("&")]
        AND,

        /// <summary>
        /// |
        /// </summary>
        [Description("|")]
        OR,

        /// <summary>
        /// ^
        /// </summary>
        [Description("^")]
        XOR,

        /// <summary>
        /// !
        /// </summary>
        [Description("!")]
        NOT,

        /// <summary>
        /// &lt;&lt;
        /// </summary>
        [Description("<<")]
        LEFT_SHIFT,

        /// <summary>
        /// >>
        /// </summary>
        [Description(">>")]
        RIGHT_SHIFT,

        /// <summary>
        /// =
        /// </summary>
        [Description("=")]
        EQUAL,

        /// <summary>
        /// +=
        /// </summary>
        [Description("+=")]
        PLUS_EQUAL,

        /// <summary>
        /// -=
        /// </summary>
        [Description("-=")]
        MINUS_EQUAL,

        /// <summary>
        /// !=
        /// </summary>
        [Description("!=")]
        NOT_EQUAL,

        /// <summary>
        /// &gt;
        /// </summary>
        [Description(">")]
        MORE,

        /// <summary>
        /// &gt;=
        /// </summary>
        [Description(">=")]
        MORE_EQUAL,

        /// <summary>
        /// &lt;
        /// </summary>
        [Description("<")]
        LESS,

        /// <summary>
        /// &lt;=
        /// </summary>
        [Description("<=")]
        LESS_EQUAL,

        /// <summary>
        /// (
        /// </summary>
        [Description("(")]
        LEFT_PAREN,

        /// <summary>
        /// )
        /// </summary>
        [Description(")")]
        RIGHT_PAREN,

        /// <summary>
        /// [
        /// </summary>
        [Description("[")]
        LEFT_BRACKET,

        /// <summary>
        /// ]
        /// </summary>
        [Description("]")]
        RIGHT_BRACKET,

        /// <summary>
        /// {
        /// </summary>
        [Description("{")]
        LEFT_BRACE,

        /// <summary>
        /// }
        /// </summary>
        [Description("}")]
        RIGHT_BRACE,

        /// <summary>
        /// ?
        /// </summary>
        [Description("?")]
        QUESTION,

        /// <summary>
        /// @
        /// </summary>
        [Description("@")]
        AT,

        /// <summary>
        /// ~
        /// </summary>
        [Description("~")]
        TILDE,

        /// <summary>
        /// :
        /// </summary>
        [Description(":")]
        COLON,

        /// <summary>
        /// ,
        /// </summary>
        [Description(",")]
        COMMA,

        /// <summary>
        /// ..
        /// </summary>
        [Description("..")]
        FROM_TO
    }
}
