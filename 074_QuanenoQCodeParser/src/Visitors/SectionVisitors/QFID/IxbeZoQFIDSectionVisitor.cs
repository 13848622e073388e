/*
 * Reads the QFID configuration section for this chip family into ParseInfo.QFID and claims the
 * pins it names. The constructor seeds group 0 with defaults and lists the accepted setting names.
 * Visit screens every statement, turns IO state declarations into group 0 states, and then runs
 * one handler per setting in a fixed order, so later handlers can read values that earlier ones
 * stored. Group 0 mode and tag count are looked up last, directly through the service. Errors
 * collect in Errhdr and are returned together in the result.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.QFID
{
    class IxbeZoQFIDSectionVisitor : QFIDVisitorBase
    {
        public IxbeZoQFIDSectionVisitor(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            // These defaults stay in force when the section omits Group0_Mode or Group0_Tags, or
            // gives them an invalid value.
            ParseInfo.QFID.Groups[0] = new QFIDGroupDataSet
            {
                Mode = QFIDGroupMode.ID,
                Tags = 5,
            };

            // These are the only names the service accepts. An assignment to any other name is
            // reported as an invalid expression in Visit.
            Service.TokenTable = new List<string>
            {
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
                Tokens_QFID.TX,
                Tokens_QFID.VID,
            };
        }

        public override ParseVisitResult Visit(CodeSection section)
        {
            CurrentSection = section;

            foreach (var item in section.Statements)
            {
                var stmt = item as CodeVariableAssignStatement;
                // A statement that is not a recognized assignment gets a second chance as an IO
                // state declaration before it is rejected. Recognized assignments are left for the
                // handler pass below.
                if (stmt == null || !Service.IsMatch(stmt))
                {
                    if (item is CodeIOStateStatement istmt)
                    {
                        VisitStates(istmt);
                        continue;
                    }

                    ERROR_INVALID_EXPRESSION(item);
                    continue;
                }
            }

            // The order matters. Switch runs before TX because TX reads ParseInfo.QFID.Enabled,
            // VID runs before PID because PID tests VID, and Carrier_FREQ runs before FREQ.
            Visit((stmt) => { Mode(stmt); }, Tokens_QFID.Switch);
            Visit((stmt) => { TX(stmt); }, Tokens_QFID.TX);
            Visit((stmt) => { RX(stmt); }, Tokens_QFID.RX);
            Visit((stmt) => { EN(stmt); }, Tokens_QFID.EN);
            Visit((stmt) => { Debounce(stmt); }, Tokens_QFID.Debounce);
            Visit((stmt) => { CarrierFREQ(stmt); }, Tokens_QFID.Carrier_FREQ);
            Visit((stmt) => { Freq(stmt); }, Tokens_QFID.FREQ);
            Visit((stmt) => { VID(stmt); }, Tokens_QFID.VID);
            Visit((stmt) => { PID(stmt); }, Tokens_QFID.PID);
            Visit((stmt) => { SlowPin(stmt); }, Tokens_QFID.Slow_Pin);
            Visit((stmt) => { Scan_Interval(stmt); }, Tokens_QFID.Scan_Interval);
            Group0_Mode();
            Group0_Tags();
            return new ParseVisitResult { Errors = Errhdr.Errors, };
        }

        /// <summary>
        /// When QFID is disabled, the usage passed is 0, so SetPin only checks that the pin parses
        /// and does not claim it in the pin manager.
        /// </summary>
        void TX(CodeVariableAssignStatement stmt) => SetPin(stmt, (ParseInfo.QFID.Enabled ? IOPinUsedType.UART_TX : 0), out _);
        void RX(CodeVariableAssignStatement stmt) => SetPin(stmt, IOPinUsedType.UART_RX, out _);
        void EN(CodeVariableAssignStatement stmt) => SetPin(stmt, IOPinUsedType.RFIDEnable, out _);
        void SlowPin(CodeVariableAssignStatement stmt) => SetPin(stmt, IOPinUsedType.RFID_Slow, out _);

        void VID(CodeVariableAssignStatement stmt)
        {
            // Only 0 to 0x1FF (511) is accepted. A parse exception and an out-of-range number both
            // end as an invalid-value error, and VID is left unchanged.
            if (CodeVariableAssignStmtService.GetValue(stmt, out string value))
            {
                try
                {
                    int id = StringUtils.ParseInteger(value, 1024);
                    if (id >= 0 && id <= 0x1FF)
                    {
                        ParseInfo.QFID.VID = id;
                        return;
                    }
                    ERROR_INVALID_VALUE(stmt);
                }
                catch { ERROR_INVALID_VALUE(stmt); }
                return;
            }
            ERROR_INVALID_VALUE(stmt);
        }

        void PID(CodeVariableAssignStatement stmt)
        {
            if (CodeVariableAssignStmtService.GetValue(stmt, out string value))
            {
                try
                {
                    int id = StringUtils.ParseInteger(value, 1024);
                    // PID allows a wider range than VID: 0 to 0x3FF (1023).
                    if (id >= 0 && id <= 0x3FF)
                    {
                        ParseInfo.QFID.PID = id;
                        // VID-PID matching counts as enabled only if ParseInfo.QFID.VID is 0 or
                        // more at this point. The VID handler runs first, so a valid VID from the
                        // same section is already stored.
                        ParseInfo.QFID.Enabled_VIDPID = ParseInfo.QFID.VID >= 0;
                        return;
                    }
                }
                catch { ERROR_INVALID_VALUE(stmt); }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        void Group0_Mode()
        {
            if (Service.GetStatement(Tokens_QFID.Group0_Mode, out var stmt) == false)
                return;

            if (CodeVariableAssignStmtService.GetValue(stmt, out string str))
            {
                // Accepts ID alone, or ID and Input joined by a plus in either order with optional
                // spaces, ignoring case. For example, "input + id" fills the all group and selects
                // IDAndInput, while "ID" selects ID.
                var match = Regex.Match(str, @"^((?<id>ID)|(?<all>(ID\s*\+\s*Input)|(Input\s*\+\s*ID)))$", RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    ParseInfo.QFID.Groups[0].Mode = match.Groups["all"].Success ? QFIDGroupMode.IDAndInput : QFIDGroupMode.ID;
                    return;
                }
            }

            ERROR_INVALID_VALUE(stmt);
        }

        void Group0_Tags()
        {
            if (Service.GetStatement(Tokens_QFID.Group0_Tags, out var stmt) == false)
                return;

            if (CodeVariableAssignStmtService.GetValue(stmt, out int tags))
            {
                // The tag count must lie in 1..16. A value of 0 or 17 is an error, and the
                // constructor's default of 5 is kept.
                if ((tags >= 1 && tags <= 16))
                {
                    ParseInfo.QFID.Groups[0].Tags = tags;
                    return;
                }
            }

            ERROR_INVALID_VALUE(stmt);
        }

        void Debounce(CodeVariableAssignStatement stmt)
        {
            // Only 1 to 4 is stored. When the value can't be read at all, this method itself
            // reports nothing.
            if (GetValue(stmt, out int value))
            {
                if (value >= 1 && value <= 4)
                {
                    ParseInfo.QFID.Debounce = value;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        void Scan_Interval(CodeVariableAssignStatement stmt)
        {
            // Accepts 1 to 8. A valid value also switches the slow gap on; leaving the setting out
            // keeps whatever SlowGapEnabled already held.
            if (CodeVariableAssignStmtService.GetValue(stmt, out int value) && value > 0 && value < 9)
            {
                ParseInfo.QFID.SlowGap = value;
                ParseInfo.QFID.SlowGapEnabled = true;
                return;
            }
            ERROR_INVALID_VALUE(stmt);
        }

        void Freq(CodeVariableAssignStatement stmt)
        {
            // FREQ is processed exactly like Carrier_FREQ, but only when Carrier_FREQ is absent.
            // If both are given, FREQ is rejected.
            if (Service.Contains(Tokens_QFID.Carrier_FREQ))
            {
                ERROR_INVALID_EXPRESSION(stmt);
                return;
            }
            CarrierFREQ(stmt);
        }

        void CarrierFREQ(CodeVariableAssignStatement stmt)
        {
            // Only exactly 125000 Hz is accepted. Any other value, or one that can't be read,
            // still leaves CarrierFreq at 125000 but reports an error.
            if (CodeVariableAssignStmtService.GetHz(stmt, out var hz) && hz == 125000)
            {
                ParseInfo.QFID.CarrierFreq = (int)hz;
                return;
            }
            ParseInfo.QFID.CarrierFreq = 125000;
            ERROR_INVALID_VALUE(stmt);
        }

        void Mode(CodeVariableAssignStatement stmt)
        {
            if (GetValue(stmt, out string str))
            {
                if (IsMatch(str, "Enable"))
                {
                    ParseInfo.QFID.Enabled = true;
                    return;
                }
                if (IsMatch(str, "Disable"))
                {
                    ParseInfo.QFID.Enabled = false;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        void VisitStates(CodeIOStateStatement statement)
        {
            string name = statement.Name;
            CodeExpression expr = statement.Initializer;

            // State names share the visitor's symbol table with other symbols. A name that is
            // already present gives error 104, and the state is not added.
            if (Visitor.SymbolTable.ContainsKey(name))
            {
                Error(104, statement, name);
                return;
            }

            Visitor.SymbolTable[name] = new Symbol(name, SymbolType.QFIDState);
            var dest = new State<InputState>() { Name = name };

            // Each sub-expression becomes one InputState: its first entry, if it is a snippet, is
            // the falling path and its second is the rising path; later entries are ignored.
            // Initializers that are not sub-expressions add nothing, and a non-state initializer
            // leaves the state with no paths.
            if (expr is CodeIOStateExpression state)
            {
                for (int i = 0; i < state.Initializers.Count; i++)
                {
                    var node = state.Initializers[i] as CodeIOStateSubExpression;
                    if (node == null)
                        continue;
                    var item = new InputState();
                    for (int j = 0; j < node.Initializers.Count; j++)
                    {
                        if (node.Initializers[j] is CodeSnippetExpression)
                        {
                            var snippet = GetExpressionValue(node.Initializers[j] as CodeSnippetExpression);
                            if (j == 0)
                            {
                                item.FallingPath = snippet;
                            }
                            if (j == 1)
                            {
                                item.RisingPath = snippet;
                            }

                        }
                    }
                    dest.Pathes.Add(item);
                }
            }

            // The state is attached to group 0 even when it has no paths.
            ParseInfo.QFID.Groups[0].State.Add(dest);
        }
    }
}
