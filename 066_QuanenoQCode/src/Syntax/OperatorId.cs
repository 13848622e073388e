/*
 * Enumerates QCode operator and punctuation symbols, and tags each core member with its source
 * text through System.ComponentModel's DescriptionAttribute. Members without initializers take
 * sequential values from zero in declaration order, so UNKNOWN is 0 and FROM_TO is 33. After
 * FROM_TO come two further blocks: one of names with fresh values, and one of aliases that equal a
 * core member and repeat its symbol.
 */
using System.ComponentModel;

namespace Quaneno.QCode.Syntax
{
    /// <summary>
    /// 单目以及双目运算符
    /// </summary>
    public enum OperatorId
    {
        /// <summary>
        /// As the zero value, UNKNOWN is also what default(OperatorId) and an unset field hold. It
        /// has no Description attribute.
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
        /// <summary>
        /// Assign through ProdTesla have no initializer, so they continue the count after FROM_TO:
        /// Assign is 34, B_NOT is 35, and so on up to ProdTesla at 45. These are new values rather
        /// than aliases, so Assign differs from EQUAL (14) and B_NOT differs from NOT (11), and
        /// none of them carries a Description. Inserting a member above them renumbers them.
        /// </summary>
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
        /// <summary>
        /// From here on, each name has an initializer naming a core member, so it shares that
        /// member's value; for example, Add equals PLUS, which is 3. A switch cannot list both
        /// names as cases, and Enum.ToString on 3 may print either one. Each alias repeats its base
        /// member's Description, so a symbol looked up through whichever name ToString returns is
        /// still the same, "+" here.
        /// </summary>
        [Description("+")] Add = PLUS,
        [Description("&")] And = AND,
        [Description("<<")] BitLeftShift = LEFT_SHIFT,
        [Description(">>")] BitRightShift = RIGHT_SHIFT,
        [Description("--")] Dec = DECREMENT,
        [Description("--")] Decrement = DECREMENT,
        [Description("/")] Div = DIVIDE,
        [Description("/")] Divide = DIVIDE,
        [Description("=")] Equal = EQUAL,
        /// <summary>
        /// MORE (18) is also Greater, GreaterThan and GT, and MORE_EQUAL (19) is also GreaterEqual,
        /// GreaterThanOrEqual and GTE.
        /// </summary>
        [Description(">")] Greater = MORE,
        [Description(">=")] GreaterEqual = MORE_EQUAL,
        [Description(">")] GreaterThan = MORE,
        [Description(">=")] GreaterThanOrEqual = MORE_EQUAL,
        [Description(">")] GT = MORE,
        [Description(">=")] GTE = MORE_EQUAL,
        [Description("++")] Inc = INCREMENT,
        [Description("++")] Increment = INCREMENT,
        [Description("<<")] LeftShift = LEFT_SHIFT,
        /// <summary>
        /// Likewise, LESS (20) is also Less, LessThan and LT, and LESS_EQUAL (21) is also
        /// LessEqual, LessThanOrEqual and LTE.
        /// </summary>
        [Description("<")] Less = LESS,
        [Description("<=")] LessEqual = LESS_EQUAL,
        [Description("<")] LessThan = LESS,
        [Description("<=")] LessThanOrEqual = LESS_EQUAL,
        [Description("<")] LT = LESS,
        [Description("<=")] LTE = LESS_EQUAL,
        [Description("-")] Minus = MINUS,
        [Description("-=")] MinusEqual = MINUS_EQUAL,
        /// <summary>
        /// Equals DECREMENT (2), as Dec and Decrement do.
        /// </summary>
        [Description("--")] MINUSMINUS = DECREMENT,
        [Description("%")] Mod = MODULO,
        [Description("%")] Modulo = MODULO,
        [Description("*")] Mul = MULTIPLY,
        [Description("*")] Multiply = MULTIPLY,
        [Description("!")] Not = NOT,
        /// <summary>
        /// C# names are case-sensitive, so this lowercase not is a separate identifier from Not,
        /// yet both equal NOT (11).
        /// </summary>
        [Description("!")] not = NOT,
        [Description("!=")] NotEqual = NOT_EQUAL,
        [Description("!=")] NotEquals = NOT_EQUAL,
        [Description("|")] Or = OR,
        [Description("+")] Plus = PLUS,
        [Description("+=")] PlusEqual = PLUS_EQUAL,
        [Description("++")] PLUSPLUS = INCREMENT,
        [Description(">>")] RightShift = RIGHT_SHIFT,
        /// <summary>
        /// BitLeftShift, LeftShift, Shift_Left and ShiftLeft all equal LEFT_SHIFT (12), and their
        /// right-shift counterparts all equal RIGHT_SHIFT (13).
        /// </summary>
        [Description("<<")] Shift_Left = LEFT_SHIFT,
        [Description(">>")] Shift_Right = RIGHT_SHIFT,
        [Description("<<")] ShiftLeft = LEFT_SHIFT,
        [Description(">>")] ShiftRight = RIGHT_SHIFT,
        /// <summary>
        /// Equals MINUS (4), as Minus does. MinusEqual is MINUS_EQUAL (16), which is a different
        /// value.
        /// </summary>
        [Description("-")] Sub = MINUS,
        [Description("^")] Xor = XOR,
    }
}
