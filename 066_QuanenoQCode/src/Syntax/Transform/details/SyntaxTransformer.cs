/*
 * Runs the registered rules one after another, each on the text the previous rule produced, so
 * rules apply in the order they were added. Every pass lexes and parses the current text afresh,
 * which makes one rule's rewrites plain source for the next rule.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Tree;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Syntax.Parser;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class SyntaxTransformer : ISyntaxTransformer
    {
        private List<SyntaxTransformRule> ruleList = new List<SyntaxTransformRule>();

        public void AddRule(SyntaxTransformRule rule)
        {
            ruleList.Add(rule);
        }

        public string Transform(string sourceText)
        {
            string current = sourceText;
            int dumpFileCount = 0;
            foreach (var rule in ruleList)
            {
                current = TransformWithRule(rule, current);

                dumpFileCount++;
                if (GlobalDebugSetting.SyntaxTransformDumpEachStep)
                {
                    // When step dumping is on, the text after each rule is written with the rule's
                    // type name as its first line. D03 pads the count, so the first file is
                    // convert-001.log.
                    var fileName = string.Format("convert-{0:D03}.log", dumpFileCount);
                    var fileData = rule.GetType().FullName + "\r\n" + current;
                    File.WriteAllText(fileName, fileData);
                }
            }
            return current;
        }


        private string TransformWithRule(SyntaxTransformRule rule, string sourceText)
        {
            var stream = new AntlrInputStream(sourceText);
            var lexer = new QCodeLexer(stream);
            var tokens = new CommonTokenStream(lexer);
            // The rule receives the token stream before parsing, so its rewriter works on the same
            // tokens that the parser and the walker use.
            rule.SetTokensStream(tokens);

            var parser = new QCodeParser(tokens);
            var file = parser.file();
            var walker = new ParseTreeWalker();
            walker.Walk(rule, file);
            return rule.GetText();
        }


    }
}
