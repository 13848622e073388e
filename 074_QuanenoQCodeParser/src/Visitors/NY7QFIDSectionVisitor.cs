/*
 * Parses the QFID section into ParseInfo.QFID. Visit runs two passes. The first pass handles IO
 * state declarations at once and reports statements that are neither recognised assignments nor
 * state declarations. The second pass hands each known token to its handler through the inherited
 * Visit overload, in a fixed order. The two Group0 settings are then fetched directly. Handlers
 * check ranges, write the accepted value and report code 103 for bad values, or another code for a
 * pin or symbol conflict.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;
using Quaneno.QCode.Parser.Visitors.SectionVisitors.QFID;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Visitors
{
    internal class NY7QFIDSectionVisitor : QFIDVisitorBase
    {
        #region Virsitor Methods

        public NY7QFIDSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            // Group 0 starts in ID mode with 5 tags. Group0_Mode and Group0_Tags overwrite these
            // only when the section holds those statements.
            ParseInfo.QFID.Groups[0] = new QFIDGroupDataSet()
            {
                Mode = QFIDGroupMode.ID,
                Tags = 5
            };

            Service.TokenTable = new System.Collections.Generic.List<string>() {
                    Tokens_QFID.Debounce,
                    Tokens_QFID.EN,
                    Tokens_QFID.FREQ,
                    Tokens_QFID.Carrier_FREQ,
                    Tokens_QFID.Group0_Mode,
                    Tokens_QFID.Group0_Tags,
                    Tokens_QFID.PID,
                    Tokens_QFID.RX,
                    Tokens_QFID.Scan_Interval,
                    Tokens_QFID.Slow_Pin,
                    Tokens_QFID.StableTime,
                    Tokens_QFID.Switch,
                    Tokens_QFID.VID,
            };//must in ascending sequence
        }
        public override ParseVisitResult Visit(CodeSection section)
        {
            CurrentSection = section;
            foreach (CodeStatement stmt in section.Statements)
            {
                CodeVariableAssignStatement statement;
                // A statement is handled here only if it is not an assignment whose name is in
                // TokenTable. IO state statements are processed in source order, and anything else
                // is an invalid expression.
                if ((statement = stmt as CodeVariableAssignStatement) == null || !Service.IsMatch(statement))
                {
                    if (stmt is CodeIOStateStatement)
                    {
                        VisitStates(stmt as CodeIOStateStatement);
                    } 
                    else ERROR_INVALID_EXPRESSION(stmt);
                }
            }
            // Switch is handled first, so enabling QFID claims the DevicePowerDetect pin before
            // RX, EN and Slow_Pin take their pins.
            Visit(Mode
            , Tokens_QFID.Switch);

            Visit(RX
            , Tokens_QFID.RX);

            Visit(EN
            , Tokens_QFID.EN);

            Visit(Debounce
           , Tokens_QFID.Debounce);

            Visit(CarrierFREQ
            , Tokens_QFID.Carrier_FREQ);

            Visit(Freq
           , Tokens_QFID.FREQ);

            // VID is stored before PID is visited, so the Enabled_VIDPID check inside PID sees a
            // VID taken from this section.
            Visit(VID
            , Tokens_QFID.VID);

            Visit(PID
           , Tokens_QFID.PID);

            Visit(SlowPin
            , Tokens_QFID.Slow_Pin);

            Visit(Scan_Interval
            , Tokens_QFID.Scan_Interval);

            // The Group0 settings are looked up directly by token rather than through a handler
            // delegate, and each returns silently when its statement is absent.
            Group0_Mode();

            Group0_Tags();

            return new ParseVisitResult() { Errors = Errhdr.Errors };
        }
         
        #endregion

        #region Helpers

        //Pins

        private void RX(CodeVariableAssignStatement stmt)
        {
            IoPin pin;
            // SetPin records the pin named by the statement under the given usage. The out pin is
            // not used further by these three handlers.
            SetPin(stmt, IOPinUsedType.RFID_RX, out pin);
        }

 
        private void EN(CodeVariableAssignStatement stmt)
        {
            IoPin pin;
            SetPin(stmt, IOPinUsedType.RFIDEnable, out pin);
        }

        private void SlowPin(CodeVariableAssignStatement stmt)
        {
            IoPin pin;
            SetPin(stmt, IOPinUsedType.RFID_Slow, out pin);
        }

        //Normal Variables

        private void VID(CodeVariableAssignStatement stmt)
        {
            string value;
            if (CodeVariableAssignStmtService.GetValue(stmt, out value))
            {
                try
                {
                    // Out-of-range or unparsable text is reported as invalid. Example: "600"
                    // parses but exceeds 0x1FF (511), so the error path runs.
                    int result = Quaneno.Core.StringUtils.ParseInteger(value, 1024);
                    if (result >= 0 && result <= 0x1FF)
                    {
                        ParseInfo.QFID.VID = result;
                        return;
                    }
                    ERROR_INVALID_VALUE(stmt);
                }
                catch { ERROR_INVALID_VALUE(stmt); }
            }
            else ERROR_INVALID_VALUE(stmt);
        }
        private void PID(CodeVariableAssignStatement stmt)
        {
            string value;
            if (CodeVariableAssignStmtService.GetValue(stmt, out value))
            {
                try
                {
                    int result = Quaneno.Core.StringUtils.ParseInteger(value, 1024);
                    // PID accepts 0 to 1023, a wider range than VID.
                    if (result >= 0 && result <= 1023)
                    {
                        ParseInfo.QFID.PID = result;
                       // VID/PID matching is turned on only when a non-negative VID is already
                       // stored.
                       ParseInfo.QFID.Enabled_VIDPID = ParseInfo.QFID.VID >= 0;
                        return;
                    }
                }
                catch { ERROR_INVALID_VALUE(stmt); }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        private void Group0_Mode()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Tokens_QFID.Group0_Mode, out stmt))
                return;
            string value;
            if (CodeVariableAssignStmtService.GetValue(stmt, out value))
            {
                // Case-insensitive. "ID" selects ID mode, and "ID + Input" or "input+id" (spaces
                // optional around '+') select All. Any other text reaches the error below.
                Match match = Regex.Match(value, @"^((?<id>ID)|(?<all>(ID\s*\+\s*Input)|(Input\s*\+\s*ID)))$", RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    if (match.Groups["all"].Success)
                        ParseInfo.QFID.Groups[0].Mode = QFIDGroupMode.All;
                    else ParseInfo.QFID.Groups[0].Mode = QFIDGroupMode.ID;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }
        private void Group0_Tags()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Tokens_QFID.Group0_Tags, out stmt))
                return;
            int value;
            // The tag count must be between 1 and 16 inclusive. For example, 0 or 17 is reported,
            // and the default of 5 from the constructor stays.
            if (CodeVariableAssignStmtService.GetValue(stmt, out value) &&
                value > 0 && value <= 16)
            {
                ParseInfo.QFID.Groups[0].Tags = value;
                return;
            }
            ERROR_INVALID_VALUE(stmt);
        }

        private void Debounce(CodeVariableAssignStatement stmt)
        {
            int db;
            // Debounce accepts 1 to 4. A value outside that range is reported. When GetValue
            // itself fails, this method adds no error of its own.
            if (GetValue(stmt, out db))
            {
                if (db >= 1 && db <= 4)
                {
                    ParseInfo.QFID.Debounce = db;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void Scan_Interval(CodeVariableAssignStatement stmt)
        {
            int n;
            if (CodeVariableAssignStmtService.GetValue(stmt, out n))
            {
                // Accepts 1 to 8. Setting a gap also turns SlowGapEnabled on, so the slow gap is
                // enabled only when this statement is present and valid.
                if (n > 0 && n < 9)
                {
                    ParseInfo.QFID.SlowGap = n;
                    ParseInfo.QFID.SlowGapEnabled = true;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        private void Freq(CodeVariableAssignStatement stmt)
        {
            // FREQ is an alternative spelling of Carrier_FREQ. When both appear, FREQ is rejected
            // and Carrier_FREQ wins. Otherwise FREQ is validated exactly like Carrier_FREQ.
            if (Service.Contains(Tokens_QFID.Carrier_FREQ))
            {
                ERROR_INVALID_EXPRESSION(stmt);
                return;
            }
            CarrierFREQ(stmt);
        }

        //CarrierFREQ

        private void CarrierFREQ(CodeVariableAssignStatement stmt)
        {
            double HZ;
            if (CodeVariableAssignStmtService.GetHz(stmt, out HZ))
            {
                // Only the exact values 125000 and 530000 Hz are accepted, after GetHz converts
                // the written value to hertz.
                if (HZ == 125000||HZ==530000)
                {
                    ParseInfo.QFID.CarrierFreq = (int)HZ;
                    return;
                }
            }
            // On any failure the carrier frequency falls back to 125000 before the error is
            // reported.
            ParseInfo.QFID.CarrierFreq = 125000;
            ERROR_INVALID_VALUE(stmt);
        }
        private void Mode(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                // Enable and Disable are matched case-insensitively as whole words. Other text is
                // an invalid value.
                if (Regex.IsMatch(value, @"^Enable$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.QFID.Enabled = true;
                    // Enabling QFID reserves the chip's DevicePowerDetect pin. If another usage
                    // already holds it, error 507 quotes that pin, and Enabled stays true.
                    var pin = PinManager.GetPinByCapability(IOPinUsedType.DevicePowerDetect);
                    Dictionary<string, object> ior;
                    if (PinManager.GetPin(pin, out ior) == IOPinUsedType.None)
                        PinManager.SetPin(pin, IOPinUsedType.DevicePowerDetect, false);
                    else Error(ErrorCode._507, stmt.InitExpression, pin.ToString());
                    return;
                }
                else if (Regex.IsMatch(value, @"^Disable$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.QFID.Enabled = false;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
        /// <summary>
        /// Declares a named QFID state for group 0. Each sub-expression becomes one InputState
        /// whose first snippet is the falling-edge path and whose second snippet is the rising-edge
        /// path.
        /// </summary>
        private void VisitStates(CodeIOStateStatement statement)
        {
            string firstStr = statement.Name;
            CodeExpression exprs = statement.Initializer;
            // A state name already in the symbol table is reported as error 104, and the
            // declaration is dropped without adding a state.
            if (Visitor.SymbolTable.ContainsKey(firstStr))
            {
                Error(ErrorCode._104, statement, firstStr);
                return;
            }

            Visitor.SymbolTable[firstStr] = new Symbol(firstStr, SymbolType.QFIDState);

            State<InputState> state = new State<InputState>() { Name = firstStr };
            // A declaration with no IO state initializer still produces a state with an empty path
            // list.
            if (exprs != null && exprs is CodeIOStateExpression)
            {
                CodeIOStateExpression ioStatExpr = exprs as CodeIOStateExpression;
                for (int i = 0; i < ioStatExpr.Initializers.Count; i++)
                {
                    CodeIOStateSubExpression substmt = ioStatExpr.Initializers[i] as CodeIOStateSubExpression;
                    InputState pIO = new InputState();
                    for (int j = 0; j < substmt.Initializers.Count; j++)
                    {
                        // Entries that are not snippets are skipped, and entries past the second
                        // position are ignored. Example: (A, B, C) sets falling to A and rising to
                        // B.
                        if (substmt.Initializers[j] is CodeSnippetExpression)
                        {
                            string temp = GetExpressionValue(substmt.Initializers[j] as CodeSnippetExpression);
                            if (j == 0)
                            {
                                pIO.FallingPath = temp;
                            }
                            if (j == 1)
                            {
                                pIO.RisingPath = temp;
                            }
                        }
                    }
                    state.Pathes.Add(pIO);
                }
            }
            // States are appended in declaration order, only to group 0.
            ParseInfo.QFID.Groups[0].State.Add(state);
        }
        #endregion
    }
}
