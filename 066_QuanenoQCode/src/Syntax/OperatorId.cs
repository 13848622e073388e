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
        FROM_TO,
        // Names the chip compilers (068-072) and the editor (076) use.
        Assign,
        B_NOT,
        BinaryIncrement,
        BooleanNot,
        DivDiv,
        DivTesla,
        Exclamation,
        Logical_AND,
        Logical_OR,
        MulMul,
        Neg,
        ProdTesla,
        Add = PLUS,
        And = AND,
        BitLeftShift = LEFT_SHIFT,
        BitRightShift = RIGHT_SHIFT,
        Dec = DECREMENT,
        Decrement = DECREMENT,
        Div = DIVIDE,
        Divide = DIVIDE,
        Equal = EQUAL,
        Greater = MORE,
        GreaterEqual = MORE_EQUAL,
        GreaterThan = MORE,
        GreaterThanOrEqual = MORE_EQUAL,
        GT = MORE,
        GTE = MORE_EQUAL,
        Inc = INCREMENT,
        Increment = INCREMENT,
        LeftShift = LEFT_SHIFT,
        Less = LESS,
        LessEqual = LESS_EQUAL,
        LessThan = LESS,
        LessThanOrEqual = LESS_EQUAL,
        LT = LESS,
        LTE = LESS_EQUAL,
        Minus = MINUS,
        MinusEqual = MINUS_EQUAL,
        MINUSMINUS = DECREMENT,
        Mod = MODULO,
        Modulo = MODULO,
        Mul = MULTIPLY,
        Multiply = MULTIPLY,
        Not = NOT,
        not = NOT,
        NotEqual = NOT_EQUAL,
        NotEquals = NOT_EQUAL,
        Or = OR,
        Plus = PLUS,
        PlusEqual = PLUS_EQUAL,
        PLUSPLUS = INCREMENT,
        RightShift = RIGHT_SHIFT,
        Shift_Left = LEFT_SHIFT,
        Shift_Right = RIGHT_SHIFT,
        ShiftLeft = LEFT_SHIFT,
        ShiftRight = RIGHT_SHIFT,
        Sub = MINUS,
        Xor = XOR,
    }
}
