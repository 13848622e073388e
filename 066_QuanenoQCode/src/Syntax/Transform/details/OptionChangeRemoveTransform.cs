/*
 * Changes or deletes single option assignments inside the option and QFID sections. The Enter and
 * Exit handlers of each section keep currentSection up to date. Each option_assign is checked
 * against IOptionTransformSetting for that section. A changed value replaces only the value
 * tokens, while a removal deletes the whole "key = value" text.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using Quaneno.QCode.Syntax.Parser;
using Quaneno.QCode.Syntax.Transform.details;
using System;
using System.Linq;

namespace Quaneno.QCode.Syntax.Transform.details {
    class OptionChangeRemoveTransform : SyntaxTransformRule {

        IOptionTransformSetting setting;
        /// <summary>
        /// This field is set while inside a section and reset to UNKNOWN on exit. Before the first
        /// section, it holds SectionId's default value.
        /// </summary>
        SectionId currentSection;

        public OptionChangeRemoveTransform(IOptionTransformSetting setting)
            :base() {
            this.setting = setting;
        }

        public override void EnterOption_section([NotNull] QCodeParser.Option_sectionContext context) {
            currentSection = SectionId.OPTION;
        }
        public override void ExitOption_section([NotNull] QCodeParser.Option_sectionContext context) {
            currentSection = SectionId.UNKNOWN;
        }
        public override void EnterQfid_section([NotNull] QCodeParser.Qfid_sectionContext context) {
            currentSection = SectionId.QFID;
        }
        public override void ExitQfid_section([NotNull] QCodeParser.Qfid_sectionContext context) {
            currentSection = SectionId.UNKNOWN;
        }

        public override void EnterOption_assign([NotNull] QCodeParser.Option_assignContext context) {
            // The key is taken from the ID token, and the same node marks where a removal starts.
            changeOrRemoveOption(context.ID().GetText(), context.ID(), context.option_assign_value());
        }

        void changeOrRemoveOption(string key, ITerminalNode keyNode, QCodeParser.Option_assign_valueContext valueConext) {
            string changedValue;
            // A change takes precedence: a key that is both changed and removed is only changed.
            if(setting.CheckChange(key, out changedValue, currentSection)) {
                // Only the value tokens are replaced, so the key, the "=" and the surrounding
                // whitespace stay in place.
                Rewriter.Replace(valueConext.Start, valueConext.Stop, changedValue);
            }else if(setting.CheckRemove(key, currentSection)) {
                // With no channel given, the off-channel tokens after the value are collected, so
                // the line's trailing whitespace is removed with it.
                var hiddens = Tokens.GetHiddenTokensToRight(valueConext.Stop.TokenIndex);
                // When no hidden token follows the value, as at the end of input, removal ends at the value.
                Rewriter.Replace(keyNode.Symbol, hiddens != null && hiddens.Count > 0 ? hiddens.Last() : valueConext.Stop, "");
            }
        }
    }
}
