/*
 * Routes wave mark targets through generated handler paths. Each target path in a wave mark
 * statement, except x, is renamed to the handler name the setting gives for it. Each path in the
 * main and both background sections that the setting reports as used gets a handler path inserted
 * before it. The handler counts entries and continues to the original path when the count
 * condition holds. Its two 8-bit counters are registered in the shared VariableContainer so that a
 * later definition pass declares them.
 */
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System;
using System.Text;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class WavemarkHandlerTransform : SyntaxTransformRule
    {
        private IWavemarkSetting setting;
        private VariableContainer variables;

        public WavemarkHandlerTransform(IWavemarkSetting setting, VariableContainer variables)
            : base()
        {
            this.setting = setting;
            this.variables = variables;
        }

        public override void EnterWave_mark_section([NotNull] QCodeParser.Wave_mark_sectionContext context)
        {
            var marks = context.mark_stmt();
            foreach (var mark in marks)
            {
                changeSingleWavemarkState(mark);
            }
        }

        public override void EnterPath_section([NotNull] QCodeParser.Path_sectionContext context)
        {
            var paths = context.path();
            foreach (var path in paths)
            {
                // Main and background path sections are handled identically, one path at a time.
                changeSinglePath(path);
            }
        }

        public override void EnterBackground1_section([NotNull] QCodeParser.Background1_sectionContext context)
        {
            var paths = context.path();
            foreach (var path in paths)
            {
                changeSinglePath(path);
            }
        }

        public override void EnterBackground2_section([NotNull] QCodeParser.Background2_sectionContext context)
        {
            var paths = context.path();
            foreach (var path in paths)
            {
                changeSinglePath(path);
            }
        }

        private void changeSingleWavemarkState(QCodeParser.Mark_stmtContext context)
        {
            var paths = context.target_path();
            foreach (var path in paths)
            {
                var pathName = path.GetText();
                // x is compared ignoring case and left as written.
                if (!string.Equals(pathName, "x", StringComparison.OrdinalIgnoreCase))
                {
                    Rewriter.Replace(path.Start, path.Stop, setting.GetHandlerName(pathName));
                }
            }
        }

        private void changeSinglePath(QCodeParser.PathContext context)
        {
            //create handler
            var pathName = context.path_name().GetText();
            // Paths the setting does not report as used get no handler and no counter variables.
            if (!setting.IsPathUsed(pathName))
            {
                return;
            }

            // Adding the same two names for every used path is harmless, because the container
            // keeps only one entry per width and name.
            variables.AddVariable(8, setting.ActionMarkCountName);
            variables.AddVariable(8, setting.CurrentActionMarkName);

            var handlerName = setting.GetHandlerName(pathName);
            StringBuilder text = new StringBuilder();
            // For path P, with names H, cur and count taken from the setting, this builds H:
            // cur++, cur = count ? { cur = 0, P }. That text is the same condition?{...} form the
            // register increment rule emits.
            text.Append(handlerName + ": "
                + setting.CurrentActionMarkName + "++, "
                + setting.CurrentActionMarkName + " = " + setting.ActionMarkCountName + " ? { "
                + setting.CurrentActionMarkName + " = 0, "
                + pathName + " }");
            text.Append(Environment.NewLine);
            // The handler and a line break go above the path they wrap, so both paths end up in
            // the section.
            Rewriter.InsertBefore(context.Start, text.ToString());
        }
    }
}
