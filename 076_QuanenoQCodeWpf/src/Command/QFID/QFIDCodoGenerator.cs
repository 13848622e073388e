/*
 * Builds the QFID code section, queues edits to the path sections, and then applies all of them to
 * the document in one step. Callers set the public option properties and Groups, optionally call
 * CreatePath or the CreateBackground methods, and call ReplaceSection last. The Create calls only
 * add items to ReplaceItems. ReplaceSection builds a fresh QFID section from Generate_Option and
 * Generate_States, places its replacement or insertion first, and hands the whole list to
 * LayoutManager.ComplexReplace. With no queued items it replaces just the QFID section.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Core;
using Quaneno.Util;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Wpf.ViewModel.StateEditor;
using Quaneno.QCode.Wpf.ViewModel.QFID.VALRATRA;

namespace Quaneno.QCode.Wpf.Command.QFID
{
    class QFIDCodoGenerator
    {
        public static String SectionName
        {
            get { return "QFID"; }
        }

        String COMMENT_OPTION
        {
            get { return "Option"; }
        }

        String COMMENT_STATE
        {
            get { return "State"; }
        }

        public Boolean Enable { get; set; }

        /// <summary>
        /// A value of -1 on CarrierFreq and on the debounce values means unset. Generate_Option
        /// writes CarrierFreq only when it is 0 or more, and writes the debounces only when they
        /// are above 0.
        /// </summary>
        public float CarrierFreq { get; set; } = -1;

        public int DetectDebounce { get; set; } = -1;

        public int LeaveDebounce { get; set; } = -1;

        public int Debounce { get; set; } = -1;

        public IoPin TX { get; set; }

        public IoPin RX { get; set; }

        public IoPin EN { get; set; }

        /// <summary>
        /// The Timer line is written for any value other than ActionTimer.Act_Continuous.
        /// </summary>
        public ActionTimer Timer { get; set; }

        /// <summary>
        /// SlowGap is written as the scan interval only when it is above 0.
        /// </summary>
        public int SlowGap { get; set; }

        public IoPin Slow { get; set; }

        public String VID { get; set; }

        public String PID { get; set; }

        /// <summary>
        /// Produces the edits that make the named section list exactly the given paths. If the
        /// section exists, renamed paths have their old name replaced in place, and new names
        /// absent from pathCollection are appended together in one AppendCodeItem. Statements for
        /// paths in pathCollection that are neither reserved nor still listed are removed. If the
        /// section doesn't exist, a new section holding every path is inserted at the end.
        /// </summary>
        List<IComplexReplaceItem> GetPathItems(String sectionName,ICollection<QCPath> collection, PathCollection pathCollection)
        {
            List<IComplexReplaceItem> replaceItems = new List<IComplexReplaceItem>();

            CodeSection codeSection;
            if (RefactoringService.FindSection(sectionName, out codeSection))
            {
                List<CodeObject> statements = new List<CodeObject>();

                foreach (QCPath each in collection)
                {
                    if (pathCollection != null)
                    {
                        CodeStatement cs;
                        // A rename replaces only the text span of the name. With old name Idle
                        // starting at column 4, columns 4 to 8 are replaced by the new name and
                        // the rest of the statement is left as is. A renamed path whose old
                        // statement isn't found falls through to the append check.
                        if (each.HasRename && RefactoringService.FindStatmentInSectionByName(codeSection, each.OrgValue, out cs) && (cs as CodePathStatement) != null)
                        {
                            String orgName = (cs as CodePathStatement).Name;
                            ReplaceTextItem item = new ReplaceTextItem(cs.StartLocation, new CodeLocation(cs.StartLocation.Line, cs.StartLocation.Column + orgName.Length), each.Value);

                            replaceItems.Add(item);
                        }
                        else
                        {
                            if (pathCollection[each.Value] == null)
                            {
                                statements.Add(CodeGenerator.CreatePathStatement(each.Value));
                            }
                        }
                    }
                }
                // The append item is added even when no statement is new.
                replaceItems.Add(new AppendCodeItem(codeSection, statements.ToArray()));

                foreach (IPath eachPath in pathCollection)
                {
                    Boolean found = false;

                    if (PathCollection.IsReservePath(eachPath.Name))
                    {
                        found = true;
                    }
                    else
                    {
                        foreach (QCPath descr in collection)
                        {
                            // Matching is case-insensitive and uses a path's old name when it was
                            // renamed, so a renamed path counts as kept rather than removed.
                            if (String.Compare(descr.HasRename ? descr.OrgValue : descr.Value, eachPath.Name, true) == 0)
                            {
                                found = true;
                                break;
                            }
                        }
                    }

                    if (!found)
                    {
                        CodeStatement cs;
                        if (RefactoringService.FindStatmentInSectionByName(codeSection, eachPath.Name, out cs) && (cs as CodePathStatement) != null)
                        {
                            RemoveCodeEndItem item = new RemoveCodeEndItem(cs);
                            replaceItems.Add(item);
                        }
                    }
                }
            }
            else
            {
                codeSection = CodeGenerator.CreateSection(sectionName);

                foreach (QCPath each in collection)
                {
                    codeSection.Statements.Add(CodeGenerator.CreatePathStatement(each.Value));
                }

                replaceItems.Add(new InsertCodeEndItem(codeSection));
            }

            return replaceItems;
        }

        public void CreatePath(ICollection<QCPath> collection, PathCollection pathCollection)
        {
            ReplaceItems.AddRange(GetPathItems("Path",collection, pathCollection));
        }

        public void CreateBackground1(ICollection<QCPath> collection, PathCollection pathCollection)
        {
            ReplaceItems.AddRange(GetPathItems("Background1",collection, pathCollection));
        }

        public void CreateBackground2(ICollection<QCPath> collection, PathCollection pathCollection)
        {
            ReplaceItems.AddRange(GetPathItems("Background2", collection, pathCollection));
        }

        public void CreateBackground3(ICollection<QCPath> collection, PathCollection pathCollection)
        {
            ReplaceItems.AddRange(GetPathItems("Background3", collection, pathCollection));
        }

        CodeStatement CodegenVariableAssignStatement(String name, String value)
        {
            return new CodeVariableAssignStatement(name, new CodeSnippetExpression(value));
        }

        /// <summary>
        /// Emits a marker line such as ;========== Option ========== to head a block.
        /// </summary>
        CodeStatement CodegenComment(String comment)
        {
            return new CodeExpressionStatement(new CodeFileNameExpression(new CodeSnippetExpression(";" + "========== " + comment + " ==========")));
        }

        CodeStatement CodegenMode(int index, QFIDGroupMode mode)
        {
            String tagmode;

            // InputWithID gives ID+Input and every other mode gives ID; Generate_Option never
            // passes Diabed here.
            tagmode = mode == QFIDGroupMode.InputWithID ? "ID+Input" : "ID";

            return new CodeVariableAssignStatement(String.Format("QFID_Group{0}_Mode", index), new CodeSnippetExpression(tagmode));
        }

        static CodeStatement CodegenTags(int index,int tagds)
        {
            String tagsText = tagds.ToString();

            return new CodeVariableAssignStatement(String.Format("QFID_Group{0}_Tags", index), new CodeSnippetExpression(tagsText));
        }

        /// <summary>
        /// Appends the option lines in a fixed order: header, switch, debounces, carrier, pins,
        /// timer, slow settings, VID and PID, then mode and tag count for each group that isn't
        /// Diabed. Optional values are skipped when they are unset, null or blank.
        /// </summary>
        void Generate_Option(CodeStatementCollection stmts)
        {
            stmts.Add(CodegenComment(COMMENT_OPTION));

            // The switch is always written as Enable, because ReplaceSection calls this method
            // only when Enable is true.
            stmts.Add(CodegenVariableAssignStatement(Core.Token.Tokens_QFID.Switch, "Enable"));

            if (DetectDebounce > 0)
            {
                stmts.Add(CodegenVariableAssignStatement(Core.Token.Tokens_QFID.Detect_Debounce, String.Format("{0}", DetectDebounce)));
            }

            if (LeaveDebounce > 0)
            {
                stmts.Add(CodegenVariableAssignStatement(Core.Token.Tokens_QFID.Leave_Debounce, String.Format("{0}", LeaveDebounce)));
            }

            if (Debounce > 0)
            {
                stmts.Add(CodegenVariableAssignStatement(Core.Token.Tokens_QFID.Debounce, String.Format("{0}", Debounce)));
            }

            if (CarrierFreq >= 0)
            {
                // 0 disables the carrier. Other values are given in Hz and written in kHz, so
                // 38000 becomes 38KHz and 455500 becomes 455.5KHz.
                String carrierFreq = CarrierFreq == 0 ? "Disable" : String.Format("{0}KHz", (CarrierFreq / 1000f));

                stmts.Add(CodegenVariableAssignStatement(Core.Token.Tokens_QFID.Carrier_FREQ, carrierFreq));
            }

            if (TX != null)
            {
                String pinName = TX.ToString("F");

                stmts.Add(CodegenVariableAssignStatement(Core.Token.Tokens_QFID.TX, pinName));
            }

            if (RX != null)
            {
                String pinName = RX.ToString("F");

                stmts.Add(CodegenVariableAssignStatement(Core.Token.Tokens_QFID.RX, pinName));
            }

            if (EN != null)
            {
                String pinName = EN.ToString("F");

                stmts.Add(CodegenVariableAssignStatement(Core.Token.Tokens_QFID.EN, pinName));
            }

            if (Timer != ActionTimer.Act_Continuous)
            {
                String name = Quaneno.Util.EnumEx.GetDescription(Timer);

                stmts.Add(CodegenVariableAssignStatement(Core.Token.Tokens_QFID.Timer, name));
            }

            if (SlowGap > 0)
            {
                stmts.Add(CodegenVariableAssignStatement(Core.Token.Tokens_QFID.Scan_Interval, SlowGap.ToString()));
            }

            if (Slow != null)
            {
                stmts.Add(CodegenVariableAssignStatement(Core.Token.Tokens_QFID.Slow_Pin, Slow.ToString("F")));
            }

            if (!String.IsNullOrWhiteSpace(VID))
            {
                // VID and PID arrive as hex digits and get the 0x prefix here.
                stmts.Add(CodegenVariableAssignStatement(Core.Token.Tokens_QFID.VID, "0x" + VID));
            }

            if (!String.IsNullOrWhiteSpace(VID))
            {
                stmts.Add(CodegenVariableAssignStatement(Core.Token.Tokens_QFID.PID, "0x" + PID));
            }

            // Groups are written in the dictionary's enumeration order.
            foreach (KeyValuePair<int, QFIDGroup> each in Groups)
            {
                if (each.Value.Mode != QFIDGroupMode.Diabed)
                {
                    stmts.Add(CodegenMode(each.Key, each.Value.Mode));
                    stmts.Add(CodegenTags(each.Key, each.Value.Tags));
                }
            }
        }

        /// <summary>
        /// Turns each state of each group into a state statement. Every path value becomes its own
        /// sub-expression built from its ToString, and a state with no paths gets no initializer.
        /// The State header line is added only when at least one state exists, so a section without
        /// states carries no empty header.
        /// </summary>
        void Generate_States(CodeStatementCollection stmts)
        {
            List<CodeStatement> states = new List<CodeStatement>();

            foreach (KeyValuePair<int,QFIDGroup> each in Groups)
            {
                foreach (IState<object> eachState in each.Value.State)
                {
                    CodeIOStateStatement stmt = new CodeIOStateStatement(eachState.Name);
                    CodeExpressionCollection initializers = new CodeExpressionCollection();

                    foreach (object eachPath in eachState.Pathes)
                    {
                        CodeExpressionCollection collection = new CodeExpressionCollection();

                        collection.Add(new CodeSnippetExpression(eachPath.ToString()));

                        CodeIOStateSubExpression init = new CodeIOStateSubExpression(collection);

                        initializers.Add(init);
                    }

                    if (initializers.Count > 0)
                    {
                        CodeIOStateExpression ex = new CodeIOStateExpression(initializers);

                        stmt.Initializer = ex;
                    }

                    states.Add(stmt);
                }
            }

            if (states.Count > 0)
            {
                stmts.Add(CodegenComment(COMMENT_STATE));
                stmts.AddRange(states);
            }
        }

        /// <summary>
        /// Keyed by group index; the key becomes the number in QFID_Group{n}_Mode and
        /// QFID_Group{n}_Tags.
        /// </summary>
        public IDictionary<int,QFIDGroup> Groups { get; set; } = new Dictionary<int, QFIDGroup>();

        /// <summary>
        /// Holds the path-section edits collected by the Create methods; ReplaceSection applies
        /// them.
        /// </summary>
        List<IComplexReplaceItem> ReplaceItems { get; } = new List<IComplexReplaceItem>();

        public virtual void ReplaceSection()
        {
            // The QFID section is always rebuilt from scratch. When Enable is false, no option or
            // state statements are added, so the previous contents are replaced by a section
            // without them.
            CodeSection codeSection = CodeGenerator.CreateSection(QFIDCodoGenerator.SectionName);

            if (Enable)
            {
                Generate_Option(codeSection.Statements);
                Generate_States(codeSection.Statements);
            }

            if (ReplaceItems.Count > 0)
            {
                CodeSection section;
                if (RefactoringService.FindSection(QFIDCodoGenerator.SectionName, out section))
                {
                    // The QFID item goes to index 0 so it is applied before the queued path edits.
                    // It replaces the section if one is present and otherwise inserts it at the
                    // end.
                    ReplaceItems.Insert(0, new ReplaceCodeItem(section, codeSection));
                }
                else
                {
                    ReplaceItems.Insert(0, new InsertCodeEndItem(codeSection));
                }

                LayoutManager.ComplexReplace(ReplaceItems);
            }
            else
            {
                LayoutManager.ReplaceSection(QFIDCodoGenerator.SectionName, codeSection);
            }
        }
    }
}
