/*
 * Adds configured option lines at the end of the option and QFID sections. When the listener
 * leaves one of these sections, it filters IOptionTransformSetting.AddItems by that section. The
 * matching items are inserted after the section's last token as "Key = Value" lines.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using Quaneno.QCode.Syntax.Transform.details;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Syntax.Transform.details {
    using IToken = Antlr4.Runtime.IToken;

    class OptionAddTransform : SyntaxTransformRule {

        IOptionTransformSetting setting;

        public OptionAddTransform(IOptionTransformSetting setting)
            :base() {
            this.setting = setting;
        }

        public override void ExitOption_section([NotNull] QCodeParser.Option_sectionContext context) {
            // Only items tagged with the section being exited are inserted, so each item appears
            // in at most one section.
            appendOption(context.Stop, setting.AddItems.Where(o => o.Section == SectionId.OPTION));
        }

        public override void ExitQfid_section([NotNull] QCodeParser.Qfid_sectionContext context) {
            appendOption(context.Stop, setting.AddItems.Where(o => o.Section == SectionId.QFID));
        }

        /// <summary>
        /// With no matching items, nothing is inserted. Otherwise each item starts on its own line.
        /// For example, two items give a newline, then "K1 = V1", then a newline, then "K2 = V2".
        /// </summary>
        void appendOption(IToken last, IEnumerable<OptionItem> items) {
            if (!items.Any())
                return;
            var lines = items.Select(o => o.Key + " = " + o.Value);
            var lineFeed = Environment.NewLine;
            var content = string.Join(lineFeed, lines);
            Rewriter.InsertAfter(last, lineFeed + content);
        }
    }
}
