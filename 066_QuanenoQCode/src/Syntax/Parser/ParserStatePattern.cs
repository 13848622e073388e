/*
 * Predicates that inspect the live state of an ANTLR parser. Three read the rule invocation stack,
 * whose first entry is the innermost rule being parsed: two test only that entry, while the
 * cmd_func_call check accepts the rule anywhere in the stack. The other two walk to the last leaf
 * under the current context and test the type of that leaf's parent, telling what was just parsed.
 * Rule-name comparisons ignore case.
 */
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;


namespace Quaneno.QCode.Syntax.Parser
{
    abstract class ParserStatePattern
    {
        public abstract bool IsMatch(Antlr4.Runtime.Parser parser);

        /// <summary>
        /// Follows the last child repeatedly to reach the most recently added leaf; a context with
        /// no children is returned itself.
        /// </summary>
        protected IParseTree GetLastContext(ParserRuleContext context)
        {
            IParseTree last = context;
            while (last.ChildCount > 0)
                last = last.GetChild(last.ChildCount - 1);
            return last;
        }
    }

    class CurrentInCmdStatePattern : ParserStatePattern
    {
        public override bool IsMatch(Antlr4.Runtime.Parser parser)
        {
            IList<string> ruleNames = parser.GetRuleInvocationStack();
            // Only the innermost rule counts, so being inside a rule nested under cmd does not
            // match.
            return string.Compare("cmd", ruleNames.First(), true) == 0;
        }
    }

    class CurrentInCmdFuncCallStatePattern : ParserStatePattern
    {
        public override bool IsMatch(Antlr4.Runtime.Parser parser)
        {
            IList<string> ruleNames = parser.GetRuleInvocationStack();
            // Scans outward through every enclosing rule, so nesting at any depth under
            // cmd_func_call matches.
            foreach (var name in ruleNames)
            {
                if (string.Compare("cmd_func_call", name, true) == 0)
                    return true;
            }
            return false;
        }
    }

    class CurrentInCondTargetStatePattern : ParserStatePattern
    {
        public override bool IsMatch(Antlr4.Runtime.Parser parser)
        {
            IList<string> ruleNames = parser.GetRuleInvocationStack();
            return string.Compare("cond_target", ruleNames.First(), true) == 0;
        }
    }

    class PreviousIsCondTargetNameStatePattern : ParserStatePattern
    {
        public override bool IsMatch(Antlr4.Runtime.Parser parser)
        {
            var context = GetLastContext(parser.Context);
            // True when the last parsed leaf sits directly in a cond_target_name rule.
            return context != null && context.Parent is QCodeParser.Cond_target_nameContext;
        }
    }

    class PreviousIsPathNamePattern : ParserStatePattern
    {
        public override bool IsMatch(Antlr4.Runtime.Parser parser)
        {
            IParseTree last = GetLastContext(parser.Context);
            return last != null && last.Parent is QCodeParser.PathContext;
        }
    }
}
