/*
 * Parses the QFID section into the QFID parse info: the feature switch, debounce values, carrier
 * frequency, timer, pins, VID/PID, scan interval, and per-group modes, tags and input states. The
 * constructor creates a group data set for each group index the current chip allows and sets group
 * 0 defaults. Visit sorts the statements: assignments must match either the token table or the
 * group mode/tag name patterns, and IO state statements become QFID state symbols attached to a
 * group. After that, the token handlers run in a fixed order. Switch comes first so that the TX,
 * RX and EN pin handlers can read the Enabled flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Service;
using Quaneno.QCode.Core.Service.Chip;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;
using System.Text.RegularExpressions;
using Quaneno.Core;

namespace Quaneno.QCode.Parser.Visitors
{
    using Quaneno.QCode.Parser.Visitors.SectionVisitors.QFID;
using Quaneno.QCode.Parser.Converter;
    class NX1QFIDSectionVisitor : QFIDVisitorBase
    {
        public NX1QFIDSectionVisitor(QCodeCodeVisitor visitor) : base(visitor)
        {
            // Groups are keyed 0..MaximumQFIDGroup-1. The mode and tag handlers check ContainsKey,
            // so with a maximum of 4, QFID_Group5_Mode is rejected. VisitStates, however, creates
            // any group it finds missing.
            for (int i = 0; i < ParseInfo.CurrentChip.MaximumQFIDGroup; i++)
                ParseInfo.QFID.Groups[i] = new QFIDGroupDataSet();

            ParseInfo.QFID.Groups[0].Mode = QFIDGroupMode.ID;
            ParseInfo.QFID.Groups[0].Tags = 5; //Default Tags for Group0 is Tag1(State0) + Tag3(State2).

            Service.TokenTable = new List<string>(new string[]{
                Tokens_QFID.Switch, Tokens_QFID.Detect_Debounce, Tokens_QFID.Leave_Debounce,
                Tokens_QFID.FREQ, Tokens_QFID.Carrier_FREQ, Tokens_QFID.Timer,
                Tokens_QFID.TX, Tokens_QFID.RX,Tokens_QFID.EN,
                Tokens_QFID.PID, Tokens_QFID.VID, Tokens_QFID.Debounce, Tokens_QFID.Scan_Interval
            });
        }
        public override ParseVisitResult Visit(CodeSection section)
        {
            this.CurrentSection = section;
            foreach (var statement in section.Statements)
            {
                if (statement is CodeVariableAssignStatement)
                {
                    var stmt = statement as CodeVariableAssignStatement;

                    // An assignment is valid if it is a listed token or matches a group mode or
                    // tag name. Statements of any other kind are passed over without an error.
                    if (!Service.IsMatch(stmt) && !VisitGroupMode(stmt) && !VisitGroupTags(stmt))
                        ERROR_INVALID_EXPRESSION(stmt);
                }
                else if (statement is CodeIOStateStatement)
                {
                    VisitStates(statement as CodeIOStateStatement);
                }
            }

            // Switch must be visited before TX, RX and EN because those handlers pick the pin
            // usage type from ParseInfo.QFID.Enabled.
            this.Visit(QFID, Tokens_QFID.Switch);
            this.Visit(LeaveDebounce, Tokens_QFID.Leave_Debounce);
            this.Visit(DetectDebounce, Tokens_QFID.Detect_Debounce);
            this.Visit(CarrierFREQ, Tokens_QFID.Carrier_FREQ);
            this.Visit(Freq, Tokens_QFID.FREQ);
            this.Visit(Timer, Tokens_QFID.Timer);
            this.Visit(TX, Tokens_QFID.TX);
            this.Visit(RX, Tokens_QFID.RX);
            this.Visit(EN, Tokens_QFID.EN);
            this.Visit(VID, Tokens_QFID.VID);
            this.Visit(PID, Tokens_QFID.PID);
            this.Visit(Debounce, Tokens_QFID.Debounce);
            this.Visit(Scan_Interval, Tokens_QFID.Scan_Interval);

            return new ParseVisitResult() { Errors = Errhdr.Errors };
        }

        void QFID(CodeVariableAssignStatement stmt)
        {
            String value;
            if (GetValue(stmt, out value))
            {
                if (IsMatch(value, "Enable"))
                    ParseInfo.QFID.Enabled = true;
                else if (IsMatch(value, "Disable"))
                    ParseInfo.QFID.Enabled = false;
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }
        void LeaveDebounce(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                if (value >= 1 && value <= 50)
                    ParseInfo.QFID.LeaveDebounce = value;
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }
        void DetectDebounce(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                if (value >= 1 && value <= 50)
                    ParseInfo.QFID.DetectDebounce = value;
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }
        void Freq(CodeVariableAssignStatement stmt)
        {
            // FREQ is treated as another name for Carrier_FREQ. When the service also reports
            // Carrier_FREQ, the FREQ statement is reported as an invalid expression and
            // Carrier_FREQ is handled by its own handler.
            if (Service.Contains(Tokens_QFID.Carrier_FREQ))
                ERROR_INVALID_EXPRESSION(stmt);
            else
                CarrierFREQ(stmt);
        }
        void CarrierFREQ(CodeVariableAssignStatement stmt)
        {
            String value;
            if (CodeVariableAssignStmtService.GetValue(stmt, out value))
            {
                try
                {
                    // Disable stores 0. Otherwise the value must convert to exactly 125000.0 or
                    // 530000.0. Both success paths return early, and any exception is swallowed,
                    // so every other outcome reaches the error at the end.
                    if (IsMatch(value, "Disable"))
                    {
                        ParseInfo.QFID.CarrierFreq = 0;
                        return;
                    }
                    else
                    {
                        double freq;
                        if (FreqConverter.Convert(value, out freq) && (freq == 125000.0 || freq == 530000.0))
                        {
                            ParseInfo.QFID.CarrierFreq = (int)freq;
                            return;
                        }
                    }
                }
                catch
                { }
            }
            ERROR_INVALID_VALUE(stmt);
        }
        void Timer(CodeVariableAssignStatement stmt)
        {
            ActionTimer timer;

            if (!GetEnum(stmt, out timer))
                ERROR_INVALID_VALUE(stmt);
            else
            {
                // Timer0 and Timer1 are always accepted. Each of the other timers is stored first
                // and then reset to None with an error if the chip lacks it. Timer2 needs at least
                // three 16-bit timers, PWMA needs one PWM timer, PWMB needs two, and RTC needs
                // wide-timer support.
                if (ActionTimer.Timer0 == timer || ActionTimer.Timer1 == timer)
                    ParseInfo.QFID.Timer = timer;
                else if (ActionTimer.Timer2 == timer)
                {
                    ParseInfo.QFID.Timer = timer;
                    if (ParseInfo.CurrentChip.Bit16_Timer_Count < 3)
                    {
                        ParseInfo.QFID.Timer = ActionTimer.None;
                        ERROR_INVALID_VALUE(stmt);
                    }
                }
                else if (ActionTimer.PWMA == timer)
                {
                    ParseInfo.QFID.Timer = timer;
                    if (ParseInfo.CurrentChip.PWM_TIMER < 1)
                    {
                        ParseInfo.QFID.Timer = ActionTimer.None;
                        ERROR_INVALID_VALUE(stmt);
                    }
                }
                else if (ActionTimer.PWMB == timer)
                {
                    ParseInfo.QFID.Timer = timer;
                    if (ParseInfo.CurrentChip.PWM_TIMER < 2)
                    {
                        ParseInfo.QFID.Timer = ActionTimer.None;
                        ERROR_INVALID_VALUE(stmt);
                    }
                }
                else if(ActionTimer.RTC == timer)
                {
                    ParseInfo.QFID.Timer = timer;

                    if (!ParseInfo.CurrentChip.Supports(QCodeFunction.OnWideTimer))
                    {
                        ParseInfo.QFID.Timer = ActionTimer.None;
                        ERROR_INVALID_VALUE(stmt, new object[] { stmt.Name });
                    }
                }
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }
        void TX(CodeVariableAssignStatement stmt)
        {
            IoPin pin;
            // The pin is always parsed, but it is marked as an RFID TX pin only when QFID is
            // enabled. Otherwise it is recorded with usage None.
            SetPin(stmt, ParseInfo.QFID.Enabled ? IOPinUsedType.RFID_TX : IOPinUsedType.None, out pin);
        }
        void RX(CodeVariableAssignStatement stmt)
        {
            IoPin pin;
            SetPin(stmt, ParseInfo.QFID.Enabled ? IOPinUsedType.RFID_RX : IOPinUsedType.None, out pin);
        }
        void EN(CodeVariableAssignStatement stmt)
        {
            IoPin pin;
            SetPin(stmt, ParseInfo.QFID.Enabled ? IOPinUsedType.RFIDEnable : IOPinUsedType.None, out pin);
        }
        void VID(CodeVariableAssignStatement stmt)
        {
            String value;
            if (GetValue(stmt, out value))
            {
                // VID/PID use is switched on as soon as a value is present, before the range
                // check, so an out-of-range VID still sets this flag. The accepted range is
                // 0..511.
                ParseInfo.QFID.Enabled_VIDPID = true;

                int vid;
                if (StringUtils.TryParseInteger(value, out vid, 1024) && vid >= 0 && vid <= 511)
                    ParseInfo.QFID.VID = vid;
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }
        void PID(CodeVariableAssignStatement stmt)
        {
            String value;
            if (GetValue(stmt, out value))
            {
                // This is the same pattern as VID, but PID allows the wider range 0..1023.
                ParseInfo.QFID.Enabled_VIDPID = true;

                int pid;
                if (StringUtils.TryParseInteger(value, out pid, 1024) && pid >= 0 && pid <= 1023)
                    ParseInfo.QFID.PID = pid;
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }
        void Debounce(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                if (value >= 1 && value <= 4)
                    ParseInfo.QFID.Debounce = value;
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }
        void Scan_Interval(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                // The scan interval must be 1..8. Setting it also turns on the slow-gap flag.
                if (value > 0 && value < 9)
                {
                    ParseInfo.QFID.SlowGap = value;
                    ParseInfo.QFID.SlowGapEnabled = true;
                }
                else
                    ERROR_INVALID_VALUE(stmt);
            }
        }
        /// <summary>
        /// Returns true whenever the name matches QFID_Group&lt;n&gt;_Mode, including when the
        /// value was rejected. This way Visit does not report a second, invalid-expression error
        /// for a statement that already got an invalid-value error.
        /// </summary>
        bool VisitGroupMode(CodeVariableAssignStatement stmt)
        {
            var match = Regex.Match(stmt.Name, @"^QFID_Group(\d+)_Mode$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                int groupId;
                Int32.TryParse(match.Groups[1].Value, out groupId);


                String value;
                if (CodeVariableAssignStmtService.GetValue(stmt, out value))
                {
                    // The value may be the bare word ID, or ID and Input joined by + in either
                    // order, with optional spaces around the +. For example, "Input + ID" sets the
                    // All mode and "ID" sets the ID mode.
                    var ma = Regex.Match(value, @"^((?<id>ID)|(?<all>(ID\s*\+\s*Input)|(Input\s*\+\s*ID)))$", RegexOptions.IgnoreCase);

                    if (ma.Success && ParseInfo.QFID.Groups.ContainsKey(groupId))
                    {
                        if (IsMatch(ma.Groups[1].Value, "Disable"))
                            ParseInfo.QFID.Groups[groupId].Mode = QFIDGroupMode.Disable;
                        else if (ma.Groups["all"].Success)
                            ParseInfo.QFID.Groups[groupId].Mode = QFIDGroupMode.All;
                        else
                            ParseInfo.QFID.Groups[groupId].Mode = QFIDGroupMode.ID;
                        return true;
                    }
                }
                ERROR_INVALID_VALUE(stmt);
            }
            return match.Success;
        }
        /// <summary>
        /// Like VisitGroupMode, this returns true for any name matching QFID_Group&lt;n&gt;_Tags.
        /// The tag count must be 1..16, and the group must already exist.
        /// </summary>
        bool VisitGroupTags(CodeVariableAssignStatement stmt)
        {
            var match = Regex.Match(stmt.Name, @"^QFID_Group(\d+)_Tags$", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                int groupId;
                Int32.TryParse(match.Groups[1].Value, out groupId);

                int tags;
                if (CodeVariableAssignStmtService.GetValue(stmt, out tags) && tags > 0 && tags <= 16 && ParseInfo.QFID.Groups.ContainsKey(groupId))
                    ParseInfo.QFID.Groups[groupId].Tags = tags;
                else
                    ERROR_INVALID_VALUE(stmt);
            }
            return match.Success;
        }
        void VisitStates(CodeIOStateStatement statement)
        {
            var Key = statement.Name;
            var Value = statement.Initializer;

            // The name must be QFIDGroup<n>_<m>. For example, QFIDGroup1_0 attaches its state to
            // group 1.
            var matches = RegStateName.Match(Key);

            if (!matches.Success)
            {
                ERROR_INVALID_VALUE(statement, statement.Name);
                return;
            }

            // Each state name may be declared only once; a repeat is error 104. The first
            // declaration is registered as a QFID state symbol so that later references can
            // resolve it.
            if (Visitor.SymbolTable.ContainsKey(Key))
            {
                Error(104, statement, Key);
                return;
            }

            Visitor.SymbolTable[Key] = new Symbol(Key, SymbolType.QFIDState);

            var IDname = int.Parse(matches.Groups[1].Value);
            if (!ParseInfo.QFID.Groups.ContainsKey(IDname) || ParseInfo.QFID.Groups[IDname] == null)
                ParseInfo.QFID.Groups[IDname] = new QFIDGroupDataSet();

            IState<InputState> iState = new State<InputState>() { Name = Key };
            if (Value != null && Value is CodeIOStateExpression)
            {
                var iSE = Value as CodeIOStateExpression;
                {
                    // Each sub-expression becomes one InputState. Its first snippet is the falling
                    // path, its second is the rising path, and any further initializers are
                    // ignored.
                    for (int i = 0; i < iSE.Initializers.Count; i++)
                    {
                        var exp = (iSE.Initializers[i]) as CodeIOStateSubExpression;
                        InputState inputstate = new InputState();
                        for (int j = 0; j < exp.Initializers.Count; j++)
                        {
                            if ((exp.Initializers[j]) is CodeSnippetExpression)
                            {
                                var SubExpSnippet = GetExpressionValue(exp.Initializers[j] as CodeSnippetExpression);
                                if (j == 0)
                                    inputstate.FallingPath = SubExpSnippet;
                                if (j == 1)
                                    inputstate.RisingPath = SubExpSnippet;
                            }
                        }
                        (iState as State<InputState>).Pathes.Add(inputstate);
                    }
                    // The state is added to the group only when the initializer is a state
                    // expression. For other initializers, the symbol and group are still created
                    // but no state is added.
                    ParseInfo.QFID.Groups[IDname].State.Add(iState as State<InputState>);
                }
            }
        }
        /// <summary>
        /// Capture 1 is the group number that VisitStates uses. Capture 2 is matched but not read
        /// here.
        /// </summary>
        static Regex RegStateName { get; } = new Regex(@"^QFIDGroup(\d+)_(\d+)$", RegexOptions.IgnoreCase);
    }
}
