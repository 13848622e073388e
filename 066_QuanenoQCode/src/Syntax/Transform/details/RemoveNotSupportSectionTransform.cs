/*
 * Deletes whole sections whose kind the given ISectionSupportSetting reports as unsupported. Each
 * Enter handler maps its parse rule to a SectionId and calls checkRemoveSection. That method
 * replaces the section with nothing, and the removal extends through any hidden-channel tokens
 * that follow the section's last token. Sections the setting supports are left unchanged.
 */
using System;
using System.Linq;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using Antlr4.Runtime;


namespace Quaneno.QCode.Syntax.Transform.details
{
    class RemoveNotSupportSectionTransform : SyntaxTransformRule
    {

        private ISectionSupportSetting setting;

        public RemoveNotSupportSectionTransform(ISectionSupportSetting setting)
        {
            this.setting = setting;
        }


        public override void EnterQfid_section([NotNull] QCodeParser.Qfid_sectionContext context)
        {
            checkRemoveSection(SectionId.QFID, context);
        }

        public override void EnterAsm_section([NotNull] QCodeParser.Asm_sectionContext context)
        {
            checkRemoveSection(SectionId.ASM, context);
        }

        public override void EnterCore_section([NotNull] QCodeParser.Core_sectionContext context)
        {
            checkRemoveSection(SectionId.CORE, context);
        }

        public override void EnterEnvelope_section([NotNull] QCodeParser.Envelope_sectionContext context)
        {
            checkRemoveSection(SectionId.ENVELOPE_FILE, context);
        }

        public override void EnterInstrument_section([NotNull] QCodeParser.Instrument_sectionContext context)
        {
            checkRemoveSection(SectionId.INSTRUMENT_FILE, context);
        }

        public override void EnterMusic_file_section([NotNull] QCodeParser.Music_file_sectionContext context)
        {
            checkRemoveSection(SectionId.MUSIC_FILE, context);
        }

        public override void EnterQio_custom_section([NotNull] QCodeParser.Qio_custom_sectionContext context)
        {
            checkRemoveSection(SectionId.QIO_CUSTOM, context);
        }

        public override void EnterTouchkey_file_section([NotNull] QCodeParser.Touchkey_file_sectionContext context)
        {
            checkRemoveSection(SectionId.TOUCHKEY_FILE, context);
        }

        public override void EnterWave_mark_section([NotNull] QCodeParser.Wave_mark_sectionContext context)
        {
            // A wave mark section is checked under the WAVEMARK_STATE id.
            checkRemoveSection(SectionId.WAVEMARK_STATE, context);
        }

        private void checkRemoveSection(SectionId section, ParserRuleContext context)
        {
            if (setting.Support(section))
            {
                return;
            }

            // GetHiddenTokensToRight returns null when no hidden tokens follow. In that case the
            // removal ends at the section's own last token.
            var rtokens = Tokens.GetHiddenTokensToRight(context.Stop.TokenIndex);
            var lastToken = context.Stop;
            if (rtokens != null)
            {
                lastToken = rtokens.Last();
            }

            // Removing the following hidden tokens too keeps the section from leaving behind the
            // text that came after it.
            Rewriter.Replace(context.Start, lastToken, string.Empty);
        }
    }
}
