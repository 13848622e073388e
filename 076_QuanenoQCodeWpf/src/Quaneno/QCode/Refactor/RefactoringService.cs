using System;
using System.Linq;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Parser;
using Quaneno.QCode.Wpf.Editor;

namespace Quaneno.QCode.Refactor
{
    /// <summary>
    /// Finds sections and statements in the code of the open editor. The text is parsed again
    /// whenever it has changed since the last look-up, so the code objects carry the positions of
    /// the text as it is now.
    /// </summary>
    public static class RefactoringService
    {
        static string parsedText;
        static QCodeCodeCompilationUnit unit;

        static QCodeCodeCompilationUnit CurrentUnit
        {
            get
            {
                var content = LayoutManager.Content as IParseableContent;
                string text = content?.ParseableText;
                if (text == null)
                    return null;
                if (unit == null || !string.Equals(text, parsedText, StringComparison.Ordinal))
                {
                    var parser = new QCodeParser(text, content.ParseableContentName);
                    parser.Parse();
                    unit = parser.CompileUnit as QCodeCodeCompilationUnit;
                    parsedText = text;
                }
                return unit;
            }
        }

        public static bool FindSection(string name, out CodeSection section)
        {
            section = null;
            var cu = CurrentUnit;
            return cu != null && cu.TryGetSection(name, out section);
        }

        /// <summary>
        /// The section whose code holds the line; null when none does.
        /// </summary>
        public static CodeSection FindSection(int lineNumber)
        {
            var cu = CurrentUnit;
            if (cu == null)
                return null;
            return cu.Sections.Cast<CodeSection>().FirstOrDefault(s =>
                s.StartLocation != null && s.EndLocation != null &&
                s.StartLocation.Line <= lineNumber && lineNumber <= s.EndLocation.Line);
        }

        /// <summary>
        /// The first statement of the section named so (an option, a path or a label; case ignored).
        /// </summary>
        public static bool FindStatmentInSectionByName(CodeSection section, string name, out CodeStatement statement)
        {
            statement = null;
            if (section == null)
                return false;
            foreach (CodeStatement each in section.Statements)
            {
                string eachName = each is CodeVariableAssignStatement assign ? assign.Name
                                : each is CodePathStatement path ? path.Name
                                : each is CodeLabeledStatement label ? label.Label
                                : null;
                if (eachName != null && string.Equals(eachName.Trim(), name, StringComparison.OrdinalIgnoreCase))
                {
                    statement = each;
                    return true;
                }
            }
            return false;
        }
    }
}
