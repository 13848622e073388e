/*
 * Provides the shared base for option-style sections and the static pre-pass that reads the
 * essential IC body, Client and Voltage statements. VisitEssentialOptions copies the section's
 * statements into the static Statements collection and removes each essential statement it
 * handles. The later instance Visit then checks only what remains against the subclass's
 * TokenTable before running the item visitors. The pre-pass must therefore run before Visit. Error
 * helpers turn a CodeObject's location range into ErrorHandler entries.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Service;
using Quaneno.QCode.Parser.Service;
using Quaneno.QCode.Parser.Visitors.SectionVisitors.Option;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Visitors
{
    internal abstract class OptionAndIOPinSectionsVisitor : CodeVariableSectionVisitor
    {
        /// <summary>
        /// Characters that make a Client name invalid. HasInvalidClientNameChar tests the value for
        /// each one.
        /// </summary>
        internal static char[] InvalidClientNameChars { get; } = new char[] { '[', '!', '#', '$', '%', '&', '*', '/', '=', '@', '?', '^', '`', '{', '}', '|', '~', ']', '\\', '<', '>' };
        private static ChipService ChipService { get; } = new ChipService();
        /// <summary>
        /// Static and shared by all instances. VisitEssentialOptions replaces it on each call, and
        /// Visit reads it.
        /// </summary>
        internal static CodeStatementCollection Statements
        {
            get;
            private set;
        }
        internal abstract IList<OptionItemVisitor> CreateVisitor();

        public OptionAndIOPinSectionsVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            Service = new CodeVariableAssignStmtService();
        }

        /// <summary>
        /// Returns an empty string for anything that is not a snippet. Otherwise it returns the
        /// snippet text trimmed, unlike GetStatementValue, which keeps surrounding whitespace.
        /// </summary>
        protected static string GetExpressionValue(CodeExpression expr)
        {
            CodeSnippetExpression tempExpr;
            if ((tempExpr = expr as CodeSnippetExpression) == null)
            {
                return string.Empty;
            }
            return tempExpr.Value.Trim();
        }

        protected static string GetStatementValue(CodeVariableAssignStatement statement)
        {
            CodeSnippetExpression tempExpr;
            if ((tempExpr = statement.InitExpression as CodeSnippetExpression) == null)
            {
                return string.Empty;
            }
            return tempExpr.Value;
        }
        protected static bool HasInvalidClientNameChar(string clientName)
        {
            foreach (var item in InvalidClientNameChars)
                if (clientName.Contains(item.ToString()))
                    return true;
            return false;
        }
        /// <summary>
        /// Returns false when the IC body is missing or cannot be turned into a chip, when Client
        /// is missing, or when a resolved chip has no Voltage statement. An invalid Client or
        /// Voltage value adds an error but does not change the result.
        /// </summary>
        public static bool VisitEssentialOptions(CodeSection section, QCodeCodeVisitor visitor,  ErrorHandler Errhdr)
        {
            Statements = new CodeStatementCollection(section.Statements);
            bool FoundChipBody = false;
            bool Res = true;
            CodeVariableAssignStatement tempScan;

            // The statement names are matched as regex patterns anchored at both ends.
            if (SectionVisitor.FindStatement(section, "^icbody$", out tempScan))
            {
                //[IC Body]
                Statements.Remove(tempScan);
                string Value = GetStatementValue(tempScan);
                ChipBody chip;
                if (ChipService.CreateChipBody(Value, out chip))
                {
                    // The chip is stored both in CodeBodySpecTree and in the visitor's ParseInfo,
                    // which later code such as chip-specific defaults reads.
                    CodeBodySpecTree.CurrentChip =  chip;

                    FoundChipBody = true;

                    visitor.ParseInfo.CurrentChip = chip;
                     
                }
                else
                {
                    Errhdr.AddError(ErrorCode._103, tempScan.InitExpression.StartLocation,
                                                   tempScan.InitExpression.EndLocation, tempScan.Name);
                    Res = false;
                }
            }
            else
            {
                Errhdr.AddError(ErrorCode._200, section.StartLocation, section.EndLocation);
                Res = false;
            }

            if (SectionVisitor.FindStatement(section, "^Client$", out tempScan))
            {
                //Client: 
                Statements.Remove(tempScan);
                string Value = GetStatementValue(tempScan);
                // The value is rejected when it is blank or contains any character from
                // InvalidClientNameChars. Example: "Acme#1" fails on '#'.
                if (HasInvalidClientNameChar(Value)||string.IsNullOrWhiteSpace(Value))
                {
                    Errhdr.AddError(ErrorCode._103, tempScan.StartLocation,
                         tempScan.EndLocation, tempScan.Name);
                }
                else
                {
                    visitor.ParseInfo.Options.ClientName = Value;
                }
            }
            else
            {
                Errhdr.AddError(ErrorCode._201, section.StartLocation, section.EndLocation);
                Res = false;
            }
            // Voltage is looked for only once a chip body has been created, so its absence is
            // reported only in that case.
            if (FoundChipBody)
            {
                if (SectionVisitor.FindStatement(section, "^Voltage$", out tempScan))
                {
                    Statements.Remove(tempScan);
                    string Value = GetStatementValue(tempScan);
                    // Case-insensitive. It accepts 3V, 3.0V or 4.5V, with optional spaces or tabs
                    // before V. Example: "3.0 v" maps to V_3_0 and "4.5V" to V_4_5, while "5V" is
                    // error 103.
                    if (!Regex.IsMatch(Value, "^((3(\\.0)?)|(4\\.5))[ \\t]*V$", RegexOptions.IgnoreCase))
                    {
                        Errhdr.AddError(ErrorCode._103, tempScan.InitExpression.StartLocation,
                                                  tempScan.InitExpression.EndLocation, tempScan.Name);
                    }
                    else
                    {
                        visitor.ParseInfo.Options.Voltage =  Regex.IsMatch(Value, "^(3(\\.0)?)[ \\t]*V$", RegexOptions.IgnoreCase) ? VoltageMode.V_3_0 : VoltageMode.V_4_5;
                    }
                }
                else
                {
                    Errhdr.AddError(ErrorCode._202, section.StartLocation, section.EndLocation);
                    Res = false;
                }
            }

            return Res;
        }

        protected void Error(int code, CodeObject obj, params object[] quotes)
        {
            Errhdr.AddError(code, obj.StartLocation, obj.EndLocation, quotes);
        }
        public void ERROR_INVALID_OPTION_PROPERTY(CodeObject obj)
        {
            Error(ErrorCode._101, obj, "[Option]");
        }
        public void ERROR_INVALID_VALUE(CodeObject obj, params object[] quotes)
        {
            Error(ErrorCode._103, obj, quotes);
        }
        
        public override ParseVisitResult Visit(CodeSection section)
        {
            CurrentSection = section;
            IList<OptionItemVisitor> optionItemVisitors = CreateVisitor();
            // Each statement left after the essential pre-pass must be an assignment whose name
            // matches TokenTable. Otherwise it is reported as an invalid [Option] property.
            for (int i = Statements.Count - 1; i >= 0; i--)
            {

                CodeVariableAssignStatement expr;
                if ((expr = Statements[i] as CodeVariableAssignStatement) == null || (!Service.IsMatch(expr)))
                {
                    ERROR_INVALID_OPTION_PROPERTY(Statements[i]);
                }
            }
            // Item visitors run after the check, in the order CreateVisitor returns them.
            foreach (OptionItemVisitor visitor in optionItemVisitors)
            {
                visitor.Visit();
            }
            return new ParseVisitResult() { Errors = Errhdr.Errors };
        }
    }
}
