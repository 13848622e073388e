using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Syntax;
using INode = Quaneno.QCode.Syntax.INode;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders
{
    /// <summary>
    /// Base of the IxbeZo section builders that write into the program directly; the shared
    /// model must be the IxbeZo QCodeProgram.
    /// </summary>
    internal abstract class IxbeZoBuilderBase : ISectionBuilder
    {
        protected IxbeZoBuilderBase(IServiceProvider provider)
        {
            this.Provider = provider;
        }

        /// <summary>
        /// The build's services; option values go through the program options with it.
        /// </summary>
        protected IServiceProvider Provider { get; private set; }

        public void Build(BuildContext context, Section section)
        {
            Build(context, (QCodeProgram)context.Model, section);
        }

        protected abstract void Build(BuildContext context, QCodeProgram prog, Section section);
    }

    /// <summary>
    /// Reads the value of an option line ("key = value"): the tokens after the identifier and
    /// the equal sign, operators left out and joined with commas ("a + b" gives "a,b"), a leading
    /// sign kept on its number ("-5" stays "-5").
    /// </summary>
    internal static class OptionStatementHelper
    {
        public static bool TryGetValue(DeclarationStatement stmt, out ITextLocation location, out string value)
        {
            location = null;
            value = null;

            var tokens = new List<IToken>();
            foreach (var child in stmt.Children.Skip(1))
            {
                if (child is Trivia) continue;
                var node = child as INode;
                if (node != null)
                {
                    tokens.AddRange(node.Descendant().OfType<IToken>().Where(o => !(o is Trivia)));
                }
                else if (child is IToken)
                {
                    tokens.Add((IToken)child);
                }
            }
            // The first operator is the equal sign of the statement.
            if (tokens.Count > 0 && tokens[0] is Operator && ((Operator)tokens[0]).OperatorType == OperatorId.EQUAL)
            {
                tokens.RemoveAt(0);
            }
            if (tokens.Count == 0)
            {
                return false;
            }

            var parts = new List<string>();
            string sign = null;
            foreach (var item in tokens)
            {
                var op = item as Operator;
                if (op != null)
                {
                    // A sign directly before a value belongs to it.
                    if (op.OperatorType == OperatorId.MINUS)
                        sign = "-";
                    continue;
                }
                parts.Add((sign ?? "") + item.OriginalText);
                sign = null;
            }
            if (parts.Count == 0)
            {
                return false;
            }

            location = tokens.Count == 1 ? tokens[0].Location : tokens.First().Location.Merge(tokens.Last().Location);
            value = string.Join(",", parts);
            return true;
        }

        /// <summary>
        /// The option lines of a section: plain ones first, then those inside option
        /// sub-sections.
        /// </summary>
        public static IEnumerable<DeclarationStatement> Declarations(Section section)
        {
            foreach (var stmt in section.Statements.OfType<DeclarationStatement>())
                yield return stmt;
            foreach (var sub in section.Statements.OfType<OptionSubDeclarationStatement>())
                foreach (var stmt in sub.Statements)
                    yield return stmt;
        }

        /// <summary>
        /// Word of a token: the reserved word id when the parser made it a keyword of the
        /// section, otherwise the lower-cased text.
        /// </summary>
        public static string Word(IElement element)
        {
            var token = element as IToken;
            if (token == null && element is INode)
            {
                token = ((INode)element).Descendant().OfType<IToken>().FirstOrDefault(o => !(o is Trivia));
            }
            return token == null ? "" : token.OriginalText.Trim().ToLowerInvariant();
        }
    }
}
