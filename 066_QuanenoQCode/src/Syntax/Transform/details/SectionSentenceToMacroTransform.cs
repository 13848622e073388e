/*
 * Moves the paths of the sentence section into the macro section and turns PlayS calls on an alias
 * into a bare alias name. While the tree is walked, a PlayS call is replaced by its argument,
 * sentence paths are copied and then deleted, and the insertion point in the macro section is
 * recorded. ExitFile runs after every Enter handler, so the macro and sentence sections can appear
 * in either order. The copied text is inserted after the last macro path or after the macro
 * header. If there is no macro section, a new "[Macro]" section is written after end of file.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System;
using System.Linq;

namespace Quaneno.QCode.Syntax.Transform.details
{
    using IToken = Antlr4.Runtime.IToken;

    class SectionSentenceToMacroTransform : SyntaxTransformRule
    {
        /// <summary>
        /// Where the sentence paths are inserted: the last macro path's last token, or the header
        /// token if the section has no paths.
        /// </summary>
        private IToken macroSectionLastToken;
        /// <summary>
        /// Source text of the sentence paths, hidden tokens between them included. It stays null
        /// when no sentence paths were found, and ExitFile then does nothing.
        /// </summary>
        private string sentencePaths;

        public override void EnterCmd_func_call([NotNull] QCodeParser.Cmd_func_callContext context)
        {
            var funcName = context.ID().GetText();
            var args = context.cmd_arg();
            // Only a PlayS call with exactly one argument, and that argument an alias token, is
            // rewritten.
            if (funcName.Equals("PlayS", StringComparison.OrdinalIgnoreCase) && args.Length == 1)
            {
                if (args[0].cmd_arg_token() != null && args[0].cmd_arg_token().ALIAS() != null)
                {
                    string argText = args[0].GetText();
                    if (argText.StartsWith("$"))
                    {
                        // For example, an argument "$Hello" becomes "Hello", and the whole call is
                        // replaced by that text.
                        argText = argText.Substring(1);
                    }

                    Rewriter.Replace(context.Start, context.Stop, argText);
                }
            }
        }

        public override void EnterMacro_section([NotNull] QCodeParser.Macro_sectionContext context)
        {
            macroSectionLastToken = context.MACRO_SECTION().Symbol;

            var macroPathes = context.path();
            if (macroPathes != null && macroPathes.Length != 0)
            {
                macroSectionLastToken = macroPathes[macroPathes.Length - 1].Stop;
            }
        }

        public override void EnterSentence_section([NotNull] QCodeParser.Sentence_sectionContext context)
        {
            var sPaths = context.path();
            if (sPaths != null && sPaths.Length > 0)
            {
                // GetText over the token range keeps the original spacing and hidden text between
                // the first and last path.
                this.sentencePaths = Tokens.GetText(sPaths.First().Start, sPaths.Last().Stop);
                this.Rewriter.Delete(sPaths.First().Start, sPaths.Last().Stop);
            }
        }

        public override void ExitFile([NotNull] QCodeParser.FileContext context)
        {
            if (this.sentencePaths == null)
            {
                return;
            }

            if (this.macroSectionLastToken != null)
            {
                // The newline puts the moved paths on their own line after the last macro entry.
                Rewriter.InsertAfter(macroSectionLastToken, Environment.NewLine + sentencePaths);
            }
            else
            {
                Rewriter.InsertAfter(context.Eof().Symbol, "[Macro]" + Environment.NewLine + sentencePaths);
            }
        }
    }

}
