/*
 * Base for LED strip generators that write options into a CodeSection: Codegen writes the shared
 * Timer and Period options, then CodegenItem adds the subclass's own options through AddStatement.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Refactor;

namespace Quaneno.QCode.Wpf.Command.LED.Codegen
{
    abstract class AbsLEDStripCodegen : ILEDStripCodegen
    {
        public int Period { get; set; } = -1;
        public string Timer { get; set; }
        public string RGB { get; set; }//POVPendulum_RGB | Matrix_RGB | Single_RGB
        public string CODE0 { get; set; }
        public string CODE1 { get; set; }

        /// <summary>
        /// Overwrites the named statement in place if the value has text, removes it if the value
        /// is null or whitespace, and appends one only when none exists and there is text.
        /// </summary>
        public static void AddStatement(CodeSection section, string name, string value)
        {
            if (RefactoringService.FindStatmentInSectionByName(section, name, out var result))
            {
                if (!string.IsNullOrWhiteSpace(value))
                    section.Statements[section.Statements.IndexOf(result)] = CodeGenerator.CreateOption(name, value);
                else
                    section.Statements.Remove(result);
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(value))
                    section.Statements.Add(CodeGenerator.CreateOption(name, value));
            }
        }

        public void Codegen(CodeSection section)
        {
            AddStatement(section, Tokens_LEDStrip.Timer, Timer);
            // A Period of 0 or less passes null, so any existing Period statement is removed; 50
            // gives "50ms".
            AddStatement(section, Tokens_LEDStrip.Period, Period > 0 ? $"{Period}ms" : null);
            CodegenItem(section);
        }

        protected abstract void CodegenItem(CodeSection section);
    }

}
