/*
 * Collects an I/O pin layout, turns it into script statements, and rewrites the "I/O" section of
 * the open editor document. Callers fill MatrixIn and MatrixOut and register single pins through
 * AddDirect. Generate_Matrix and Generate_Direct then append one matrix statement, and one
 * statement per direct pin, to a list the caller owns. Each pin's argument text comes from
 * Generate_Touch, Generate_PWM or the subclass's Generate_Args. The static Replace* methods find a
 * section by name and replace, remove or insert option statements, either as text edits or on the
 * parsed section.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quaneno.QCode.Wpf.Command
{
    internal abstract class IOCodeGenerator
    {
        /// <summary>
        /// 矩阵输入
        /// </summary>
        private IList<IoPin> matrixIn;
        /// <summary>
        /// 矩阵输出
        /// </summary>
        private IList<IoPin> matrixOut;

        /// <summary>
        /// 陣列是Input還是Ouput
        /// </summary>
        public Dictionary<IoPin, DirectProperty> Direct { get; } = new Dictionary<IoPin, DirectProperty>();


        /// <summary>
        /// 陣列是Input
        /// </summary>
        public IList<IoPin> DirectIn { get; } = new List<IoPin>();

        /// <summary>
        /// 陣列是Ouput
        /// </summary>
        public IList<IoPin> DirectOut { get; } = new List<IoPin>();


        /// <summary>
        /// Maps each pin to a resistor setting; Generate_MultiResistor formats a map of this shape
        /// into one bracketed list.
        /// </summary>
        public Dictionary<IoPin, IOArgumentType> Resistors { get; } = new Dictionary<IoPin, IOArgumentType>();

        public IOArgumentType InputResistor { get; set; } = IOArgumentType.PULL_HIGH;

        /// <summary>
        /// 矩阵输入
        /// </summary>
        public IList<IoPin> MatrixIn
        {
            // The list is created on first read, so MatrixIn never yields null even if nothing was
            // assigned. Assigning null makes the next read create a new empty list.
            get => matrixIn ?? (matrixIn = new List<IoPin>());
            set => matrixIn = value;
        }

        /// <summary>
        /// 矩阵输出
        /// </summary>
        public IList<IoPin> MatrixOut
        {
            get => matrixOut ?? (matrixOut = new List<IoPin>());
            set => matrixOut = value;
        }

        public static string SECTION_NAME
        {
            get
            {
                return "I/O";
            }
        }

        /// <summary>
        /// Stores the pin's use and arguments in Direct, replacing any earlier entry for the same
        /// pin, and appends the pin to one list: DRIVE_OUT_HIGH goes to DirectIn and every other
        /// use to DirectOut. A pin added again keeps one Direct entry but is appended to a list
        /// again.
        /// </summary>
        public void AddDirect(IoPin pin, IOPinUsedType used, Dictionary<string, object> args)
        {
            Direct[pin] = new DirectProperty() { Used = used, Args = args };
            if (used == IOPinUsedType.DRIVE_OUT_HIGH)
            {
                DirectIn.Add(pin);
            }
            else
            {
                DirectOut.Add(pin);
            }
        }

        /// <summary>
        /// Subclasses build the bracketed argument text for each direct pin that is neither Touch
        /// nor PWM.
        /// </summary>
        protected abstract string Generate_Args(Dictionary<string, object> args, IOPinUsedType used);

        protected void Generate_Matrix(List<CodeStatement> Statements)
        {
            // Both counts are non-negative, so the product is positive only when each side has a
            // pin. For example, 3 inputs and 0 outputs give 0, and no matrix statement is added.
            if (MatrixIn.Count * MatrixOut.Count > 0)
            {
                Statements.Add(CodeGenerator_IO.CreateMatrixStatement("Matrix", MatrixIn, MatrixOut));
            }
        }

        protected void Generate_Direct(List<CodeStatement> Statements)
        {
            // Iterates Direct rather than the two lists, so each pin yields exactly one statement
            // even if AddDirect saw it twice.
            foreach (var item in Direct)
            {
                if (item.Value.Used == IOPinUsedType.Touch)
                {
                    Statements.Add(CodeGenerator_IO.CreateDirect(item.Key, Generate_Touch("Touch")));
                }
                else if (item.Value.Used == IOPinUsedType.PWM)
                {
                    Statements.Add(CodeGenerator_IO.CreateDirect(item.Key, Generate_PWM(item.Value.Args, "PWM")));
                }
                else
                {
                    Statements.Add(CodeGenerator_IO.CreateDirect(item.Key, Generate_Args(item.Value.Args, item.Value.Used)));
                }
            }
        }

        protected virtual string Generate_Touch(string mode)
        {
            return $"[{CodeGenerator_IO.CreateArg(IoDirectTokens.MODE, mode)}]";
        }

        protected virtual string Generate_PWM(Dictionary<string, object> args, string mode)
        {
            StringBuilder sb = new StringBuilder();
            // A null result from CreateArg adds nothing instead of failing.
            sb.Append(CodeGenerator_IO.CreateArg(IoDirectTokens.MODE, mode) ?? "");
            object o;
            // Each optional key is written only when it is present and holds an IOArgumentType;
            // any other value is passed over without error.
            if (args.ContainsKey(IoDirectTokens.CONNECT))
            {
                o = args[IoDirectTokens.CONNECT];
                if (o is IOArgumentType value)
                {
                    sb.Append(", " + Generate_Connect(value));
                }
            }
            if (args.ContainsKey(IoDirectTokens.CURRENT_TYPE))
            {
                o = args[IoDirectTokens.CURRENT_TYPE];
                if (o is IOArgumentType voltage)
                {
                    // When CURRENT is also present, both values are joined into one current-type
                    // argument; otherwise the voltage is used alone. For example, CONNECT and
                    // CURRENT_TYPE without CURRENT give the mode, then the connect argument, then
                    // the voltage-only current type.
                    if (args.ContainsKey(IoDirectTokens.CURRENT) && args[IoDirectTokens.CURRENT] is IOArgumentType current)
                    {
                        sb.Append(", " + Generate_CurrentType(voltage, current));
                    }
                    else
                    {
                        sb.Append(", " + Generate_CurrentType(voltage));
                    }
                }
            }
            return $"[{sb}]";
        }

        /// <summary>
        /// Uses the same DRIVE_OUT_HIGH split as AddDirect: that use is written as direction Input,
        /// and every other use as Output.
        /// </summary>
        protected static string Generate_Direct(IOPinUsedType used)
        {
            return CodeGenerator_IO.CreateArg(IoDirectTokens.DIRECTION, used == IOPinUsedType.DRIVE_OUT_HIGH ? "Input" : "Output");
        }

        protected static string Generate_CurrentType(params IOArgumentType[] args)
        {
            // Joins the GetDescription text of every value, in order, with underscores; two values
            // A and B give "descA_descB". At least one value must be passed, because args[0] is
            // read unconditionally.
            string current = args[0].GetDescription();
            for (int i = 1; i < args.Length; i++)
            {
                current += "_" + args[i].GetDescription();
            }
            return CodeGenerator_IO.CreateArg(IoDirectTokens.CURRENT_TYPE, current);
        }
        protected static string Generate_Connect(IOArgumentType value)
        {
            return CodeGenerator_IO.CreateArg(IoDirectTokens.CONNECT, value);
        }

        protected static string Generate_Input(IOArgumentType value)
        {
            return CodeGenerator_IO.CreateArg(IoDirectTokens.INPUT, value);
        }

        protected static string Generate_Output(IOArgumentType value)
        {
            return CodeGenerator_IO.CreateArg(IoDirectTokens.OUTPUT, value);
        }

        protected static string Generate_Trigger(IOArgumentType value)
        {
            return CodeGenerator_IO.CreateArg(IoDirectTokens.TRIGGER, value);
        }

        protected static string Generate_Initial(IOArgumentType value)
        {
            return CodeGenerator_IO.CreateArg(IoDirectTokens.INITIAL, value);
        }

        protected static string Generate_Busy(IOArgumentType value)
        {
            return CodeGenerator_IO.CreateArg(IoDirectTokens.BUSY, value);
        }

        public static string Generate_MultiResistor(Dictionary<IoPin, IOArgumentType> dic)
        {
            StringBuilder sb = new StringBuilder();
            // Makes one CreateArg per entry, keyed by the pin formatted with "F" and separated by
            // ", ". An empty map gives "[]".
            foreach (var item in dic)
            {
                if (sb.Length > 0)
                {
                    sb.Append(", ");
                }
                sb.Append(CodeGenerator_IO.CreateArg(item.Key.ToString("F"), item.Value));
            }
            return $"[{sb}]";
        }

        /// <summary>
        /// Edits the editor text inside one undoable action, so the whole change undoes as one
        /// step. In an existing "I/O" section, an enabled content replaces its option or is
        /// inserted if absent, and a disabled one removes its option; a disabled content with no
        /// match is ignored. With no section, only the enabled contents are written as a new
        /// section through ReplaceIOSection.
        /// </summary>
        public static void ReplaceVariableAssignStatements_IO(params VariableAssignStatementContent[] contents)
        {
            TextEditorDocument document = new TextEditorDocument(LayoutManager.Content.Document);
            document.StartUndoableAction();
            if (RefactoringService.FindSection(SECTION_NAME, out CodeSection section))
            {
                foreach (var item in contents)
                {
                    if (RefactoringService.FindStatmentInSectionByName(section, item.Name, out CodeStatement option))
                    {
                        if (item.Enable)
                        {
                            int findex = section.Statements.IndexOf(option);
                            CodeGenerator.ReplaceCodeFrom(document, section.Statements[findex], CodeGenerator.CreateOption(item.Name, item.Value));
                        }
                        else
                        {
                            CodeGenerator.RemoveCodeFrom(document, option);
                        }
                    }
                    else if (item.Enable)
                    {
                        CodeGenerator.InsertCodeWithNewLineAfter(document, section, CodeGenerator.CreateOption(item.Name, item.Value));
                    }
                }
            }
            else
            {
                List<CodeStatement> statements = new List<CodeStatement>();
                foreach (var item in contents)
                {
                    if (item.Enable)
                    {
                        CodeVariableAssignStatement option = CodeGenerator.CreateOption(item.Name, item.Value);
                        statements.Add(option);
                    }
                }
                ReplaceIOSection(statements);
            }
            document.EndUndoableAction();
            document.UpdateView();
        }

        public static void ReplaceIOStatements(params VariableAssignStatementContent[] contents)
        {
            ReplaceSectionStatements(SECTION_NAME, contents);
        }
        /// <summary>
        /// Works on the parsed section object rather than the text: it replaces, removes or appends
        /// statements by name, then hands the whole section to LayoutManager.ReplaceSection. A
        /// missing section is built from the enabled contents only.
        /// </summary>
        public static void ReplaceSectionStatements(string name, params VariableAssignStatementContent[] contents)
        {
            if (RefactoringService.FindSection(name, out CodeSection section))
            {
                foreach (var item in contents)
                {
                    if (RefactoringService.FindStatmentInSectionByName(section, item.Name, out CodeStatement option))
                    {
                        if (item.Enable)
                        {
                            int findex = section.Statements.IndexOf(option);
                            section.Statements[findex] = CodeGenerator.CreateOption(item.Name, item.Value);
                        }
                        else
                        {
                            section.Statements.Remove(option);
                        }
                    }
                    else if (item.Enable)
                    {
                        section.Statements.Add(CodeGenerator.CreateOption(item.Name, item.Value));
                    }
                }
            }
            else
            {
                section = CodeGenerator.CreateSection(name);
                foreach (var item in contents)
                {
                    if (item.Enable)
                    {
                        CodeStatement option = CodeGenerator.CreateOption(item.Name, item.Value);
                        section.Statements.Add(option);
                    }
                }
            }
            LayoutManager.ReplaceSection(name, section);
        }

        protected static void ReplaceIOSection(IEnumerable<CodeStatement> statementsr)
        {
            CodeSection statements = CodeGenerator.CreateSection(SECTION_NAME);
            statements.Statements.AddRange(statementsr);
            ReplaceIOSection(statements);
        }

        /// <summary>
        /// The new section takes the place of both an "I/O" and an "I/O Pin" section. If both
        /// exist, one is replaced and the other removed; if one exists, it is replaced; if neither
        /// exists, the section is inserted as new.
        /// </summary>
        private static void ReplaceIOSection(CodeSection section)
        {
            TextEditorDocument document = new TextEditorDocument(LayoutManager.Content.Document);
            // The return values are not used; the out values are checked for null below instead.
            RefactoringService.FindSection(SECTION_NAME, out CodeSection ionSection);
            RefactoringService.FindSection("I/O Pin", out CodeSection pinSection);
            if (ionSection != null && pinSection != null)
            {
                // The section lower in the text is edited first, so that edit does not move the
                // text of the section above it before that section is edited.
                if (pinSection.StartLocation.Line < ionSection.StartLocation.Line)
                {
                    CodeGenerator.ReplaceCodeFrom(document, ionSection, section);
                    CodeGenerator.RemoveCodeFrom(document, pinSection);
                }
                else
                {
                    CodeGenerator.RemoveCodeFrom(document, pinSection);
                    CodeGenerator.ReplaceCodeFrom(document, ionSection, section);
                }
            }
            else if (ionSection != null)
            {
                CodeGenerator.ReplaceCodeFrom(document, ionSection, section);
            }
            else if (pinSection != null)
            {
                CodeGenerator.ReplaceCodeFrom(document, pinSection, section);
            }
            else
            {
                CodeGenerator.InsertCodeWithNewSection(document, section);
            }
            document.UpdateView();
        }

        public static string INPUT_RESISTOR
        {
            get
            {
                return "Input_Resistor";
            }
        }

        /// <summary>
        /// Enable defaults to true; passing false makes the Replace* methods remove the
        /// "Input_Resistor" option rather than write it.
        /// </summary>
        public static VariableAssignStatementContent CreateInputResistor(string resistor, bool Enable = true)
        {
            return new VariableAssignStatementContent(INPUT_RESISTOR, resistor, Enable);
        }
    }

    internal class DirectProperty
    {
        public IOPinUsedType Used { get; set; }
        public Dictionary<string, object> Args { get; set; }
    }
}
