/*
 * Writes generated LED strip statements into the "LED Strip" section and tidies related sections:
 * it clears LED options from "Option", replaces or drops an older "LED String" section, and writes
 * the new section.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Editor;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Wpf.Command.LED.Codegen
{
    class LEDStripCodegen
    {
        public static string SectionName { get { return "LED Strip"; } }

        private static CodeSection Generate(ILEDStripCodegen codegen)
        {
            // An existing section is updated rather than replaced with an empty one, so statements
            // the codegen does not touch stay.
            if (!RefactoringService.FindSection(SectionName, out var section))
            {
                section = CodeGenerator.CreateSection(SectionName);
            }
            codegen.Codegen(section);
            return section;
        }

        public static void ReplaceSection(ILEDStripCodegen codegen)
        {
            var led = Generate(codegen);
            List<CodeSection> items = new List<CodeSection>();
            if (RefactoringService.FindSection("Option", out var option))
            {
                items.Add(option);
            }
            if (RefactoringService.FindSection("LED String", out var oldled))
            {
                items.Add(oldled);
            }
            if (RefactoringService.FindSection(led.Name, out var newled))
            {
                items.Add(newled);
            }
            // Found sections are handled from the one that starts last to the one that starts
            // first, so each edit lies further down than those still to come.
            items = items.OrderBy(x => x.StartLocation).ToList();
            items.Reverse();
            foreach (var CodeSection in items)
            {
                if (CodeSection == option)
                {
                    LayoutManager.ReplaceOptionStatements(new VariableAssignStatementContent("LEDStr_Timer", null),
                        new VariableAssignStatementContent("LEDStr_Pin", null), new VariableAssignStatementContent("LEDStr_Count", null),
                        new VariableAssignStatementContent("LEDStr_Period", null), new VariableAssignStatementContent("LEDStr_Data0", null),
                        new VariableAssignStatementContent("LEDStr_Data1", null));
                }
                else if (CodeSection == oldled)
                {
                    // If no "LED Strip" section was found, the old section is replaced by the new
                    // one in its place; otherwise the old one is dropped and the existing "LED
                    // Strip" section is replaced on its own.
                    if (newled == null)
                        LayoutManager.ReplaceSection(oldled.Name, led);
                    else
                        LayoutManager.RemoveSection(oldled.Name);
                }
                else if (CodeSection == newled)
                    LayoutManager.ReplaceSection(led);
            }
        }
    }
}
