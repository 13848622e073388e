/*
 * Turns the I/O expander settings held in its properties into the statements of one code section
 * named "I/O Expander", then swaps that section into the editor. A caller fills SDA, SCL, the
 * debounce values, the matrix power-on flag and up to four IOExpanderItem objects, then calls
 * ReplaceSection. The generated statements follow a fixed order: the bus pins, then one block for
 * each enabled expander, then the shared debounce and trigger settings, and last one statement per
 * direct pin of every expander, written through Codegen_Direct.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.Util;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Command.IOExpander.CodeGenerator
{
    class IOExpanderCodeGenerator
    {
        public string SectionName => "I/O Expander";
        public IoPin SDA { get; set; }
        public IoPin SCL { get; set; }
        /// <summary>
        /// Null leaves the matrix power-on trigger out of the section; true is written as Enable
        /// and false as Disable.
        /// </summary>
        public bool? Matrix_PowerOnTrigger { get; set; }
        /// <summary>
        /// -1 means unset: Debounce and Matrix_Debounce produce a statement only when they are
        /// above -1, so a value of 0 is still written, as "0ms".
        /// </summary>
        public int Debounce { get; set; } = -1;
        public int Matrix_Debounce { get; set; } = -1;
        public IOExpanderItem EXP0 { set; get; }
        public IOExpanderItem EXP1 { set; get; }
        public IOExpanderItem EXP2 { set; get; }
        public IOExpanderItem EXP3 { set; get; }

        /// <summary>
        /// Adds one assignment per pin in direct, named by the pin's "F" format. Its value is a
        /// bracketed list that starts with the direction token. A null or empty dictionary adds
        /// nothing, because null?.Count &gt; 0 is false.
        /// </summary>
        void Codegen_Direct(CodeSection section, Dictionary<IoPin, DirectProperty> direct)
        {
            if (direct?.Count > 0)
            {
                foreach (var pair in direct)
                {
                    // Only Input_58BIT counts as an input; every other usage, including none, is
                    // written as Output.
                    string direction = pair.Value.Used == IOPinUsedType.Input_58BIT ? "Input" : "Output";
                    string value = $"{IoDirectTokens.DIRECTION}:{direction}";
                    foreach (var at in pair.Value.Args)
                    {
                        var val = at.Value;
                        // Arguments whose value is not an IOArgumentType are skipped. Each of the
                        // others appends ", key:description", so a pin with one such argument
                        // yields "[<direction token>:Input, <key>:<description>]".
                        if (val is IOArgumentType argType)
                        {
                            value = $"{value}, {at.Key}:{argType.GetDescription()}";
                        }
                    }
                    section.Statements.Add(new CodeVariableAssignStatement(pair.Key.ToString("F"), new CodeSnippetExpression($"[{value}]")));

                }
            }
        }
        public void ReplaceSection()
        {
            // The new section is built apart from the editor text and is handed over only at the
            // end, in LayoutManager.ReplaceSection.
            var section = Refactor.CodeGenerator.CreateSection(SectionName);
            // Bus pins are optional; a null pin leaves its statement out.
            if (SDA != null)
                section.Statements.Add(new CodeVariableAssignStatement("IO_Expander_SDA", new CodeSnippetExpression(SDA.ToString("F"))));
            if (SCL != null)
                section.Statements.Add(new CodeVariableAssignStatement("IO_Expander_SCL", new CodeSnippetExpression(SCL.ToString("F"))));

            //EXP0
            if (EXP0?.Enabled ?? false)
            {
                // A null or disabled expander emits nothing here. The four blocks for EXP0 to EXP3
                // differ only in the digit in the variable names, so a change to one must be
                // copied to the other three.
                string PowerOnTrigger = EXP0.PowerOnTrigger ? "Enable" : "Disable";
                section.Statements.AddRange(new[]
                {
                    new CodeVariableAssignStatement("IO_Expander0", new CodeSnippetExpression("Enable")),
                    new CodeVariableAssignStatement("IO_Expander0_Direct_PowerOnTrigger", new CodeSnippetExpression(PowerOnTrigger)),
                    new CodeVariableAssignStatement("IO_Expander0_HW_PWM_FrameRate", new CodeSnippetExpression($"{EXP0.HW_PWM_FrameRate}")),
                });
                // The matrix statement is written when at least one of the two lists is non-null
                // and non-empty, so CreateMatrixStatement can receive one null list.
                if (EXP0.Matrix_Input?.Count > 0 || EXP0.Matrix_Output?.Count > 0)
                {
                    section.Statements.Add(CodeGenerator_IO.CreateMatrixStatement("IO_Expander0_Matrix", EXP0.Matrix_Input, EXP0.Matrix_Output));
                }
            }
            //EXP1
            if (EXP1?.Enabled ?? false)
            {
                string PowerOnTrigger = EXP1.PowerOnTrigger ? "Enable" : "Disable";
                section.Statements.AddRange(new[]
                {
                    new CodeVariableAssignStatement("IO_Expander1", new CodeSnippetExpression("Enable")),
                    new CodeVariableAssignStatement("IO_Expander1_Direct_PowerOnTrigger", new CodeSnippetExpression(PowerOnTrigger)),
                    new CodeVariableAssignStatement("IO_Expander1_HW_PWM_FrameRate", new CodeSnippetExpression($"{EXP1.HW_PWM_FrameRate}")),
                });

                if (EXP1.Matrix_Input?.Count > 0 || EXP1.Matrix_Output?.Count > 0)
                {
                    section.Statements.Add(CodeGenerator_IO.CreateMatrixStatement("IO_Expander1_Matrix", EXP1.Matrix_Input, EXP1.Matrix_Output));
                }
            }
            //EXP2
            if (EXP2?.Enabled ?? false)
            {
                string PowerOnTrigger = EXP2.PowerOnTrigger ? "Enable" : "Disable";
                section.Statements.AddRange(new[]
                {
                    new CodeVariableAssignStatement("IO_Expander2", new CodeSnippetExpression("Enable")),
                    new CodeVariableAssignStatement("IO_Expander2_Direct_PowerOnTrigger", new CodeSnippetExpression(PowerOnTrigger)),
                    new CodeVariableAssignStatement("IO_Expander2_HW_PWM_FrameRate", new CodeSnippetExpression($"{EXP2.HW_PWM_FrameRate}")),
                });

                if (EXP2.Matrix_Input?.Count > 0 || EXP2.Matrix_Output?.Count > 0)
                {
                    section.Statements.Add(CodeGenerator_IO.CreateMatrixStatement("IO_Expander2_Matrix", EXP2.Matrix_Input, EXP2.Matrix_Output));
                }
            }
            //EXP3
            if (EXP3?.Enabled ?? false)
            {
                string PowerOnTrigger = EXP3.PowerOnTrigger ? "Enable" : "Disable";
                section.Statements.AddRange(new[]
                {
                    new CodeVariableAssignStatement("IO_Expander3", new CodeSnippetExpression("Enable")),
                    new CodeVariableAssignStatement("IO_Expander3_Direct_PowerOnTrigger", new CodeSnippetExpression(PowerOnTrigger)),
                    new CodeVariableAssignStatement("IO_Expander3_HW_PWM_FrameRate", new CodeSnippetExpression($"{EXP3.HW_PWM_FrameRate}")),
                });

                if (EXP3.Matrix_Input?.Count > 0 || EXP3.Matrix_Output?.Count > 0)
                {
                    section.Statements.Add(CodeGenerator_IO.CreateMatrixStatement("IO_Expander3_Matrix", EXP3.Matrix_Input, EXP3.Matrix_Output));
                }
            }
            // These three settings are shared by all expanders and are written once, after the
            // per-expander blocks.
            if (Debounce > -1)
            {
                section.Statements.Add(new CodeVariableAssignStatement("IO_Expander_Direct_Debounce",
                    new CodeSnippetExpression($"{Debounce}ms")));
            }
            if (Matrix_Debounce > -1)
            {
                section.Statements.Add(new CodeVariableAssignStatement("IO_Expander_Matrix_Debounce",
                    new CodeSnippetExpression($"{Matrix_Debounce}ms")));
            }
            if (Matrix_PowerOnTrigger != null)
            {
                var val = Matrix_PowerOnTrigger == true ? "Enable" : "Disable";
                section.Statements.Add(new CodeVariableAssignStatement("IO_Expander_Matrix_PowerOnTrigger",
                    new CodeSnippetExpression(val)));
            }
            // Direct pins come last. For a missing expander, EXP?.Direct is null, which
            // Codegen_Direct ignores. An expander that exists but is disabled still has its direct
            // pins written here.
            Codegen_Direct(section, EXP0?.Direct);
            Codegen_Direct(section, EXP1?.Direct);
            Codegen_Direct(section, EXP2?.Direct);
            Codegen_Direct(section, EXP3?.Direct);
            LayoutManager.ReplaceSection(section);
        }
    }
}
