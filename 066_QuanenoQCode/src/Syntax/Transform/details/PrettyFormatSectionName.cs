/*
 * Replaces the header token of the action-mark, melody-mark and wave-mark sections with the spaced
 * spelling when its text contains the unspaced bracketed name.
 */
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class PrettyFormatSectionName : SyntaxTransformRule
    {
        public override void EnterAction_mark_section([NotNull] QCodeParser.Action_mark_sectionContext context)
        {
            var t = context.ACTIONMARK_SECTION();
            var x = t.GetText();
            // The match ignores case and may fall anywhere in the token, and the whole token is
            // replaced. A header already written as "[Action Mark]" does not match and is left
            // unchanged.
            if (Regex.IsMatch(x, @"\[ActionMark\]", RegexOptions.IgnoreCase))
            {
                Rewriter.Replace(t.Symbol, "[Action Mark]");
            }
        }

        public override void EnterMelody_mark_section([NotNull] QCodeParser.Melody_mark_sectionContext context)
        {
            var t = context.MELODYMARK_STATE_SECTION();
            var x = t.GetText();
            if (Regex.IsMatch(x, @"\[MelodyMark\]", RegexOptions.IgnoreCase))
            {
                Rewriter.Replace(t.Symbol, "[Melody Mark]");
            }
        }

        public override void EnterWave_mark_section([NotNull] QCodeParser.Wave_mark_sectionContext context)
        {
            var t = context.WAVE_MARK_SECTION();
            var x = t.GetText();
            if (Regex.IsMatch(x, @"\[WaveMark\]", RegexOptions.IgnoreCase))
            {
                Rewriter.Replace(t.Symbol, "[Wave Mark]");
            }
        }
    }
}
