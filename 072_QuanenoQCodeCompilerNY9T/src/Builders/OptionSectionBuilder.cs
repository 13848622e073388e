/*
 * Turns each declaration in an option section into prog.Option.SetValue calls, passing the option
 * name, a value string and source locations. A declaration may hold a block of sub-declarations.
 * Each sub-declaration is stored under "parent child", and the declaration's own value is usually
 * stored as well. A value made of several tokens is joined with commas.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.NY9T.Builders
{
    class OptionSectionBuilder : NY9TBuilderBase
    {
        protected override void Build(Quaneno.QCode.Compiler.Builders.BuildContext context, QCodeProgram prog, Section section)
        {
            var statements = section.Statements.OfType<DeclarationStatement>();
            foreach (var s in statements)
            {
                buildStatement(context, s, prog);
            }
        }

        private void buildStatement(Compiler.Builders.BuildContext context, DeclarationStatement stmt, QCodeProgram prog)
        {
            // Sub-declarations are stored first. For touchkey_debouncetime the method returns
            // right after them, so no value is stored under that name itself; any other parent
            // also stores its own value below.
            if (stmt.Children.OfType<OptionSubDeclarationStatement>().Any())
            {
                foreach (var substmt in stmt.Children.OfType<OptionSubDeclarationStatement>().First().Statements)
                {
                    build_SubStatement(context, substmt, prog, stmt);
                }
                if (stmt.Identifier.OriginalText.Equals("touchkey_debouncetime", StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
            }
            // The value is taken from the first Node child; a declaration with none stores
            // nothing.
            var item = stmt.Children.OfType<Node>().FirstOrDefault();
            if (item == null) return;
            var tokens = item.Children.OfType<Token>().ToList();
            if (tokens.Count > 1)
            {
                // region="XX","xxx"の場合
                var joinedValue = new System.Text.StringBuilder();
                // Operator tokens are dropped and the rest are joined with commas. For
                // region="XX","xxx" the builder holds ",XX,xxx", and Substring(1) strips the
                // leading comma to give XX,xxx. The value location spans the first to the last
                // token.
                foreach (var t in tokens)
                {
                    if (t is Operator) continue;
                    joinedValue.Append("," + t.ToString());
                }
                prog.Option.SetValue(tokens.First().Location.Merge(tokens.Last().Location), stmt.Location,
                    stmt.Identifier.OriginalText, joinedValue.ToString().Substring(1), prog);
            }
            else
            {
                prog.Option.SetValue(tokens.First().Location, stmt.Location,
                    stmt.Identifier.OriginalText, tokens.First().OriginalText, prog);
            }

        }

        private void build_SubStatement(Compiler.Builders.BuildContext context, DeclarationStatement stmt, QCodeProgram prog, DeclarationStatement parent)
        {
            var optname = parent.Identifier.OriginalText;
            // Sub-options under touchkey_debouncetime are stored under the prefix "touchkey", so a
            // sub-declaration "key1" there becomes "touchkey key1".
            if (parent.Identifier.OriginalText.Equals("touchkey_debouncetime", StringComparison.OrdinalIgnoreCase))
            {
                optname = "touchkey";
            }
            var tokens = stmt.Children.OfType<Token>();
            var valueTokens = new System.Collections.Generic.List<Token>();
            var afterEquals = false;
            foreach (var t in tokens)
            {
                // A token is added before the "=" test, so the first "=" itself is left out, but
                // any token after it, even a later "=", is kept.
                if(afterEquals){
                    valueTokens.Add(t);
                }
                if(t.OriginalText == "="){
                    afterEquals = true;
                }
            }
            var name = stmt.Identifier.OriginalText;
            name = optname + " " + name;
            // Same comma join and location merge as in buildStatement, applied only to the tokens
            // after "=".
            if (valueTokens.Count > 1)
            {
                // region="XX","xxx"の場合
                var joinedValue = new System.Text.StringBuilder();
                foreach (var t in valueTokens)
                {
                    if (t is Operator) continue;
                    joinedValue.Append("," + t.ToString());
                }
                prog.Option.SetValue(valueTokens.First().Location.Merge(valueTokens.Last().Location), stmt.Location,
                    name, joinedValue.ToString().Substring(1), prog);
            }
            else
            {
                // A sub-statement with no "=" or no value leaves valueTokens empty, and First() then
                // throws.
                prog.Option.SetValue(valueTokens.First().Location, stmt.Location,
                    name, valueTokens.First().OriginalText, prog);
            }
        }
    }
}
