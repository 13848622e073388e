/*
 * Parses the QFID section of a QCode source into settings on ParseInfo.QFID and its numbered
 * groups. The constructor pre-creates one group per index below the chip's MaximumQFIDGroup and
 * gives the service its token table. Visit then walks the section once. The service takes plain
 * token assignments, while this class handles per-group Mode and Tags assignments and group state
 * declarations itself. Afterwards each token is handed to its setter in a fixed order. The setters
 * check ranges and chip capabilities and report failures through the shared error helpers, whose
 * collected errors become the visit result.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Service.Chip;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Visitors.SectionVisitors.QFID;
using Quaneno.QCode.Parser.Service;
using Quaneno.QCode.Parser.Converter;

namespace Quaneno.QCode.Parser.Visitors
{
    internal class NX1EFQFIDSectionVisitor : QFIDVisitorBase
    {
        // QFID関連パターン
        private static Regex RegStateName { get; } = new Regex(  @"^QFIDGroup(\d+)_(\d+)$", RegexOptions.IgnoreCase);

        public NX1EFQFIDSectionVisitor(QCodeCodeVisitor visitor) : base(visitor)
        {
            // Groups 0 to MaximumQFIDGroup-1 exist from the start, so a Mode or Tags assignment
            // for a higher index fails the ContainsKey check and is reported, unless a state
            // declaration for that group appeared earlier in the section.
            for (int i = 0; i < ParseInfo.CurrentChip.MaximumQFIDGroup; i++)
            {
                ParseInfo.QFID.Groups[i] = new QFIDGroupDataSet();
            }
            // Group 0 starts in ID mode with Tags 5; the other pre-created groups keep whatever a
            // new QFIDGroupDataSet holds.
            ParseInfo.QFID.Groups[0].Mode = QFIDGroupMode.ID;
            ParseInfo.QFID.Groups[0].Tags = 0x05;
            // Lists the setting names the service is given to match; each one has a setter handed
            // over at the end of Visit.
            Service.TokenTable = new List<string> 
            {
                #region QFIDトークン

                Tokens_QFID.Switch,
                Tokens_QFID.Detect_Debounce,
                Tokens_QFID.Leave_Debounce,
                Tokens_QFID.FREQ,
                Tokens_QFID.Carrier_FREQ,
                Tokens_QFID.Timer,
                Tokens_QFID.TX,
                Tokens_QFID.RX,
                Tokens_QFID.EN,
                Tokens_QFID.PID,
                Tokens_QFID.VID,
                Tokens_QFID.Debounce,
                Tokens_QFID.Scan_Interval,

                #endregion
            };
        }

        public override ParseVisitResult Visit(CodeSection section)
        {
            CurrentSection = section;
            // Statements other than assignments and IO state declarations are skipped without
            // error.
            foreach (CodeStatement statement in section.Statements)
            {
                var assignStatement = statement as CodeVariableAssignStatement;
                if (assignStatement != null)
                {
                    // The checks short-circuit: a recognized token stops here, and VisitGroupMode
                    // and VisitGroupTags return true whenever the name pattern matches, even after
                    // reporting a bad value, so one statement never gets both an invalid-value and
                    // an invalid-expression error.
                    if (!Service.IsMatch(assignStatement)
                        && !VisitGroupMode(assignStatement)
                        && !VisitGroupTags(assignStatement))
                    {
                        this.ERROR_INVALID_EXPRESSION(assignStatement);
                    }
                }
                else
                {
                    var stateStatement = statement as CodeIOStateStatement;
                    if (stateStatement != null)
                    {
                        VisitStates(stateStatement);
                    }
                }
            }
            // Setters are handed over only after the whole section has been scanned, in this
            // order. Switch comes before TX, RX and EN because those read ParseInfo.QFID.Enabled
            // to choose the pin use. Carrier_FREQ comes before FREQ, and FREQ is rejected when
            // Carrier_FREQ is also present.
            Visit(QFID, Tokens_QFID.Switch);
            Visit(DetectDebounce, Tokens_QFID.Detect_Debounce);
            Visit(LeaveDebounce, Tokens_QFID.Leave_Debounce);
            Visit(CarrierFREQ, Tokens_QFID.Carrier_FREQ);
            Visit(Freq, Tokens_QFID.FREQ);
            Visit(Timer, Tokens_QFID.Timer);
            Visit(TX, Tokens_QFID.TX);
            Visit(RX, Tokens_QFID.RX);
            Visit(EN, Tokens_QFID.EN);
            Visit(VID, Tokens_QFID.VID);
            Visit(PID, Tokens_QFID.PID);
            Visit(Debounce, Tokens_QFID.Debounce);
            Visit(Scan_Interval, Tokens_QFID.Scan_Interval);
            // Errors from every check above, including those raised inside the setters, are
            // returned together.
            return new ParseVisitResult()
            {
                Errors = Errhdr.Errors,
            };
        }

        #region QFID設定処理

        private void QFID(CodeVariableAssignStatement stmt)
        {
            string value;
            // Accepts only Enable or Disable, compared through IsMatch; if GetValue fails, nothing
            // is reported here and Enabled keeps its prior value.
            if (GetValue(stmt, out value))
            {
                if (IsMatch(value, "Enable"))
                {
                    ParseInfo.QFID.Enabled = true;
                }
                else if (IsMatch(value, "Disable"))
                {
                    ParseInfo.QFID.Enabled = false;
                }
                else
                {
                    this.ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        private void DetectDebounce(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                // Accepted range is 1 to 50 inclusive; 0 or 51 is reported as invalid and the
                // previous DetectDebounce stays.
                if (1 <= value && value <= 50)
                {
                    ParseInfo.QFID.DetectDebounce = value;
                }
                else
                {
                    this.ERROR_INVALID_VALUE(stmt);
                }
            }
        }
        private void LeaveDebounce(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                // Same 1 to 50 range as DetectDebounce.
                if (1 <= value && value <= 50)
                {
                    ParseInfo.QFID.LeaveDebounce = value;
                }
                else
                {
                    this.ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        private void Freq(CodeVariableAssignStatement stmt)
        {
            // FREQ is an alternate name for Carrier_FREQ: it is passed to CarrierFREQ only when
            // Carrier_FREQ is absent, so giving both reports the FREQ statement as an invalid
            // expression.
            if (Service.Contains(Tokens_QFID.Carrier_FREQ))
            {
                ERROR_INVALID_EXPRESSION(stmt);
                return;
            }
            CarrierFREQ(stmt);
        }
        private void CarrierFREQ(CodeVariableAssignStatement stmt)
        {
            string value;
            if (CodeVariableAssignStmtService.GetValue(stmt, out value))
            {
                // Any exception from IsMatch or the converter is swallowed and ends in the
                // invalid-value report below, as does a failed GetValue.
                try
                {
                    if (IsMatch(value, "Disable"))
                    {
                        ParseInfo.QFID.CarrierFreq = 0;
                        return;
                    }
                    double freq;
                    if (FreqConverter.Convert(value, out freq))
                    {
                        // Only two exact values are accepted: text the converter turns into 125000
                        // is stored as 125000, while a result of 125001 or any other number falls
                        // through to the error. Disable stores 0 instead.
                        if (freq == 125000 || freq == 530000)
                        {
                            ParseInfo.QFID.CarrierFreq = (int)freq;
                            return;
                        }
                    }
                }
                catch { }
            }
            // Reached on every path that did not store a value above.
            this.ERROR_INVALID_VALUE(stmt);
        }

        private void Timer(CodeVariableAssignStatement stmt)
        {
            ActionTimer timer;
            if (!this.GetEnum<ActionTimer>(stmt, out timer))
            {
                this.ERROR_INVALID_VALUE(stmt);
                return;
            }
            // Timer1 and Timer2 are accepted on every chip. Each later case first stores the
            // choice, then resets it to None and reports an error when the chip lacks the
            // resource; for example, Timer3 on a chip with Bit16_Timer_Count 2 leaves Timer as
            // None.
            if (timer == ActionTimer.Timer1 || timer == ActionTimer.Timer2)
            {
                ParseInfo.QFID.Timer = timer;
            }
            else if (timer == ActionTimer.Timer3)
            {
                ParseInfo.QFID.Timer = timer;
                if (ParseInfo.CurrentChip.Bit16_Timer_Count < 3)
                {
                    ParseInfo.QFID.Timer = ActionTimer.None;
                    this.ERROR_INVALID_VALUE(stmt);
                }
            }
            else if (timer == ActionTimer.Timer4)
            {
                ParseInfo.QFID.Timer = timer;
                if (ParseInfo.CurrentChip.Bit16_Timer_Count < 4)
                {
                    ParseInfo.QFID.Timer = ActionTimer.None;
                    this.ERROR_INVALID_VALUE(stmt);
                }
            }
            else if (timer == ActionTimer.PWMB)
            {
                ParseInfo.QFID.Timer = timer;
                if (ParseInfo.CurrentChip.PWM_TIMER < 1)
                {
                    ParseInfo.QFID.Timer = ActionTimer.None;
                    this.ERROR_INVALID_VALUE(stmt);
                }
            }
            else if (timer == ActionTimer.PWM2)
            {
                ParseInfo.QFID.Timer = timer;
                if (ParseInfo.CurrentChip.PWM_TIMER < 2)
                {
                    ParseInfo.QFID.Timer = ActionTimer.None;
                    this.ERROR_INVALID_VALUE(stmt);
                }
            }
            else if (timer == ActionTimer.USB)
            {
                ParseInfo.QFID.Timer = timer;
                if (!ParseInfo.CurrentChip.Supports(QCodeFunction.USB))
                {
                    ParseInfo.QFID.Timer = ActionTimer.None;
                    // Unlike the other branches, the USB error also passes the statement name to
                    // the error helper.
                    this.ERROR_INVALID_VALUE(stmt, stmt.Name);
                }
            }
            else
            {
                // Any other enum value, such as None, is rejected without changing Timer.
                this.ERROR_INVALID_VALUE(stmt);
            }
        }

        private void TX(CodeVariableAssignStatement stmt)
        {
            IoPin pin;
            // When QFID is disabled the pin assignment is still processed, but tagged with
            // IOPinUsedType.None rather than an RFID use.
            SetPin(stmt, ParseInfo.QFID.Enabled ? IOPinUsedType.RFID_TX : IOPinUsedType.None, out pin);
        }
        private void RX(CodeVariableAssignStatement stmt)
        {
            IoPin pin;
            SetPin(stmt, ParseInfo.QFID.Enabled ? IOPinUsedType.RFID_RX : IOPinUsedType.None, out pin);
        }
        private void EN(CodeVariableAssignStatement stmt)
        {
            IoPin pin;
            SetPin(stmt, ParseInfo.QFID.Enabled ? IOPinUsedType.RFIDEnable : IOPinUsedType.None, out pin);
        }
        private void VID(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                // Enabled_VIDPID is set as soon as a value is read, before the range check, so an
                // out-of-range VID still sets the flag. The accepted VID range is 0 to 511.
                ParseInfo.QFID.Enabled_VIDPID = true;
                int vid;
                if (StringUtils.TryParseInteger(value, out vid, 1024) && 0 <= vid && vid <= 511)
                {
                    ParseInfo.QFID.VID = vid;
                }
                else
                {
                    this.ERROR_INVALID_VALUE(stmt);
                }
            }
        }
        private void PID(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                // As with VID, the flag is set before the range check; PID allows 0 to 1023.
                ParseInfo.QFID.Enabled_VIDPID = true;
                int pid;
                if (StringUtils.TryParseInteger(value, out pid, 1024) && 0 <= pid && pid <= 1023)
                {
                    ParseInfo.QFID.PID = pid;
                }
                else
                {
                    this.ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        private void Debounce(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                // Range 1 to 4 inclusive.
                if (1 <= value && value <= 4)
                {
                    ParseInfo.QFID.Debounce = value;
                }
                else
                {
                    this.ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        private void Scan_Interval(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                // Accepts 1 to 8. A valid value stores SlowGap and sets SlowGapEnabled; an invalid
                // one changes neither.
                if (0 < value && value < 9)
                {
                    ParseInfo.QFID.SlowGap = value;
                    ParseInfo.QFID.SlowGapEnabled = true;
                }
                else
                {
                    this.ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        /// <summary>
        /// コードモードの解析
        /// </summary>
        private bool VisitGroupMode(CodeVariableAssignStatement stmt)
        {
            // Returns false only when the name is not a group Mode setting, letting Visit try Tags
            // next. Once the name matches, true is returned even if the value is rejected.
            Match match = Regex.Match(stmt.Name, @"^QFID_Group(\d+)_Mode$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                int index;
                int.TryParse(match.Groups[1].Value, out index);
                string value;
                // The group index must already exist in Groups, either pre-created by the
                // constructor or added by an earlier state declaration.
                if (ParseInfo.QFID.Groups.ContainsKey(index) && ParseInfo.QFID.Groups[index] != null
                    && CodeVariableAssignStmtService.GetValue(stmt, out value))
                {
                    // Accepts ID alone, or ID and Input joined by a plus in either order with
                    // optional spaces, ignoring case. For example, 'input + id' matches the all
                    // branch and sets All mode, while 'ID' sets ID mode.
                    Match modeMatch = Regex.Match(value, @"^((?<id>ID)|(?<all>(ID\s*\+\s*Input)|(Input\s*\+\s*ID)))$", RegexOptions.IgnoreCase);
                    if (modeMatch.Success)
                    {
                        if (IsMatch(modeMatch.Groups[1].Value, "Disable"))
                        {
                            ParseInfo.QFID.Groups[index].Mode = QFIDGroupMode.Disable;
                            return true;
                        }
                        if (modeMatch.Groups["all"].Success)
                        {
                            ParseInfo.QFID.Groups[index].Mode = QFIDGroupMode.All;
                            return true;
                        }
                        ParseInfo.QFID.Groups[index].Mode = QFIDGroupMode.ID;
                        return true;
                    }
                }
                // Reached for an unknown group index, an unreadable value or a value outside the
                // pattern.
                this.ERROR_INVALID_VALUE(stmt);
            }
            return match.Success;
        }
        /// <summary>
        /// Tagsの解析
        /// </summary>
        private bool VisitGroupTags(CodeVariableAssignStatement stmt)
        {
            Match match = Regex.Match(stmt.Name, @"^QFID_Group(\d+)_Tags$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                int index;
                int.TryParse(match.Groups[1].Value, out index);
                int value;
                if (ParseInfo.QFID.Groups.ContainsKey(index) && ParseInfo.QFID.Groups[index] != null
                    && CodeVariableAssignStmtService.GetValue(stmt, out value))
                {
                    // Tags must be 1 to 16 (0x10); 0 or 17 falls through to the error.
                    if (0 < value && value <= 0x10)
                    {
                        ParseInfo.QFID.Groups[index].Tags = value;
                        return true;
                    }
                }
                this.ERROR_INVALID_VALUE(stmt);
            }
            return match.Success;
        }
        /// <summary>
        /// QFIDステートの解析
        /// </summary>
        private void VisitStates(CodeIOStateStatement statement)
        {
            var name = statement.Name;
            var initializer = statement.Initializer;
            // State names follow RegStateName, QFIDGroup<n>_<m> with no underscore after QFID, and
            // the first number selects the group.
            var match = RegStateName.Match(name);
            if (!match.Success)
            {
                ERROR_INVALID_VALUE(statement, statement.Name);
                return;
            }
            // A name already in the symbol table is reported as error 104 and is not registered
            // again.
            if (Visitor.SymbolTable.ContainsKey(name))
            {
                Error(104, statement, name);
                return;
            }
            // The symbol is registered before the initializer is examined, so even a state without
            // an expression initializer claims its name.
            Visitor.SymbolTable[name] = new Symbol(name, SymbolType.QFIDState);
            var idx = int.Parse(match.Groups[1].Value);
            // Unlike Mode and Tags, a state declaration creates its group on demand, so any index
            // in the name is accepted.
            if (!ParseInfo.QFID.Groups.ContainsKey(idx) || ParseInfo.QFID.Groups[idx] == null)
            {
                ParseInfo.QFID.Groups[idx] = new QFIDGroupDataSet();
            }
            var newState = new State<InputState> { Name = name };
            // The state is added to its group only when the initializer is a
            // CodeIOStateExpression; otherwise only the symbol is recorded.
            if (initializer != null && initializer is CodeIOStateExpression)
            {
                var expr = initializer as CodeIOStateExpression;
                for (int i = 0; i < expr.Initializers.Count; i++)
                {
                    var exp = expr.Initializers[i] as CodeIOStateSubExpression;
                    var inputState = new InputState();
                    // Within each sub-expression, position 0 gives the falling path and position 1
                    // the rising path. Later items and non-snippet items are ignored, so a
                    // one-item sub-expression leaves RisingPath unset.
                    for (int j = 0; j < exp.Initializers.Count; j++)
                    {
                        if (exp.Initializers[j] is CodeSnippetExpression)
                        {
                            var v = GetExpressionValue(exp.Initializers[j] as CodeSnippetExpression);
                            switch (j)
                            {
                                case 0:
                                    inputState.FallingPath = v;
                                    break;
                                case 1:
                                    inputState.RisingPath = v;
                                    break;
                            }
                        }
                    }
                    // Each sub-expression yields one InputState, kept in source order in Pathes.
                    newState.Pathes.Add(inputState);
                }
                ParseInfo.QFID.Groups[idx].State.Add(newState);
            }
        }

        #endregion
    }
}
