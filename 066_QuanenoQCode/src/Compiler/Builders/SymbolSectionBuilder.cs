/*
 * Builds the symbol section. Each assignment statement becomes a QCodeSymbol, and its kind is
 * decided by the first of four builders that recognises the right-hand side: number, register,
 * port, then pin. A missing name or value, or a value no builder accepts, is reported as
 * PARSE_ERROR. A name already used as a label or by an earlier symbol is reported as
 * REDEFINED_LABEL. Accepted symbols are keyed by name and passed to the context initializer when
 * the section is done.
 */
using Quaneno.Core;
using System.Linq;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.Builders
{
    using Syntax;
    /// <summary>
    /// シンボルセクションの解析ユニット。
    /// </summary>
    class SymbolSectionBuilder : ISectionBuilder
    {
        private readonly ISymbolStatementBuilder[] stmtBuilders;

        public SymbolSectionBuilder()
        {
            // This array's order is the order CreateSymbol tries the builders. Each builder
            // requires a primitive right-hand side and accepts only one token type.
            stmtBuilders = new ISymbolStatementBuilder[]{
                new NumberSymbolBuilder(),
                new RegisterSymbolBuilder(),
                new PortSymbolBuilder(),
                new PinSymbolBuilder()
            };
        }

        /// <summary>
        /// Only ExpressionAssignStatement entries are read; other statements are skipped without an
        /// error.
        /// </summary>
        public void Build(BuildContext context, Section section)
        {
            var model = new QCodeElementCollection<QCodeSymbol>();

            foreach (var statement in section.Statements.OfType<ExpressionAssignStatement>())
            {
                BuildStatement(context, statement, model);
            }

            context.Initializer.SetSymbolSection(model);
        }

        /// <summary>
        /// シンボルセクション上の文をコンパイルモデルに変換します。
        /// </summary>
        /// <param name="smt"></param>
        /// <param name="collection"></param>
        private void BuildStatement(BuildContext context ,ExpressionAssignStatement smt, QCodeElementCollection<QCodeSymbol> collection)
        {
            // The first identifier among the statement's children is the symbol name.
            var token = smt.Children.OfType<IdentifierToken>().FirstOrDefault();
            var expression = smt.Expression;
            if (token == null || expression == null)
            {
                context.AddError(smt.Location, QCodeErrorId.PARSE_ERROR);
                return;
            }

            var symbol = CreateSymbol(token, expression);
            if (symbol == null)
            {
                // When no builder matches, the error points at the expression rather than at the
                // whole statement.
                context.AddError(expression.Location, QCodeErrorId.PARSE_ERROR);
                return;
            }
            // The builders leave Location unset, so it is taken from the full statement here.
            symbol.Location = smt.Location;

            // The duplicate check comes after building, so a duplicate name is still validated as
            // a symbol first. Only the first definition is kept.
            if (context.Model.CheckLabelExists(token.Name) ||
                collection.ContainsKey(token.Name))
            {
                context.AddError(token.Location, QCodeErrorId.REDEFINED_LABEL, token);
                return;
            }

            collection.Add(token.Name, symbol);
        }

        /// <summary>
        /// 式からシンボル情報を生成します。
        /// </summary>
        /// <param name="id"></param>
        /// <param name="expr"></param>
        /// <returns></returns>
        private QCodeSymbol CreateSymbol(IdentifierToken id, IExpression expr)
        {
            // Returns the first successful builder's symbol, or null when all four decline.
            foreach (var builder in stmtBuilders)
            {
                QCodeSymbol symbol;
                if(builder.TryCreateSymbol(id, expr, out symbol))
                {
                    return symbol;
                }
            }

            return null;
        }

        private interface ISymbolStatementBuilder
        {
            bool TryCreateSymbol(IdentifierToken lhs, IExpression rhs, out QCodeSymbol symbol);
        }

        /// <summary>
        /// Accepts only an integer NumberToken; its Value becomes NumberValue.
        /// </summary>
        private class NumberSymbolBuilder : ISymbolStatementBuilder
        {
            public bool TryCreateSymbol(IdentifierToken lhs, IExpression rhs, out QCodeSymbol symbol)
            {
                symbol = null;

                var prim = rhs as PrimitiveExpression;
                var number = prim?.InnerToken as NumberToken;
                if (number == null)
                    return false;

                symbol = new QCodeSymbol
                {
                    Name = lhs.Name,
                    Type = SymbolType.NUMBER,
                    NumberValue = number.Value
                };

                return true;
            }
        }

        /// <summary>
        /// Accepts a pin token; PinName.Get combines its port and feet into PinValue.
        /// </summary>
        private class PinSymbolBuilder : ISymbolStatementBuilder
        {
            public bool TryCreateSymbol(IdentifierToken lhs, IExpression rhs, out QCodeSymbol symbol)
            {
                symbol = null;

                var prim = rhs as PrimitiveExpression;
                var pin = prim?.InnerToken as PinToken;
                if (pin == null)
                    return false;

                symbol = new QCodeSymbol
                {
                    Name = lhs.Name,
                    Type = SymbolType.PIN,
                    PinValue = PinName.Get(pin.Port, pin.Feet)
                };

                return true;
            }
        }

        /// <summary>
        /// Accepts a port token and stores its port in PortValue.
        /// </summary>
        private class PortSymbolBuilder : ISymbolStatementBuilder
        {
            public bool TryCreateSymbol(IdentifierToken lhs, IExpression rhs, out QCodeSymbol symbol)
            {
                symbol = null;

                var prim = rhs as PrimitiveExpression;
                var port= prim?.InnerToken as PortToken;
                if (port == null)
                    return false;

                symbol = new QCodeSymbol
                {
                    Name = lhs.Name,
                    Type = SymbolType.PORT,
                    PortValue = port.Port
                };

                return true;
            }
        }

        /// <summary>
        /// Accepts an identifier whose name starts with r or x, in any case. Any other identifier
        /// returns false and is left to the remaining builders.
        /// </summary>
        private class RegisterSymbolBuilder : ISymbolStatementBuilder
        {
            public bool TryCreateSymbol(IdentifierToken lhs, IExpression rhs, out QCodeSymbol symbol)
            {
                symbol = null;

                var prim = rhs as PrimitiveExpression;
                var regId = prim?.InnerToken as IdentifierToken;
                if (regId == null)
                    return false;

                symbol = new QCodeSymbol();
                symbol.Name = lhs.Name;

                string regName = regId.Name;
                // Names starting with r are stored as REGISTER, or UNKNOWN when they are no
                // built-in register name. The name is kept exactly as written.
                if (regName.StartsWith("r", System.StringComparison.OrdinalIgnoreCase))
                {
                    if (BuiltinRegisterNameChecker.CheckIsRegister(regName))
                    {
                        symbol.Type = SymbolType.REGISTER;
                    }
                    else
                    {
                        symbol.Type = SymbolType.UNKNOWN;
                    }
                    symbol.RegisterValue = regId.Name;
                    return true;
                }
                else if (regName.StartsWith("x", System.StringComparison.OrdinalIgnoreCase))
                {
                    // Same rule for names starting with x, but a recognised one is typed
                    // REGISTER8. An unrecognised r or x name still returns true, so it is stored
                    // as UNKNOWN rather than reported as an error.
                    if (BuiltinRegisterNameChecker.CheckIsRegister(regName))
                    {
                        symbol.Type = SymbolType.REGISTER8;
                    }
                    else
                    {
                        symbol.Type = SymbolType.UNKNOWN;
                    }
                    symbol.RegisterValue = regId.Name;
                    return true;
                }

                return false;
            }
            
        }
    }
}
