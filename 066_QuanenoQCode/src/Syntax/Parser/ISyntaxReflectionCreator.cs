/*
 * Declares a factory that builds syntax nodes and tokens from a runtime type.
 */
using System;

namespace Quaneno.QCode.Syntax.Parser {
    internal interface ISyntaxReflectionCreator {
        INode CreateNode(Type type);

        IToken CreateToken(Type type, string yytext, Location loc);
    }
}
