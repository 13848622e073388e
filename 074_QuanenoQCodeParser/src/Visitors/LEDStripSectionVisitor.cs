/*
 * Checks the statements of an LED strip section and copies their values into ParseInfo.LEDStrip,
 * reporting problems through the inherited error helpers. Visit first accepts a statement only if
 * its name is in the constructor's token table or it declares a CSV data file. It then pairs each
 * handler with its token through the base Visit overload. Each handler parses one setting, checks
 * it against a range, an allowed set of enum members or the current chip, and sets the Enable flag
 * of the group it writes to. The pin handlers also check each pin with the pin manager and claim
 * it for LED_String use.
 */
namespace Quaneno.QCode.Parser.Visitors
{
    using Quaneno.CodeDom;
    using Quaneno.CodeDom.QCode;
    using Quaneno.QCode.Core;
    using Quaneno.QCode.Core.Project;
    using Quaneno.QCode.Core.Token;
    using Quaneno.QCode.Parser.Service;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text.RegularExpressions;
    using QCode = Quaneno.CodeDom.QCode;

    /// <summary>
    /// Every token placed in the table below also has a handler paired with it in Visit, so adding
    /// a setting means touching both places.
    /// </summary>
    internal class LEDStripSectionVisitor : CodeVariableSectionVisitor
    {
        public LEDStripSectionVisitor(QCodeCodeVisitor visitor) : base(visitor)
        {
            this.Service = new CodeVariableAssignStmtService();
            // Service.IsMatch tests statement names against this list, so a setting left out of it
            // is rejected in Visit even if a handler exists for it.
            this.Service.TokenTable = new List<string> { Tokens_LEDStrip.Timer, Tokens_LEDStrip.Period, Tokens_LEDStrip.Single_RGB, Tokens_LEDStrip.Single_CODE0, Tokens_LEDStrip.Single_CODE1, Tokens_LEDStrip.Single_LED_Count, Tokens_LEDStrip.Sync_RGB, Tokens_LEDStrip.Sync_CODE0, Tokens_LEDStrip.Sync_CODE1, Tokens_LEDStrip.Sync_CSV_DATA, Tokens_LEDStrip.POVPendulum_RGB, Tokens_LEDStrip.POVPendulum_CODE0, Tokens_LEDStrip.POVPendulum_CODE1, Tokens_LEDStrip.POVPendulum_Resolution, Tokens_LEDStrip.POVPendulum_Polarity, Tokens_LEDStrip.POVPendulum_Sequence, Tokens_LEDStrip.POVPendulum_Pins, Tokens_LEDStrip.POVPendulum_CSV_DATA, Tokens_LEDStrip.Matrix_RGB, Tokens_LEDStrip.Matrix_CODE0, Tokens_LEDStrip.Matrix_CODE1, Tokens_LEDStrip.Matrix_Unit, Tokens_LEDStrip.Matrix_UnitType, Tokens_LEDStrip.Matrix_Size, Tokens_LEDStrip.Matrix_Pins, Tokens_LEDStrip.Matrix_Rotate };
        }
        /// <summary>
        /// Reports error 402 with the file text as its message argument; CSV_File uses it when a
        /// path resolves but no file exists there.
        /// </summary>
        private void ERROR_FILE_NOT_FOUND(CodeObject obj, string arg)
        {
            this.Error(402, obj, new object[] { arg });
        }
        /// <summary>
        /// Reports error 409 with no message arguments, against a file-declaration argument that
        /// neither ColorOrder nor Format recognises.
        /// </summary>
        protected void ERROR_INVALID_FILE_ARGUMENT(CodeObject obj)
        {
            this.Error(409, obj, new object[0]);
        }

        public override ParseVisitResult Visit(QCode.CodeSection section)
        {
            foreach (CodeStatement item in section.Statements)
            {
                QCode.CodeVariableAssignStatement varstmt;
                // First pass, validation only. A statement passes if its name is in the token
                // table, and CSV_File runs only when it is not, because || short-circuits; file
                // declarations are therefore registered only for names outside the table.
                if (!((varstmt = item as QCode.CodeVariableAssignStatement) != null && (this.Service.IsMatch(varstmt) || this.CSV_File(varstmt))))
                {
                    // Anything that is not a variable assignment, or fails both tests, gets an
                    // invalid-expression error, and the loop goes on so every bad statement is
                    // reported.
                    this.ERROR_INVALID_EXPRESSION(item);
                }
            }
            // Second pass: each handler goes to the base Visit overload with its token. Single_Pin
            // is paired with Single_LED_Count and POVPendulum_Amount with POVPendulum_CSV_DATA, so
            // handler names and token names do not always agree.
            this.Visit(Timer, Tokens_LEDStrip.Timer);
            this.Visit(Period, Tokens_LEDStrip.Period);
            this.Visit(Single_RGB, Tokens_LEDStrip.Single_RGB);
            this.Visit(Single_CODE0, Tokens_LEDStrip.Single_CODE0);
            this.Visit(Single_CODE1, Tokens_LEDStrip.Single_CODE1);
            this.Visit(Single_Pin, Tokens_LEDStrip.Single_LED_Count);
            this.Visit(Sync_RGB, Tokens_LEDStrip.Sync_RGB);
            this.Visit(Sync_CODE0, Tokens_LEDStrip.Sync_CODE0);
            this.Visit(Sync_CODE1, Tokens_LEDStrip.Sync_CODE1);
            this.Visit(Sync_DATA, Tokens_LEDStrip.Sync_CSV_DATA);
            this.Visit(POVPendulum_RGB, Tokens_LEDStrip.POVPendulum_RGB);
            this.Visit(POVPendulum_CODE0, Tokens_LEDStrip.POVPendulum_CODE0);
            this.Visit(POVPendulum_CODE1, Tokens_LEDStrip.POVPendulum_CODE1);
            this.Visit(POVPendulum_Resolution, Tokens_LEDStrip.POVPendulum_Resolution);
            this.Visit(POVPendulum_Polarity, Tokens_LEDStrip.POVPendulum_Polarity);
            this.Visit(POVPendulum_Sequence, Tokens_LEDStrip.POVPendulum_Sequence);
            this.Visit(POVPendulum_Amount, Tokens_LEDStrip.POVPendulum_CSV_DATA);
            this.Visit(POVPendulum_Pins, Tokens_LEDStrip.POVPendulum_Pins);
            this.Visit(Matrix_RGB, Tokens_LEDStrip.Matrix_RGB);
            this.Visit(Matrix_CODE0, Tokens_LEDStrip.Matrix_CODE0);
            this.Visit(Matrix_CODE1, Tokens_LEDStrip.Matrix_CODE1);
            this.Visit(Matrix_Unit, Tokens_LEDStrip.Matrix_Unit);
            this.Visit(Matrix_UnitType, Tokens_LEDStrip.Matrix_UnitType);
            this.Visit(Matrix_Size, Tokens_LEDStrip.Matrix_Size);
            this.Visit(Matrix_Pins, Tokens_LEDStrip.Matrix_Pins);
            this.Visit(Matrix_Rotate, Tokens_LEDStrip.Matrix_Rotate);
            // Errors gathered by both passes are returned together; the parsed values themselves
            // stay in ParseInfo.LEDStrip.
            return new ParseVisitResult { Errors = this.Errhdr.Errors };
        }

        /// <summary>
        /// Stores the timer only if the current chip has it: Timer3 needs at least three 16-bit
        /// timers, Timer4 four, TIMER4_PWM0 one PWM timer and TIMER4_PWM1 two.
        /// </summary>
        private void Timer(QCode.CodeVariableAssignStatement stmt)
        {
            ActionTimer timer;
            if (CodeVariableAssignStmtService.GetEnum(stmt, out timer))
            {
                // On a chip with too few timers the setting falls back to Timer1 and an error is
                // still reported; for example Timer4 on a chip with Bit16_Timer_Count 3 leaves
                // Timer1 stored.
                if (timer == ActionTimer.Timer3 && ParseInfo.CurrentChip.Bit16_Timer_Count < 3)
                {
                    ParseInfo.LEDStrip.Timer = ActionTimer.Timer1;
                    this.ERROR_INVALID_VALUE(stmt);
                }
                else if (timer == ActionTimer.Timer4 && ParseInfo.CurrentChip.Bit16_Timer_Count < 4)
                {
                    ParseInfo.LEDStrip.Timer = ActionTimer.Timer1;
                    this.ERROR_INVALID_VALUE(stmt);
                }
                else if (timer == ActionTimer.TIMER4_PWM0 && ParseInfo.CurrentChip.PWM_TIMER < 1)
                {
                    ParseInfo.LEDStrip.Timer = ActionTimer.Timer1;
                    this.ERROR_INVALID_VALUE(stmt);
                }
                else if (timer == ActionTimer.TIMER4_PWM1 && ParseInfo.CurrentChip.PWM_TIMER < 2)
                {
                    ParseInfo.LEDStrip.Timer = ActionTimer.Timer1;
                    this.ERROR_INVALID_VALUE(stmt);
                }
                else
                {
                    ParseInfo.LEDStrip.Timer = timer;
                }
            }
            else
            {
                // A value that is not an ActionTimer member leaves the stored timer as it was.
                this.ERROR_INVALID_VALUE(stmt);
            }
        }
        private void Period(QCode.CodeVariableAssignStatement stmt)
        {
            float value;
            // Accepts 1 to 1000 inclusive; the float is truncated toward zero when stored, so 2.7
            // is kept as 2 while 1000.5 is out of range and rejected.
            if (CodeVariableAssignStmtService.GetMS(stmt, out value) && value >= 1f && value <= 1000f)
            {
                ParseInfo.LEDStrip.Period = (int)value;
            }
            else
            {
                this.ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// The RGB, CODE0 and CODE1 handlers of all four groups share one shape: parse, store into
        /// the group, and set that group's Enable; a failed parse only reports an error and leaves
        /// Enable untouched.
        /// </summary>
        private void Single_RGB(QCode.CodeVariableAssignStatement stmt)
        {
            LEDType rgb;
            if (CodeVariableAssignStmtService.GetEnum(stmt, out rgb))
            {
                ParseInfo.LEDStrip.SingleString.RGB = rgb;
                // Enable turns on as soon as any one of the group's settings is accepted.
                ParseInfo.LEDStrip.SingleString.Enable = true;
            }
            else
            {
                this.ERROR_INVALID_VALUE(stmt);
            }
        }
        /// <summary>
        /// GetCODE0 limits the accepted codes to G, R, B and F.
        /// </summary>
        private void Single_CODE0(QCode.CodeVariableAssignStatement stmt)
        {
            LEDStringCode code0;
            if (this.GetCODE0(stmt, out code0))
            {
                ParseInfo.LEDStrip.SingleString.CODE0 = code0;
                ParseInfo.LEDStrip.SingleString.Enable = true;
            }
            else
            {
                this.ERROR_INVALID_VALUE(stmt);
            }
        }
        /// <summary>
        /// GetCODE1 limits the accepted codes to F, O, L and I; the error here carries the setting
        /// name as a message argument.
        /// </summary>
        private void Single_CODE1(QCode.CodeVariableAssignStatement stmt)
        {
            LEDStringCode code1;
            if (this.GetCODE1(stmt, out code1))
            {
                ParseInfo.LEDStrip.SingleString.CODE1 = code1;
                ParseInfo.LEDStrip.SingleString.Enable = true;
            }
            else
            {
                this.ERROR_INVALID_VALUE(stmt, new object[] { stmt.Name });
            }
        }
        /// <summary>
        /// Reads a bracketed list of pin:count pairs into SingleString.Pins.
        /// </summary>
        private void Single_Pin(QCode.CodeVariableAssignStatement stmt)
        {
            string value;
            if (this.GetValue(stmt, out value))
            {
                // Clearing first makes a repeated assignment replace the earlier list instead of
                // adding to it.
                ParseInfo.LEDStrip.SingleString.Pins.Clear();
                // Only the outer brackets are trimmed, then commas split the entries; empty
                // entries from doubled commas are dropped.
                foreach (string item in value.Trim(new char[] { '[', ']' }).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] values;
                    // An entry that does not split into exactly two parts on ':' is skipped
                    // without an error.
                    if ((values = item.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries)).Length == 2)
                    {
                        IoPin name;
                        if (!IoPin.Create(values[0], out name))
                        {
                            this.ERROR_INVALID_VALUE(stmt);
                        }
                        else
                        {
                            int amount;
                            if (!int.TryParse(values[1], out amount))
                            {
                                this.ERROR_INVALID_VALUE(stmt);
                            }
                            ParseInfo.LEDStrip.SingleString.Pins.Add(new PinOption { PinOut = name, Amount = amount });
                            Dictionary<string, object> pinOptions;
                            // Pin checks run in order and stop at the first failure: the chip must
                            // have the pin, the pin must not already be in use, and SetPin must
                            // accept it for LED_String; only the last step claims the pin.
                            if (!PinManager.ContainsPin(name))
                            {
                                this.ERROR_PIN_NOT_EXIST(stmt, name);
                            }
                            else if (ParseInfo.IoPinManager.GetPin(name, out pinOptions) != IOPinUsedType.None)
                            {
                                this.ERROR_PIN_HAS_USED(stmt, name);
                            }
                            else if (!ParseInfo.IoPinManager.SetPin(name, IOPinUsedType.LED_String, false))
                            {
                                this.ERROR_PIN_NOT_SUPPORT(stmt, name, stmt.Name);
                            }
                        }
                    }
                }
                // Enable is set once a value string was read, whatever its entries held.
                ParseInfo.LEDStrip.SingleString.Enable = true;
            }
        }

        private void Sync_RGB(QCode.CodeVariableAssignStatement stmt)
        {
            LEDType rgb;
            if (CodeVariableAssignStmtService.GetEnum(stmt, out rgb))
            {
                ParseInfo.LEDStrip.SyncPlay.RGB = rgb;
                ParseInfo.LEDStrip.SyncPlay.Enable = true;
            }
            else
            {
                this.ERROR_INVALID_VALUE(stmt);
            }
        }
        private void Sync_CODE0(QCode.CodeVariableAssignStatement stmt)
        {
            LEDStringCode code0;
            if (this.GetCODE0(stmt, out code0))
            {
                ParseInfo.LEDStrip.SyncPlay.CODE0 = code0;
                ParseInfo.LEDStrip.SyncPlay.Enable = true;
            }
            else
            {
                this.ERROR_INVALID_VALUE(stmt);
            }
        }
        private void Sync_CODE1(QCode.CodeVariableAssignStatement stmt)
        {
            LEDStringCode code1;
            if (this.GetCODE1(stmt, out code1))
            {
                ParseInfo.LEDStrip.SyncPlay.CODE1 = code1;
                ParseInfo.LEDStrip.SyncPlay.Enable = true;
            }
            else
            {
                this.ERROR_INVALID_VALUE(stmt, new object[] { stmt.Name });
            }
        }
        /// <summary>
        /// Same pin:count format as Single_Pin, stored into SyncPlay.CSVData.
        /// </summary>
        private void Sync_DATA(QCode.CodeVariableAssignStatement stmt)
        {
            string value;
            if (this.GetValue(stmt, out value))
            {
                ParseInfo.LEDStrip.SyncPlay.CSVData.Clear();
                // Brackets, spaces and commas all separate entries here, so a pair must have no
                // space around its colon: '[a:3, b:4]' gives the items 'a:3' and 'b:4'.
                foreach (string item in value.Split(new string[] { "[", "]", " ", "," }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] values;
                    // Empty parts are dropped, so 'a::3' still splits into two parts.
                    if ((values = item.Split(new string[] { ":", " " }, StringSplitOptions.RemoveEmptyEntries)).Length == 2)
                    {
                        IoPin name;
                        if (!IoPin.Create(values[0], out name))
                        {
                            this.ERROR_INVALID_VALUE(stmt);
                        }
                        else
                        {
                            int amount;
                            if (!int.TryParse(values[1], out amount))
                            {
                                this.ERROR_INVALID_VALUE(stmt);
                            }
                            ParseInfo.LEDStrip.SyncPlay.CSVData.Add(new PinOption { PinOut = name, Amount = amount });
                            Dictionary<string, object> pinOptions;
                            if (!PinManager.ContainsPin(name))
                            {
                                this.ERROR_PIN_NOT_EXIST(stmt, name);
                            }
                            else if (PinManager.GetPin(name, out pinOptions) != IOPinUsedType.None)
                            {
                                this.ERROR_PIN_HAS_USED(stmt, name);
                            }
                            else if (!ParseInfo.IoPinManager.SetPin(name, IOPinUsedType.LED_String, false))
                            {
                                this.ERROR_PIN_NOT_SUPPORT(stmt, name, stmt.Name);
                            }
                        }
                    }
                }
                ParseInfo.LEDStrip.SyncPlay.Enable = true;
            }
        }

        private void POVPendulum_RGB(QCode.CodeVariableAssignStatement stmt)
        {
            LEDType rgb;
            if (CodeVariableAssignStmtService.GetEnum(stmt, out rgb))
            {
                ParseInfo.LEDStrip.POVPendulum.RGB = rgb;
                ParseInfo.LEDStrip.POVPendulum.Enable = true;
            }
            else
            {
                this.ERROR_INVALID_VALUE(stmt);
            }
        }
        private void POVPendulum_CODE0(QCode.CodeVariableAssignStatement stmt)
        {
            LEDStringCode code0;
            if (this.GetCODE0(stmt, out code0))
            {
                ParseInfo.LEDStrip.POVPendulum.CODE0 = code0;
                ParseInfo.LEDStrip.POVPendulum.Enable = true;
            }
            else
            {
                this.ERROR_INVALID_VALUE(stmt);
            }
        }
        private void POVPendulum_CODE1(QCode.CodeVariableAssignStatement stmt)
        {
            LEDStringCode code1;
            if (this.GetCODE1(stmt, out code1))
            {
                ParseInfo.LEDStrip.POVPendulum.CODE1 = code1;
                ParseInfo.LEDStrip.POVPendulum.Enable = true;
            }
            else
            {
                this.ERROR_INVALID_VALUE(stmt, new object[] { stmt.Name });
            }
        }
        /// <summary>
        /// Polarity and Sequence take any member of their enum; no further range is checked.
        /// </summary>
        private void POVPendulum_Polarity(QCode.CodeVariableAssignStatement stmt)
        {
            POVPolarity polarity;
            if (CodeVariableAssignStmtService.GetEnum(stmt, out polarity))
            {
                ParseInfo.LEDStrip.POVPendulum.Polarity = polarity;
                ParseInfo.LEDStrip.POVPendulum.Enable = true;
            }
            else
            {
                this.ERROR_INVALID_VALUE(stmt, new object[] { stmt.Name });
            }
        }
        private void POVPendulum_Sequence(QCode.CodeVariableAssignStatement stmt)
        {
            LedSequenceMode sequenceMode;
            if (CodeVariableAssignStmtService.GetEnum(stmt, out sequenceMode))
            {
                ParseInfo.LEDStrip.POVPendulum.Sequence = sequenceMode;
                ParseInfo.LEDStrip.POVPendulum.Enable = true;
            }
            else
            {
                this.ERROR_INVALID_VALUE(stmt, new object[] { stmt.Name });
            }
        }
        /// <summary>
        /// Resolution keeps whatever integer GetValue yields; no range is checked here.
        /// </summary>
        private void POVPendulum_Resolution(QCode.CodeVariableAssignStatement stmt)
        {
            int value;
            if (this.GetValue(stmt, out value))
            {
                ParseInfo.LEDStrip.POVPendulum.Resolution = value;
                ParseInfo.LEDStrip.POVPendulum.Enable = true;
            }
        }
        /// <summary>
        /// Paired with the POVPendulum_CSV_DATA token in Visit; stores a single integer in Amount.
        /// </summary>
        private void POVPendulum_Amount(QCode.CodeVariableAssignStatement stmt)
        {
            int value;
            if (this.GetValue(stmt, out value))
            {
                ParseInfo.LEDStrip.POVPendulum.Amount = value;
                ParseInfo.LEDStrip.POVPendulum.Enable = true;
            }
        }
        /// <summary>
        /// Reads bare pin names, with no counts, into POVPendulum.CSVData; each PinOption is built
        /// with only PinOut set.
        /// </summary>
        private void POVPendulum_Pins(QCode.CodeVariableAssignStatement stmt)
        {
            string value;
            if (this.GetValue(stmt, out value))
            {
                ParseInfo.LEDStrip.POVPendulum.CSVData.Clear();
                // Separators are the same as in Sync_DATA, so '[a, b]' and '[a,b]' give the same
                // two names.
                foreach (string item in value.Split(new string[] { "[", "]", " ", "," }, StringSplitOptions.RemoveEmptyEntries))
                {
                    IoPin name;
                    if (!IoPin.Create(item, out name))
                    {
                        this.ERROR_INVALID_VALUE(stmt);
                    }
                    else
                    {
                        ParseInfo.LEDStrip.POVPendulum.CSVData.Add(new PinOption { PinOut = name });
                        Dictionary<string, object> pinOptions;
                        if (!PinManager.ContainsPin(name))
                        {
                            this.ERROR_PIN_NOT_EXIST(stmt, name);
                        }
                        else if (ParseInfo.IoPinManager.GetPin(name, out pinOptions) != IOPinUsedType.None)
                        {
                            this.ERROR_PIN_HAS_USED(stmt, name);
                        }
                        else if (!ParseInfo.IoPinManager.SetPin(name, IOPinUsedType.LED_String, false))
                        {
                            this.ERROR_PIN_NOT_SUPPORT(stmt, name, stmt.Name);
                        }
                    }
                }
                ParseInfo.LEDStrip.POVPendulum.Enable = true;
            }
        }

        /// <summary>
        /// The Matrix_ handlers all write into ScrollingText.
        /// </summary>
        private void Matrix_RGB(QCode.CodeVariableAssignStatement stmt)
        {
            LEDType rgb;
            if (CodeVariableAssignStmtService.GetEnum(stmt, out rgb))
            {
                ParseInfo.LEDStrip.ScrollingText.RGB = rgb;
                ParseInfo.LEDStrip.ScrollingText.Enable = true;
            }
            else
            {
                this.ERROR_INVALID_VALUE(stmt);
            }
        }
        private void Matrix_CODE0(QCode.CodeVariableAssignStatement stmt)
        {
            LEDStringCode code0;
            if (this.GetCODE0(stmt, out code0))
            {
                ParseInfo.LEDStrip.ScrollingText.CODE0 = code0;
                ParseInfo.LEDStrip.ScrollingText.Enable = true;
            }
            else
            {
                this.ERROR_INVALID_VALUE(stmt);
            }
        }
        private void Matrix_CODE1(QCode.CodeVariableAssignStatement stmt)
        {
            LEDStringCode code1;
            if (this.GetCODE1(stmt, out code1))
            {
                ParseInfo.LEDStrip.ScrollingText.CODE1 = code1;
                ParseInfo.LEDStrip.ScrollingText.Enable = true;
            }
            else
            {
                this.ERROR_INVALID_VALUE(stmt, new object[] { stmt.Name });
            }
        }
        /// <summary>
        /// Accepts only 8x8 or 16x16, in any case and with optional whitespace around the x, such
        /// as '16 X 16'; anything else, or a value GetValue cannot read, falls through to the
        /// error.
        /// </summary>
        private void Matrix_Unit(QCode.CodeVariableAssignStatement stmt)
        {
            string value;
            if (this.GetValue(stmt, out value))
            {
                if (Regex.IsMatch(value, @"^8\s*x\s*8$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.LEDStrip.ScrollingText.Unit = ScrollingTextUnit.U8x8;
                    ParseInfo.LEDStrip.ScrollingText.Enable = true;
                    return;
                }
                else if (Regex.IsMatch(value, @"^16\s*x\s*16$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.LEDStrip.ScrollingText.Unit = ScrollingTextUnit.U16x16;
                    ParseInfo.LEDStrip.ScrollingText.Enable = true;
                    return;
                }
            }
            this.ERROR_INVALID_VALUE(stmt);
        }
        private void Matrix_UnitType(QCode.CodeVariableAssignStatement stmt)
        {
            ScrollingTextUnitType unitType;
            if (CodeVariableAssignStmtService.GetEnum(stmt, out unitType))
            {
                ParseInfo.LEDStrip.ScrollingText.UnitType = unitType;
                ParseInfo.LEDStrip.ScrollingText.Enable = true;
            }
            else
            {
                this.ERROR_INVALID_VALUE(stmt);
            }
        }
        /// <summary>
        /// Parses WIDTHxHEIGHT from decimal digits; the regex already ensures digits, so the
        /// fallback of 1 applies only when a number overflows int, e.g. '99999999999x4' stores
        /// width 1 and height 4.
        /// </summary>
        private void Matrix_Size(QCode.CodeVariableAssignStatement stmt)
        {
            string value;
            if (this.GetValue(stmt, out value))
            {
                var match = Regex.Match(value, @"^([0-9]+)\s*x\s*([0-9]+)$", RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    int width, height;
                    ParseInfo.LEDStrip.ScrollingText.Width = (int.TryParse(match.Groups[1].Value, out width) ? width : 1);
                    ParseInfo.LEDStrip.ScrollingText.Height = (int.TryParse(match.Groups[2].Value, out height) ? height : 1);
                    return;
                }
            }
            this.ERROR_INVALID_VALUE(stmt);
        }
        /// <summary>
        /// Adds each named pin to ScrollingText.Pins; the list is not cleared before the names are
        /// added.
        /// </summary>
        private void Matrix_Pins(QCode.CodeVariableAssignStatement stmt)
        {
            string value;
            if (this.GetValue(stmt, out value))
            {
                foreach (string item in value.Split(new char[] { ',', '[', ']', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    IoPin name;
                    if (!IoPin.Create(item, out name))
                    {
                        this.ERROR_INVALID_VALUE(stmt);
                    }
                    else
                    {
                        ParseInfo.LEDStrip.ScrollingText.Pins.Add(name);
                        Dictionary<string, object> pinOptions;
                        if (!PinManager.ContainsPin(name))
                        {
                            // Not-found and in-use errors point at the init expression, while an
                            // unsupported pin is reported against the whole statement.
                            this.ERROR_PIN_NOT_EXIST(stmt.InitExpression, name);
                        }
                        else if (PinManager.GetPin(name, out pinOptions) != IOPinUsedType.None)
                        {
                            this.ERROR_PIN_HAS_USED(stmt.InitExpression, name);
                        }
                        else
                        {
                            if (!PinManager.SetPin(name, IOPinUsedType.LED_String, false))
                            {
                                this.ERROR_PIN_NOT_SUPPORT(stmt, name, stmt.Name);
                            }
                        }
                    }
                }
                // ScrollingText is enabled only if the pin list holds at least one pin afterwards,
                // so this assignment can also switch it off.
                ParseInfo.LEDStrip.ScrollingText.Enable = ParseInfo.LEDStrip.ScrollingText.Pins.Count > 0;
            }
        }
        /// <summary>
        /// Only the right-angle rotations 0, 90, 180 and 270 are kept; any other integer, or a
        /// value GetValue cannot read as one, is reported.
        /// </summary>
        private void Matrix_Rotate(QCode.CodeVariableAssignStatement stmt)
        {
            int rotate;
            if (this.GetValue(stmt, out rotate))
            {
                switch (rotate)
                {
                    case 0:
                    case 90:
                    case 180:
                    case 270:
                        ParseInfo.LEDStrip.ScrollingText.Rotate = rotate;
                        return;
                }
            }
            this.ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// Parses an LEDStringCode and accepts only G, R, B or F; exceptions from GetEnum are
        /// caught and turned into false. When the enum parses but is not allowed, value keeps the
        /// parsed member while the result is false, so callers use value only on true.
        /// </summary>
        private bool GetCODE0(QCode.CodeVariableAssignStatement stmt, out LEDStringCode value)
        {
            try
            {
                if (CodeVariableAssignStmtService.GetEnum(stmt, out value))
                {
                    switch (value)
                    {
                        case LEDStringCode.G:
                        case LEDStringCode.R:
                        case LEDStringCode.B:
                        case LEDStringCode.F:
                            return true;
                    }
                    return false;
                }
                // G is the fallback written when parsing fails.
                value = LEDStringCode.G;
                return false;
            }
            catch
            {
                value = LEDStringCode.G;
                return false;
            }
        }
        /// <summary>
        /// Works like GetCODE0 for the second code: the accepted set is F, O, L and I, and the
        /// fallback is I; F is the only member both accept.
        /// </summary>
        private bool GetCODE1(QCode.CodeVariableAssignStatement stmt, out LEDStringCode value)
        {
            try
            {
                if (CodeVariableAssignStmtService.GetEnum(stmt, out value))
                {
                    switch (value)
                    {
                        case LEDStringCode.F:
                        case LEDStringCode.O:
                        case LEDStringCode.L:
                        case LEDStringCode.I:
                            return true;
                    }
                    return false;
                }
                value = LEDStringCode.I;
                return false;
            }
            catch
            {
                value = LEDStringCode.I;
                return false;
            }
        }
        /// <summary>
        /// Handles an assignment outside the token table that declares a CSV data file: registers
        /// the name, resolves the path, reads the options and adds the file to
        /// ParseInfo.LEDStrip.Files. Returns false only when the statement cannot be a file
        /// declaration, so that Visit adds its invalid-expression error; other problems are
        /// reported here and still return true.
        /// </summary>
        private bool CSV_File(QCode.CodeVariableAssignStatement stmt)
        {
            // Defaults used when the declaration gives no ColorOrder or Format argument.
            var options = new Dictionary<string, object>
            {
                {Tokens_LEDStrip.ColorOrder, LEDType.GRB},
                {Tokens_LEDStrip.Format, LEDStripMode.Single_String}
            };

            string name = stmt.Name;
            // A name already in the symbol table gets error 401 spanning the name from its start
            // column; a 5-letter name at column 10 marks columns 10 to 15.
            if (Visitor.SymbolTable.ContainsKey(name))
            {
                this.Error(401, stmt.StartLocation, new CodeLocation(stmt.StartLocation.Line, stmt.StartLocation.Column + name.Length), new object[] { name });
                return false;
            }

            // The symbol is registered as VoiceFile before the expression is checked, so it stays
            // in the table even if a check below fails.
            Visitor.SymbolTable[name] = new Symbol(name, SymbolType.VoiceFile);

            QCode.CodeFileNameExpression expr;
            if ((expr = stmt.InitExpression as QCode.CodeFileNameExpression) == null)
            {
                this.ERROR_INVALID_EXPRESSION(stmt.InitExpression);
                return false;
            }

            // The trimmed file text is resolved against the visitor's working directory; a failed
            // resolution is reported on the file name itself.
            string value = expr.FileName.ToString().Trim();
            string path;
            if (!SectionVisitor.GetFullFilePath(value, Visitor.WorkingDirectory, out path))
            {
                this.ERROR_INVALID_EXPRESSION(expr.FileName);
                return false;
            }

            // A missing file is reported but does not stop the declaration: arguments are still
            // read and the file is still added.
            if (!File.Exists(path))
            {
                this.ERROR_FILE_NOT_FOUND(expr, value);
            }

            // Each argument must be a snippet that ColorOrder or Format recognises; Format is
            // tried only when ColorOrder does not match. If two arguments set the same option, the
            // later one wins.
            foreach (CodeExpression item in expr.Argses)
            {
                QCode.CodeSnippetExpression snippet;
                if ((snippet = item as QCode.CodeSnippetExpression) == null || !ColorOrder(snippet, options) && !Format(snippet, options))
                {
                    this.ERROR_INVALID_FILE_ARGUMENT(item);
                }
            }

            // The options dictionary passes to the factory with its defaults kept for any option
            // not given.
            ParseInfo.LEDStrip.Files.Add(QCodeFileFactory.Create(name, value, path, options));
            return true;
        }
        /// <summary>
        /// Looks for the ColorOrder token followed by '=' and a word of letters or digits, ignoring
        /// case and allowing tabs or spaces around '='. The pattern is not anchored, so it can
        /// match anywhere in the snippet; Groups[1] is the named value group, as it is the only
        /// group.
        /// </summary>
        private bool ColorOrder(QCode.CodeSnippetExpression expr, Dictionary<string, object> options)
        {
            var match = Regex.Match(expr.Value, Tokens_LEDStrip.ColorOrder + @"[\t ]*=[\t ]*(?<value>[A-Za-z0-9]+)", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                LEDType value;
                if (CodeVariableAssignStmtService.GetEnum(match.Groups[1].Value, out value))
                {
                    options[Tokens_LEDStrip.ColorOrder] = value;
                }
                else
                {
                    // A matched key with an unknown value reports the argument error here yet
                    // still returns true, so CSV_File does not report the same argument a second
                    // time.
                    this.ERROR_INVALID_FILE_ARGUMENT(expr);
                }
            }
            return match.Success;
        }
        /// <summary>
        /// Same pattern and return rule as ColorOrder, but the value is parsed as an LEDStripMode
        /// and stored under the Format option.
        /// </summary>
        private bool Format(QCode.CodeSnippetExpression expr, Dictionary<string, object> options)
        {
            var match = Regex.Match(expr.Value, Tokens_LEDStrip.Format + @"[\t ]*=[\t ]*(?<value>[A-Za-z0-9]+)", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                LEDStripMode value;
                if (CodeVariableAssignStmtService.GetEnum(match.Groups[1].Value, out value))
                {
                    options[Tokens_LEDStrip.Format] = value;
                }
                else
                {
                    this.ERROR_INVALID_FILE_ARGUMENT(expr);
                }
            }
            return match.Success;
        }
    }
}
