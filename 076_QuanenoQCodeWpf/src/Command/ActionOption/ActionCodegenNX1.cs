/*
 * Builds the option statements for the "Action" section in two ways. ActionCodegen turns four
 * string properties into name/value assignment contents and passes them in one call to
 * Editor.LayoutManager.ReplaceOptionStatements. ActionCodegen_NX1 instead builds a new CodeSection
 * named "Action". It adds an option only for each value that is set: non-blank strings, a positive
 * PWM frame rate, and a non-empty pin list joined into one text.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Editor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quaneno.QCode.Wpf.Command.ActionOption
{
    class ActionCodegen
    {
        public string FrameRate { get; set; }
        public string TimeBase { get; set; }
        public string Timer { get; set; }
        public string Compression { get; set; }

        /// <summary>
        /// The array always holds four entries in the order FrameRate, TimeBase, Timer,
        /// Compression. A null or blank property is still included with that value.
        /// </summary>
        public VariableAssignStatementContent[] CodeGen()
        {
            return new[] {
                    new VariableAssignStatementContent("Action_FrameRate", FrameRate),
                    new VariableAssignStatementContent("Action_TimeBase", TimeBase),
                    new VariableAssignStatementContent("Action_Timer", Timer),
                    new VariableAssignStatementContent("ActionCompression", Compression) };
        }

        /// <summary>
        /// Builds the contents through CodeGen and hands the whole array to the layout manager in
        /// one call.
        /// </summary>
        public void ReplaceStatements()
        {
            Editor.LayoutManager.ReplaceOptionStatements(CodeGen());
        }
    }

    class ActionCodegen_NX1 
    {
        public string SectionName { get => "Action"; }

        public string FrameRate { get; set;}
        
        public string TimeBase { get; set; }
        
        public string Timer { get; set; }
        
        //NX1 optional
        public int PWM_FrameRate { get; set; }

        public IList<IoPin> PwmPins { get; set; } = new List<IoPin>();

        /// <summary>
        /// Joins the pins in list order, each formatted with ToString("F"). An empty list gives an
        /// empty string.
        /// </summary>
        protected string Generate_PwmPins()
        {
            StringBuilder builder = new StringBuilder();
            foreach (var e in PwmPins)
            {
                // The separator goes before every pin except the first, so there is no leading or
                // trailing comma.
                if (builder.Length > 0)
                {
                    builder.Append(", ");
                }
                builder.Append(e.ToString("F"));
            }
            return $"{builder}";
        }

        public CodeSection Generate()
        {
            var section = CodeGenerator.CreateSection(SectionName);

            if (!string.IsNullOrWhiteSpace(FrameRate))
            {
                section.Statements.Add(CodeGenerator.CreateOption(Tokens_Action.FrameRate, FrameRate));
            }

            if (!string.IsNullOrWhiteSpace(TimeBase))
            {
                section.Statements.Add(CodeGenerator.CreateOption(Tokens_Action.TimeBase, TimeBase));
            }

            if (!string.IsNullOrWhiteSpace(Timer))
            {
                section.Statements.Add(CodeGenerator.CreateOption(Tokens_Action.Timer, Timer));
            }

            // A zero or negative rate leaves the option out of the section.
            if (PWM_FrameRate > 0)
            {
                section.Statements.Add(CodeGenerator.CreateOption(Tokens_Action.PWM_Frame_Rate, $"{PWM_FrameRate}"));
            }

            // The pin option is written only when at least one pin is listed.
            if(PwmPins.Count > 0)
            {
                section.Statements.Add(CodeGenerator.CreateOption(Tokens_Action.HW_PWM_Pins, Generate_PwmPins()));
            }

            return section;
        }
    }
}
