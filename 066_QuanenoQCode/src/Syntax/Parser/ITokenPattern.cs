/*
 * Declares a yes-or-no test applied to one ANTLR runtime token.
 */
using Antlr4.Runtime;

namespace Quaneno.QCode.Syntax.Parser {
    using IToken = Antlr4.Runtime.IToken;

    interface ITokenPattern {
        bool IsMatch(IToken token);
    }
}
