/*
 * Reads the voice-recognition section into ParseInfo.VR and the input-state section into
 * ParseInfo.InputStates. Assignments are routed by name to setters for the voice file, RAM saving,
 * adaptation, application, tag count, combo definitions, combo timeout and timeout extension.
 * State blocks are routed by label pattern to the group, VTG and combo state builders, and any
 * statement no branch claims becomes error 101. Labels are registered in the visitor's shared
 * symbol table, and each path entry in a state must already be there as a path or background
 * symbol. A combo state needs its VRGCn assignment earlier in the section, because only VisitCombo
 * fills the combo dictionary.
 */
using System;
using System.Collections.Generic;
using Quaneno.CodeDom;
using System.IO;
using System.Text.RegularExpressions;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Parser.Converter;

namespace Quaneno.QCode.Parser.Visitors
{
    #region VR Section Visitor

    /// <summary>
    /// Keeps per-section maps from group and combo index to the items already added to
    /// ParseInfo.VR, so later statements with the same index extend the existing item instead of
    /// adding a second one.
    /// </summary>
    class VRSectionVisitor : SectionVisitor
    {
        /// <summary>
        /// Matches a combo definition name such as VRGC3 and captures its index, which may have any
        /// number of digits.
        /// </summary>
        static Regex ComboReg
        {
            get;
        }= new Regex(@"^VRGC(\d+)$", RegexOptions.IgnoreCase);
        
        /// <summary>
        /// Named groups: V1 is the one- or two-digit group index and V2 the rest of the label; a
        /// match through T registers the label but adds no state.
        /// </summary>
        static Regex VrStaReg
        {
            get;
        } = new Regex(@"^(?<V>VRG(?<V1>\d{1,2})_(?<V2>\w+))|(?<T>TRG\w+)$", RegexOptions.IgnoreCase);
        
        static Regex VTGStateReg
        {
            get;
        } = new Regex(@"^(VTG_(\d{1,2}))|(?<T>TRG\w+)$", RegexOptions.IgnoreCase);
        
        public VRSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            
        }

        /// <summary>
        /// Group index to its state item, so every VRGn_ label with the same n lands in one item.
        /// </summary>
        private IDictionary<int, VrStateItem> States
        {
            get;
        } = new Dictionary<int, VrStateItem>();

        /// <summary>
        /// Combo index to its item; VisitCombo fills it and VisitComboState rejects an index not
        /// yet present.
        /// </summary>
        private IDictionary<int, VRComboItem> Combos
        {
            get;
        } = new Dictionary<int, VRComboItem>();

        public override ParseVisitResult Visit(CodeSection section)
        {
            foreach (CodeStatement stmt in section.Statements)
            {
                CodeVariableAssignStatement assignStatement = stmt as CodeVariableAssignStatement;
                if (null != assignStatement)
                {
                    // Names are compared case-insensitively, and each matched assignment is
                    // handled before the loop moves on. An unmatched assignment falls through to
                    // the state checks, fails the cast there and is reported.
                    if (String.Compare(assignStatement.Name, "VrFile", true) == 0)
                    {
                        VisitVRFile(assignStatement);
                        continue;
                    }
                    else if (String.Compare(assignStatement.Name, "VR_RAM_Saving", true) == 0)
                    {
                        VisitRamSaving(stmt as CodeVariableAssignStatement);
                        continue;
                    }
                    else if (String.Compare(assignStatement.Name, "VR_Adapt", true) == 0)
                    {
                        VisitAdapt(stmt as CodeVariableAssignStatement);
                        continue;
                    }
                    else if (String.Compare(assignStatement.Name, "VR_Application", true) == 0)
                    {
                        VisitApplictaipn(stmt as CodeVariableAssignStatement);
                        continue;
                    }
                    else if (String.Compare(assignStatement.Name, "VT_TagCount", true) == 0)
                    {
                        VisitTagCount(stmt as CodeVariableAssignStatement);
                        continue;
                    }
                    else if (ComboReg.IsMatch(assignStatement.Name))
                    {
                        VisitCombo(stmt as CodeVariableAssignStatement);
                        continue;
                    }
                    else if (String.Equals(assignStatement.Name, "VRGC_Timeout", StringComparison.OrdinalIgnoreCase))
                    {
                        VisitTimeout(stmt as CodeVariableAssignStatement);
                        continue;
                    }
                    else if (Regex.IsMatch(assignStatement.Name, "^VR_TIMEOUT_EXTEND$",RegexOptions.IgnoreCase))
                    {
                        VisitExtend(stmt as CodeVariableAssignStatement);
                        continue;
                    }
                }

                CodeStateStatement stateStatement = stmt as CodeStateStatement;

                if (stateStatement != null)
                {
                    // VRGC labels fail this pattern because VRG must be followed directly by a
                    // digit, so combo states reach the third branch.
                    if(Regex.IsMatch(stateStatement.Name, @"^VRG(\d{1,2})_\w+$", RegexOptions.IgnoreCase))
                    {
                        VisitVRState(stateStatement);
                        continue;
                    }                    
                    else if(Regex.IsMatch(stateStatement.Name, @"^VTG_(\d{1,2})$",RegexOptions.IgnoreCase))
                    {
                        VisitVTGtate(stateStatement);
                        continue;
                    }
                    else if(Regex.IsMatch(stateStatement.Name, @"^VRGC(\d+)(_\w+)$", RegexOptions.IgnoreCase))
                    {
                        VisitComboState(stateStatement);
                        continue;
                    }
                    
                }

                //error
                Error(101, stmt, "[VR]");
            }

            // The result carries the errors gathered in Errhdr by every handler called during the
            // loop.
            return new ParseVisitResult()
            {
                Errors = Errhdr.Errors
                
            };
        }

        void VisitVRState(CodeStateStatement statement)
        {
            //匹配标签名称合法性
            var name = statement.Name;
            Match match = VrStaReg.Match(name);
            if (!match.Success)
            {
                Error(104, statement, name);
                return;
            }

            // A duplicate label is reported as error 104 but not skipped: the symbol is
            // overwritten and the state is still added to its group.
            if (Visitor.SymbolTable.ContainsKey(name))
            {
                //Error
                Error(104, statement, name);
            }
            Visitor.SymbolTable[name] = new Symbol(name, SymbolType.VRState);

            if (match.Groups["T"].Success)
            {
                return;
            }

            int index;
            // The first label for a group index creates the item and adds it to
            // ParseInfo.VR.States. Every label, the first included, then appends its own state to
            // that item. For example, VRG2_A then VRG2_B give one item with key 2 holding two
            // states.
            if (int.TryParse(match.Groups["V1"].Value, out index))
            {
                if (!States.ContainsKey(index))
                {
                    var item = new VrStateItem() { Key = index };
                    States[index] = item;
                    ParseInfo.VR.States.Add(item);
                }

                States[index].States.Add(CreateState(name, statement));
            }
        }

        void VisitVTGtate(CodeStateStatement statement)
        {
            //匹配标签名称合法性
            var name = statement.Name;
            // The captured number is not used; every VTG_n state goes into the single VTGState
            // list in label order.
            var match = VTGStateReg.Match(name);
            if (!match.Success)
            {
                Error(104, statement, name);
                return;
            }

            if (Visitor.SymbolTable.ContainsKey(name))
            {
                //Error
                Error(104, statement, name);
            }
            Visitor.SymbolTable[name] = new Symbol(name, SymbolType.VRState);

            if (match.Groups["T"].Success)
            {
                return;
            }
            ParseInfo.VR.VTGState.Add(CreateState(name, statement));
        }

        /// <summary>
        /// Builds a state named after the label whose path list keeps only the accepted entries, in
        /// source order.
        /// </summary>
        private State<string> CreateState(string name, CodeStateStatement statement)
        {
            State<string> state = new State<string>() { Name = name };
            //添加路径项
            foreach (var x in statement.StateStatements)
            {
                // Only statements that are a bare snippet expression count as path entries; other
                // kinds are skipped without an error.
                if (x is CodeExpressionStatement && (x as CodeExpressionStatement).Expression is CodeSnippetExpression)
                {
                    var path = ((x as CodeExpressionStatement).Expression as CodeSnippetExpression).Value;
                    // "X" in any case is accepted without a lookup. Any other path must already be
                    // a symbol of type Path or BackGround1 to 3; otherwise it is error 700 and the
                    // entry is left out of the state.
                    if (String.Compare("X", path, true) != 0)
                    {
                        Symbol ps;
                        if (Visitor.SymbolTable.TryGetValue(path, out ps))
                        {
                            if (ps.Type != SymbolType.Path && ps.Type != SymbolType.BackGround1 && ps.Type != SymbolType.BackGround2 && ps.Type != SymbolType.BackGround3)
                            {
                                Error(700, x, path);
                                continue;
                            }

                        }
                        else
                        {
                            Error(700, x, path);
                            continue;
                        }
                    }

                    state.Pathes.Add(path);
                }
            }

            return state;
        }

        void VisitVRFile(CodeVariableAssignStatement statement)
        {
            var name = statement.Name;
            // Declaring the voice file name twice is error 400, and the second value is ignored.
            if (Visitor.SymbolTable.ContainsKey(name))
            {
                Error(400, statement);
                return;
            }
            Visitor.SymbolTable[name] = new Symbol(name, SymbolType.VoiceFile);

            var expr = statement.InitExpression;
            string filePath;

            // Error 402 is raised only when the path cannot be resolved against the working
            // directory and the resulting path also does not exist; otherwise that path is stored.
            if (!GetFullFilePath(expr.ToString(), Visitor.WorkingDirectory, out filePath) && !File.Exists(filePath))
            {
                //File no exist..
                Error(402, expr, name);
                return;
            }
            else
            {
                try
                {
                    ParseInfo.VR.File = filePath;
                }
                catch
                {
                    Error(405, expr);
                }
            }
        }

        void VisitRamSaving(CodeVariableAssignStatement statement)
        {
            var init = statement.InitExpression;
            var value = init.ToString().Trim();
            // Enable and Disable are matched whole, case-insensitively and after trimming;
            // anything else is reported and leaves RAMSaving unchanged.
            if (Regex.IsMatch(value, "^Enable$", RegexOptions.IgnoreCase))
            {
                ParseInfo.VR.RAMSaving = true;
            }
            else if (Regex.IsMatch(value, "^Disable$", RegexOptions.IgnoreCase))
            {
                ParseInfo.VR.RAMSaving = false;
            }
            else
            {
                ERROR_INVALID_VALUE(init, "VR_RAM_Saving");
                return;
            }
        }

        void VisitTimeout(CodeVariableAssignStatement statement)
        {
            var init = statement.InitExpression;
            var value = init.ToString().Trim();
            try
            {
                // Any exception from the conversion is caught below and reported the same way as
                // an out-of-range value.
                var result = TimeConverter.ConvertToMS(value);

                // Accepted range is 1 to 60000 ms.
                if (result < 1 || result > 60000)
                {
                    ERROR_INVALID_VALUE(init, "VRGC_Timeout");
                }
                else
                {
                    //保存值到参数
                    var timeout = ((result + 500) / 1000);
                    // The value is turned into seconds as (ms + 500) / 1000 and held at a minimum
                    // of 1, so 300 ms ends as 1.
                    ParseInfo.VR.ComboTimeout = timeout > 1 ? timeout : 1;
                }
            }
            catch (Exception)
            {
                ERROR_INVALID_VALUE(init, "VRGC_Timeout");
            }
        }

        void VisitExtend(CodeVariableAssignStatement statement)
        {
            var init = statement.InitExpression;
            var value = init.ToString().Trim();
            // Same Enable/Disable rule as VR_RAM_Saving; a rejected value leaves Extend unchanged.
            if (Regex.IsMatch(value, "^Enable$", RegexOptions.IgnoreCase))
            {
                ParseInfo.VR.Extend = true;
            }
            else if (Regex.IsMatch(value, "^Disable$", RegexOptions.IgnoreCase))
            {
                ParseInfo.VR.Extend = false;
            }
            else
            {
                ERROR_INVALID_VALUE(init, "VR_TIMEOUT_EXTEND");
            }
        }

        void VisitAdapt(CodeVariableAssignStatement statement)
        {
            var init = statement.InitExpression;
            var value = init.ToString().Trim();
            if (Regex.IsMatch(value, "^Enable$", RegexOptions.IgnoreCase))
            {
                ParseInfo.VR.Adapt = true;
            }
            else if (Regex.IsMatch(value, "^Disable$", RegexOptions.IgnoreCase))
            {
                ParseInfo.VR.Adapt = false;
            }
            else
            {
                ERROR_INVALID_VALUE(init, "VR_Adapt");
                return;
            }
        }

        void VisitApplictaipn(CodeVariableAssignStatement statement)
        {
            var init = statement.InitExpression;
            var value = init.ToString().Trim();
            // VoiceTag is matched only at the start, so any value beginning with it selects
            // VoiceTag; Password and Normal must match whole, and Normal maps to Disable.
            if (Regex.IsMatch(value, "^VoiceTag", RegexOptions.IgnoreCase))
            {
                ParseInfo.VR.Applcation = VR_Applcation.VoiceTag;
            }
            else if (Regex.IsMatch(value, "^Password$", RegexOptions.IgnoreCase))
            {
                ParseInfo.VR.Applcation = VR_Applcation.Passwaord;
            }
            else if (Regex.IsMatch(value, "^Normal$", RegexOptions.IgnoreCase))
            {
                ParseInfo.VR.Applcation = VR_Applcation.Disable;
            }
            else
            {
                ERROR_INVALID_VALUE(init, "VR_Application");
                return;
            }
        }

        void VisitTagCount(CodeVariableAssignStatement statement)
        {
            var init = statement.InitExpression;
            var value = init.ToString().Trim();
            int tagCount;
            // The tag count must parse as an integer from 1 to 8; otherwise it is reported and
            // TagCount keeps its earlier value.
            if (!int.TryParse(value, out tagCount) || tagCount > 8 || tagCount < 1)
            {
                ERROR_INVALID_VALUE(init, "TagCount");
            }
            else
            {
                ParseInfo.VR.TagCount = tagCount;
            }
        }

        #region 组

        /// <summary>
        /// Helpers that keep the label and path error codes (104 and 700) in one place for the
        /// combo handlers.
        /// </summary>
        public void ERROR_INVALID_LABEL(CodeStatement stmt, string label)
        {
            Error(104, stmt, label);
        }

        public void ERROR_INVALID_PATH(CodeStatement stmt, string path)
        {
            this.Error(700, stmt, path);
        }

        void VisitCombo(CodeVariableAssignStatement stmt)
        {
            int r;
            var match = ComboReg.Match(stmt.Name);
            // A repeated combo index is rejected and its expression is not read, so the first
            // definition stays.
            if (!int.TryParse(match.Groups[1].Value, out r) || Combos.ContainsKey(r))
            {
                //Error
                ERROR_INVALID_LABEL(stmt, stmt.Name);
                return;
            }

            VRComboItem item = new VRComboItem() { Key = r };
            Combos[r] = item;
            ParseInfo.VR.Combos.Add(item);

            //G2_3+TRG2
            var expr = stmt.InitExpression;
            // PlusConverter breaks the value into parts. Each part must be VRGn, stored as group
            // n, or VTG, stored as -1, so VRG1+VTG gives groups 1 and -1. A bad part is reported
            // against the whole expression while the valid parts are still kept.
            string[] combos = PlusConverter.ConvertToArray(expr.ToString().Trim());
            foreach (var x in combos)
            {
                match = Regex.Match(x, @"^VRG(\d+)$", RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    var vrGroup = int.Parse(match.Groups[1].Value);
                    item.Groups.Add(vrGroup);
                }
                else if (Regex.IsMatch(x, "^VTG$", RegexOptions.IgnoreCase))
                {
                    item.Groups.Add(-1);
                }
                else
                {
                    ERROR_INVALID_VALUE(expr, "VRGC");
                }
            }
        }

        void VisitComboState(CodeStateStatement stmt)
        {
            // The label is registered before it is validated, so even a label later rejected as an
            // invalid expression takes its name in the symbol table.
            if (Visitor.SymbolTable.ContainsKey(stmt.Name))
            {
                ERROR_INVALID_LABEL(stmt, stmt.Name);
            }
            Visitor.SymbolTable[stmt.Name] = new Symbol(stmt.Name, SymbolType.VRState);
            

            // Same shape as VrStaReg but for VRGC. An index of three or more digits makes the
            // match fail, so V1 comes back empty and the label is reported as an invalid
            // expression below.
            var match = Regex.Match(stmt.Name, @"^(?<V>VRGC(?<V1>\d{1,2})_(?<V2>\w+))|(?<T>TRG\w+)$", RegexOptions.IgnoreCase);

            if (match.Groups["T"].Success)
                return;

            int index;
            // A state for a combo index that no earlier VRGCn assignment defined is reported and
            // dropped.
            if (!int.TryParse(match.Groups["V1"].Value, out index) || !Combos.ContainsKey(index))
            {
                ERROR_INVALID_EXPRESSION(stmt);
                return;
            }

            var state = new State<string>() { Name = stmt.Name };
            //添加路径项
            foreach (var s in stmt.StateStatements)
            {
                var xStmt = s as CodeExpressionStatement;
                if (xStmt != null)
                {
                    var x = xStmt.Expression as CodeSnippetExpression;
                    if (x != null)
                    {
                        var path = x.Value;

                        // Path rules match CreateState: X in any case needs no lookup, and other
                        // paths must be path or background symbols.
                        if (!Regex.IsMatch(path, @"^X$", RegexOptions.IgnoreCase))
                        {
                            Symbol ps;
                            if (Visitor.SymbolTable.TryGetValue(path, out ps))
                            {
                                if (ps.Type != SymbolType.Path && ps.Type != SymbolType.BackGround1 && ps.Type != SymbolType.BackGround2 && ps.Type != SymbolType.BackGround3)
                                {
                                    ERROR_INVALID_PATH(s, path);
                                    continue;
                                }

                            }
                            else
                            {
                                ERROR_INVALID_PATH(s, path);
                                continue;
                            }
                        }

                        state.Pathes.Add(path);
                    }
                }

            }

            // Combo states are attached to their combo item, not to ParseInfo.VR.States.
            Combos[index].States.Add(state);

        }

        #endregion
    }

    #endregion

    #region Input States Visitor

    /// <summary>
    /// Builds, for each IO state statement, a state holding one falling/rising path pair per key or
    /// pin position, and adds it to ParseInfo.InputStates.
    /// </summary>
    class InputStateSectionVisitor : SectionVisitor
    {
        public InputStateSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
        }

        public override ParseVisitResult Visit(CodeSection section)
        {
            this.CurrentSection = section;

            //Get All Input PIN Items.
            var pins = PinManager.GetPins(Quaneno.QCode.Core.IOPinUsedType.GpioInput, Quaneno.QCode.Core.IOPinUsedType.KeyMatrixInput);
            // Available positions are every matrix key plus every GPIO or matrix input pin. For
            // example, 3 matrix inputs by 4 outputs plus 5 pins give 17 positions, 0 to 16.
            var matrixKeyCount = PinManager.MatrixInputs.Count * PinManager.MatrixOutputs.Count;

            foreach (CodeStatement stmt in section.Statements)
            {
                if (stmt is CodeIOStateStatement)
                {
                    var state_name = (stmt as CodeIOStateStatement).Name;
                    var initExpression = (stmt as CodeIOStateStatement).Initializer;
                    // A repeated input state name is error 104 and the whole statement is skipped,
                    // unlike the VR label handlers.
                    if (Visitor.SymbolTable.ContainsKey(state_name))
                    {
                        //Error
                        Error(104, stmt, state_name);
                        continue;
                    }

                    Visitor.SymbolTable[state_name] = new Symbol(state_name, SymbolType.InputState);

                    State<InputState> state = new State<InputState>()
                    {
                        Name = state_name
                    };

                    if (initExpression != null && initExpression is CodeIOStateExpression)
                    {
                        var exprList = (initExpression as CodeIOStateExpression).Initializers;
                        //Check Pin Index...
                        for (int i = 0; i < exprList.Count; i++)
                        {
                            var expr = exprList[i];
                            // An index past the last position is reported as error 109, but its
                            // entry is still added, so list positions stay aligned with source
                            // order.
                            if (i >= (matrixKeyCount + pins.Count))
                            {
                                //Invalid index.
                                Error(109, expr, state_name);
                            }

                            if (state != null)
                            {
                                InputState item = new InputState();
                                // Within one position, j counts all initializers: a snippet at 0
                                // is the falling-edge path, one at 1 the rising-edge path, and
                                // later ones are ignored. These paths are not checked against the
                                // symbol table here.
                                for (int j = 0; j < (expr as CodeIOStateSubExpression).Initializers.Count; j++)
                                {
                                    if ((expr as CodeIOStateSubExpression).Initializers[j] is CodeSnippetExpression)
                                    {
                                        var path = ((expr as CodeIOStateSubExpression).Initializers[j] as CodeSnippetExpression).Value;

                                        if (j == 0)
                                        {
                                            item.FallingPath = path;
                                        }
                                        if (j == 1)
                                        {
                                            item.RisingPath = path;
                                        }
                                    }
                                }
                                state.Pathes.Add(item);
                            }
                        }
                    }

                    // The state is added even without an initializer, giving an empty path list.
                    ParseInfo.InputStates.Add(state);
                }
            }
            return new ParseVisitResult()
            {
                Errors = Errhdr.Errors
            };
        }
    }

    #endregion

}
