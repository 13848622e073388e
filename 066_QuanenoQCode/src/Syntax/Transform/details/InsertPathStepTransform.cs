/*
 * Inserts a step at the start of each path that the setting approves, placing the text right after
 * the path's colon. Enter/Exit pairs for each section kind keep currentSection up to date, so the
 * setting can decide per section and per path name. Every exit resets the section to UNKNOWN.
 */
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class InsertPathStepTransform : SyntaxTransformRule
    {
        IAddStepSetting setting;
        /// <summary>
        /// Holds the enum's default value until a section is entered, and goes back to UNKNOWN
        /// after each section ends.
        /// </summary>
        SectionId currentSection;

        public InsertPathStepTransform(IAddStepSetting setting)
        {
            this.setting = setting;
        }

        public override void EnterPath([NotNull] QCodeParser.PathContext context)
        {
            string pathName = context.path_name().Start.Text;

            string stepInsertText;
            // The setting decides whether to insert and supplies the text; when it returns false,
            // the path is left unchanged.
            if (!setting.CheckInsert(currentSection, pathName, out stepInsertText))
            {

                return;
            }

            // A path that already has commands needs a separating comma, e.g. "P1: A" becomes "P1:
            // <step>,A"; an empty path gets the step alone.
            if (context.cmd().Length > 0)
            {
                Rewriter.InsertAfter(context.COLON().Symbol, stepInsertText + ",");
            }
            else
            {
                Rewriter.InsertAfter(context.COLON().Symbol, stepInsertText);
            }
        }

        public override void EnterPath_section([NotNull] QCodeParser.Path_sectionContext context)
        {
            currentSection = SectionId.PATH;
        }

        public override void ExitPath_section([NotNull] QCodeParser.Path_sectionContext context)
        {
            currentSection = SectionId.UNKNOWN;
        }

        public override void EnterBackground1_section([NotNull] QCodeParser.Background1_sectionContext context)
        {
            currentSection = SectionId.BACKGROUND1;
        }

        public override void ExitBackground1_section([NotNull] QCodeParser.Background1_sectionContext context)
        {
            currentSection = SectionId.UNKNOWN;
        }

        public override void EnterBackground2_section([NotNull] QCodeParser.Background2_sectionContext context)
        {
            currentSection = SectionId.BACKGROUND2;
        }

        public override void ExitBackground2_section([NotNull] QCodeParser.Background2_sectionContext context)
        {
            currentSection = SectionId.UNKNOWN;
        }

        public override void EnterSentence_section([NotNull] QCodeParser.Sentence_sectionContext context)
        {
            currentSection = SectionId.SENTENCE;
        }

        public override void ExitSentence_section([NotNull] QCodeParser.Sentence_sectionContext context)
        {
            currentSection = SectionId.UNKNOWN;
        }

        public override void EnterSubroutine_section([NotNull] QCodeParser.Subroutine_sectionContext context)
        {
            currentSection = SectionId.SUBROUTINE;
        }

        public override void ExitSubroutine_section([NotNull] QCodeParser.Subroutine_sectionContext context)
        {
            currentSection = SectionId.UNKNOWN;
        }

        public override void EnterMacro_section([NotNull] QCodeParser.Macro_sectionContext context)
        {
            currentSection = SectionId.MACRO;
        }

        public override void ExitMacro_section([NotNull] QCodeParser.Macro_sectionContext context)
        {
            currentSection = SectionId.UNKNOWN;
        }
    }
}
