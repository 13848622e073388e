/*
 * Builds the NY45 IO pin mapping from an IO section and attaches it to the program. Build routes
 * each assignment, by its first reserved word or pin token, to matrix wiring, the pull-high
 * resistor setting or a per-pin setting. Every handler writes into the one NY45IoSetting in
 * mapping and reports problems through the BuildContext rather than throwing. Per-pin statements
 * turn their key and value words into a PinIOSetting through the process helpers, and pins marked
 * IO IN gather in inputPins. Only after all statements are read are those input pins sorted and
 * stored, and for NY55APN any CMOS output not set explicitly becomes Nch.
 */
namespace Quaneno.QCode.Compiler.NY45.Builders
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.QCode;
    using Quaneno.QCode.Compiler.Builders;
    using Quaneno.QCode.Compiler.NY45.IOPinMappings;
    using Quaneno.QCode.Compiler.NY45.Model;
    using Quaneno.QCode.Syntax;

    internal class IoSectionBuilder : Ny45BuilderBase
    {
        /// <summary>
        /// Pins declared as IO IN by per-pin statements; they are added while statements are read
        /// and handed to the mapping as direct inputs once, at the end of Build.
        /// </summary>
        private List<PinName> inputPins = new List<PinName>();
        private List<PinName> outputPins = new List<PinName>();

        /// <summary>
        /// The IO setting under construction; Build replaces it with a new instance before reading
        /// any statement, every handler writes into it, and it is stored on the program as the last
        /// step.
        /// </summary>
        private NY45IoSetting mapping;

        protected override void Build(BuildContext context, QCodeProgramOld prog, Section section)
        {
            // A second IO section is reported at this section's name token, but building still
            // goes on, so its statements are checked and its mapping is stored as well.
            if (prog.SectionExists(SectionId.IO))
            {
                // First() throws InvalidOperationException if the section node has no
                // SectionNameToken child.
                var dupped = ((Node)section).Children.OfType<SectionNameToken>().First();
                context.AddError(dupped.Location, QCodeErrorId.ERR_MULTIPLE_IO_SECTION_EXISTS);
            }

            this.mapping = new NY45IoSetting();

            foreach(var stmt in section.Statements)
            {
                // The cast is "as", so a statement that is not an assignment gives null here and
                // is reported as invalid.
                var assignStmt = stmt as ExpressionAssignStatement;
                if (assignStmt == null)
                {
                    context.AddError(((Node)(object)stmt).Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                    continue;
                }
                // Reserved words are tested before pin tokens, so a statement holding both a
                // MATRIX or PULLHIGHR word and a pin is handled as matrix or pull-high; a
                // statement matching none of the three branches is skipped without any error.
                ReservedWordToken target = ((Node)assignStmt).Children.OfType<ReservedWordToken>().FirstOrDefault();
                PinToken targetPin = ((Node)assignStmt).Children.OfType<PinToken>().FirstOrDefault();
                if (target != null && target.Id == ReservedWordId.MATRIX)
                {
                    // マトリクス配線
                    this.buildMatrix(context, prog, assignStmt);
                }
                else if (target != null && target.Id == ReservedWordId.PULLHIGHR)
                {
                    // プルハイ抵抗
                    this.buildPullHighR(context, prog, assignStmt);
                }
                else if (targetPin != null)
                {
                    // ピン配線
                    this.buildPinSetting(context, targetPin, assignStmt);
                }
            }

            // Sorting after the loop makes the stored order of direct input pins independent of
            // the order the pin statements were written in.
            this.inputPins.Sort(new PinNameComparer());
            this.mapping.SetDirectInputPins(this.inputPins);

            // On NY55APN a pin whose OutputMode is still CMOS and was never set explicitly gets
            // Nch; a CMOS mode given through a CURRENT key is kept only if the setting records it
            // as set through OutputModeSetted.
            if(prog.Option.ChipFamily == Quaneno.Core.ChipFamily.NY55APN)
            {
                foreach( var kvp in this.mapping.Settings )
                {
                    if (!kvp.Item2.OutputModeSetted && kvp.Item2.OutputMode == PinOutputMode.CMOS)
                    {
                        kvp.Item2.OutputMode = PinOutputMode.Nch;
                    }
                }
            }


            prog.IOPinMapping = this.mapping;
        }

        /// <summary>
        /// Handles the pull-high statement in two forms: a single ON or OFF word for the whole
        /// setting, or an array of pin-to-word pairs for single pins. Only one such statement is
        /// accepted per section.
        /// </summary>
        private void buildPullHighR(BuildContext context, QCodeProgramOld prog, ExpressionAssignStatement assignStmt)
        {
            // A stored node means an earlier pull-high statement was recorded, so the error is
            // placed on both statements and this one is not applied.
            if(this.mapping.GetStatementNodes( NY45IoStatementType.IO_INPUT_RESISTOR )!= null )
            {
                var existingStatement = this.mapping.GetStatementNodes( NY45IoStatementType.IO_INPUT_RESISTOR );
                context.AddError(assignStmt.Location, QCodeErrorId.ERR_MULTIPLE_DUFINED);
                context.AddError(existingStatement.Location, QCodeErrorId.ERR_MULTIPLE_DUFINED);
                return;
            }

            // Any expression other than a single value or an array is rejected before either
            // branch runs.
            if (!(assignStmt.Expression is PrimitiveExpression) && !(assignStmt.Expression is ArrayExpression))
            {
                context.AddError(((IElement)assignStmt.Expression).Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                return;
            }

            if ( assignStmt.Expression is PrimitiveExpression )
            {
                IElement elm = (assignStmt.Expression as PrimitiveExpression).InnerToken;
                if ( !( elm is ReservedWordToken ) )
                {
                    context.AddError(((IElement)elm).Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                    return;
                }

                // The starting value is overwritten in each case that does not return, so it only
                // stands until the switch has run.
                var r = Quaneno.Core.PullHighR.USE;

                switch (((ReservedWordToken)elm).Id)
                {
                    case ReservedWordId.ON:
                        r = Quaneno.Core.PullHighR.NOUSE;
                        break;
                    case ReservedWordId.OFF:
                        r = Quaneno.Core.PullHighR.USE;
                        break;
                    default:
                        context.AddError(elm.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                        return;
                }
                this.mapping.SetPullHighResistor(r);
                this.mapping.SetStatementNode( NY45IoStatementType.IO_INPUT_RESISTOR, assignStmt );

            }
            else if ( assignStmt.Expression is ArrayExpression )
            {
                ArrayExpression arrayExpr = (ArrayExpression)(object)assignStmt.Expression;
                // Remembers where each pin was first named in this array, so a pin listed twice
                // gets ERR_DUPLICATED_PIN at both places: for two pairs naming the same pin, one
                // error lands on the earlier token and one on the later.
                Dictionary<PinName, Quaneno.Core.ITextLocation> dic = new Dictionary<PinName, Quaneno.Core.ITextLocation>();
                foreach( IExpression expr in arrayExpr.Expressions )
                {
                    if ( !( expr is BinaryOperatorExpression ) )
                    {
                        context.AddError( ((IElement)expr).Location, QCodeErrorId.ERR_INVALID_STATEMENT );
                        continue;
                    }
                    BinaryOperatorExpression binaryOper = (BinaryOperatorExpression)(object)expr;
                    // Each element must be a binary expression whose first operand wraps a pin
                    // token and whose last operand wraps a reserved word; a wrong shape is
                    // reported for that element alone and the loop goes on with the next element.
                    PrimitiveExpression pinExpr = ((object)binaryOper.Expressions.First()) as PrimitiveExpression;
                    IExpression onoff = binaryOper.Expressions.Last();
                    if ( pinExpr == null )
                    {
                        context.AddError( ((Node)binaryOper).Location, QCodeErrorId.ERR_INVALID_STATEMENT );
                        continue;
                    }
                    PinToken pin = pinExpr.InnerToken as PinToken;
                    if ( pin == null )
                    {
                        context.AddError( ((Node)binaryOper).Location, QCodeErrorId.ERR_INVALID_STATEMENT );
                        continue;
                    }


                    if ( !( onoff is PrimitiveExpression ) )
                    {
                        context.AddError( ((IElement)onoff).Location, QCodeErrorId.ERR_INVALID_STATEMENT );
                        continue;
                    }
                    IElement elm = ((PrimitiveExpression)onoff).InnerToken;
                    if ( !( elm is ReservedWordToken ) )
                    {
                        context.AddError( elm.Location, QCodeErrorId.ERR_INVALID_STATEMENT );
                        continue;
                    }

                    var pin21 = PinName.Get(pin.Port, pin.Feet);
                    if ( dic.ContainsKey(pin21) )
                    {
                        context.AddError(dic[pin21], QCodeErrorId.ERR_DUPLICATED_PIN, pin21);
                        context.AddError(pin.Location, QCodeErrorId.ERR_DUPLICATED_PIN, pin21);
                    }

                    switch (((ReservedWordToken)elm).Id)
                    {
                        case ReservedWordId.ON:
                            this.mapping.SetPullHighResistor(pin21, Quaneno.Core.PullHighR.NOUSE);
                            break;
                        case ReservedWordId.OFF:
                            this.mapping.SetPullHighResistor(pin21, Quaneno.Core.PullHighR.USE);
                            break;
                        default:
                            context.AddError(elm.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                            // This continue applies to the foreach, so an element with a word
                            // other than ON or OFF is not recorded in dic.
                            continue;
                    }

                    dic[pin21] = pin.Location;
                }
                // The statement is recorded even when some elements failed, so a later pull-high
                // statement is still rejected by the check at the top.
                this.mapping.SetStatementNode(NY45IoStatementType.IO_INPUT_RESISTOR, assignStmt);
            }
        }

        /// <summary>
        /// Builds one pin's PinIOSetting from an array of key and value cells. The first malformed
        /// cell returns at once, so neither the pin nor the statement is registered. Cells with a
        /// known key but an unknown value only add an error, and the remaining cells are still
        /// applied.
        /// </summary>
        private void buildPinSetting(BuildContext context, PinToken targetPin, ExpressionAssignStatement assignStmt)
        {
            ArrayExpression expr = assignStmt.Expression as ArrayExpression;
            if (expr == null)
            {
                context.AddError(((Node)assignStmt).Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                return;
            }

            PinIOSetting setting = new PinIOSetting();
            foreach (IExpression o in expr.Expressions)
            {
                BinaryOperatorExpression cell = o as BinaryOperatorExpression;
                if (cell == null)
                {
                    context.AddError(o.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                    return;
                }

                // ope1 is the first reserved word under the left operand and ope2 the last under
                // the right; for a cell with TRIG on the left and HIGH on the right, ope1.Id is
                // TRIG and ope2.Id HIGH, so processTrigger sets HighTrigger to true.
                var ope1 = (from ex in cell.Expressions.First().Children.OfType<ReservedWordToken>()
                    select ex).FirstOrDefault();
                var ope2 = (from ex in cell.Expressions.Last().Children.OfType<ReservedWordToken>()
                    select ex).LastOrDefault();
                if (ope1 == null || ope2 == null)
                {
                    context.AddError(o.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                    return;
                }

                switch(ope1.Id)
                {
                    // INPUT系指定
                    case ReservedWordId.INPUT:
                        // An INPUT key only checks that its value is TYPE; it changes nothing in
                        // the setting.
                        if(ope2.Id != ReservedWordId.TYPE)
                        {
                            context.AddError(o.Location, QCodeErrorId.ERR_INVALID_SYMBOL_COMBINATION, ope1.OriginalText, ope2.OriginalText);
                        }
                        break;

                    // IN/OUT
                    case ReservedWordId.IO:
                        // IN and OUT add the target pin to the direction lists, and any other
                        // value falls through with no error.
                        switch (ope2.Id)
                        {
                        // 入力
                        case ReservedWordId.IN:
                            this.inputPins.Add(PinName.Get(targetPin.Port, targetPin.Feet));
                            break;

                        // 出力
                        case ReservedWordId.OUT:
                            this.outputPins.Add(PinName.Get(targetPin.Port, targetPin.Feet));
                            break;
                        }
                        break;

                    // INPUT種類指定
                    case ReservedWordId.INT:
                    // INT and INPUT_TYPE share one handler, so both choose the input mode.
                    case ReservedWordId.INPUT_TYPE:
                        this.processInputType(context, targetPin, setting, ope1, ope2);
                        break;

                    // トリガ指定
                    case ReservedWordId.TRIG:
                        this.processTrigger(context, targetPin, setting, ope1, ope2);
                        break;

                    // 出力電流指定
                    case ReservedWordId.CURRENT:
                        this.processCurrent(context, targetPin, setting, ope1, ope2);
                        break;

                    // 初期レベル指定
                    case ReservedWordId.INITIAL:
                        this.processInitial(context, targetPin, setting, ope1, ope2);
                        break;

                    // ビジー指定
                    case ReservedWordId.BUSY:
                        this.processBusy(context, targetPin, setting, ope1, ope2);
                        break;

                    default:
                        context.AddError(o.Location, QCodeErrorId.ERR_INVALID_SYMBOL, ope1.OriginalText);
                        break;
                }
            }

            var pin = PinName.Get(targetPin.Port, targetPin.Feet);
            // A pin counts as taken if it already has a setting or appears as either element of
            // any matrix pair. Only what is already in the mapping is seen, so this catches a pin
            // after a matrix statement that used it, while buildMatrix itself does not look at pin
            // settings.
            if (this.mapping.IsPinSet(pin) ||
                this.mapping.MatrixPins.Any(o => o.Item1 == pin || o.Item2 == pin))
            {
                // 重複定義
                context.AddError(((Node)assignStmt).Children.First().Location, QCodeErrorId.ERR_MULTIPLE_DUFINED);
            }
            else
            {
                this.mapping.AddPinSetting(pin, setting);
            }

            // The statement node is stored under a type derived from the pin, on both the
            // duplicate and the accepted path.
            mapping.SetStatementNode(NY45IoStatementTypeUtil.GetIoStatementType(pin), assignStmt);
        }

        /// <summary>
        /// マトリクス配線指定を構築する
        /// </summary>
        /// <param name="context">ビルドコンテキスト</param>
        /// <param name="prog">プログラム</param>
        /// <param name="assignStmt">代入文</param>
        private void buildMatrix(BuildContext context, QCodeProgramOld prog, ExpressionAssignStatement assignStmt)
        {
            // :=
            BinaryOperatorExpression bExpr = assignStmt.Expression as BinaryOperatorExpression;
            // Matrix wiring must be one binary expression whose operands are the two pin arrays.
            if (bExpr == null)
            {
                context.AddError(((Node)assignStmt).Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                return;
            }

            // FirstOrDefault() gives null when no array is present, so the null check below
            // reports it.
            ArrayExpression lhs = bExpr.Expressions.OfType<ArrayExpression>().FirstOrDefault();
            // With only one array operand, lhs and rhs are the same array; the second loop then
            // finds every pin already in dict, so the output list stays empty.
            ArrayExpression rhs = bExpr.Expressions.OfType<ArrayExpression>().LastOrDefault();
            if (lhs == null || rhs == null)
            {
                context.AddError(((Node)assignStmt).Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                return;
            }

            // dict is shared by both sides, so a pin is kept only where it first appears and
            // repeats are dropped without an error: a left side of A, B, A and a right side of B,
            // C give inputs A, B and outputs C.
            Dictionary<PinName, Quaneno.Core.ITextLocation> dict = new Dictionary<PinName, Quaneno.Core.ITextLocation>();
            var glhs = new List<PinName>();
            var grhs = new List<PinName>();
            //   左辺
            foreach (var e in lhs.Expressions)
            {
                if (!(e is PrimitiveExpression))
                {
                    context.AddError(((IElement)e).Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                    continue;
                }
                var inner = ((PrimitiveExpression)e).InnerToken;

                // getPinName reports its own error and returns null, so a bad entry is only
                // skipped here.
                var pinName = this.getPinName(context, inner);
                if (pinName != null)
                {
                    if ( !dict.ContainsKey(pinName))
                    {
                        glhs.Add(pinName);
                        dict[pinName] = inner.Location;
                    }
                }
            }

            foreach (var e in rhs.Expressions)
            {
                if (!(e is PrimitiveExpression))
                {
                    context.AddError(((IElement)e).Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                    continue;
                }
                var inner = ((PrimitiveExpression)e).InnerToken;

                var pinName = this.getPinName(context, inner);
                if (pinName != null)
                {
                    if (!dict.ContainsKey(pinName))
                    {
                        grhs.Add(pinName);
                        dict[pinName] = inner.Location;
                    }
                }
            }
            // The left side becomes the matrix input pins and the right side the output pins.
            this.mapping.SetMatrixInputPins(glhs);
            this.mapping.SetMatrixOutputPins(grhs);
            this.mapping.SetStatementNode(NY45IoStatementType.IO_MATRIX, assignStmt);
        }

        /// <summary>
        /// Collects pin names from an array; the first element that is not a single value returns
        /// an empty array, discarding pins already gathered, while bad pin tokens are skipped after
        /// getPinName reports them.
        /// </summary>
        private IEnumerable<PinName> getPins(BuildContext context, ArrayExpression expr)
        {
            List<PinName> pins = new List<PinName>();

            foreach (IExpression e in expr.Expressions)
            {
                if (!(e is PrimitiveExpression))
                {
                    context.AddError(((IElement)e).Location, QCodeErrorId.ERR_INVALID_STATEMENT);
                    return new PinName[0];
                }
                var inner = ((PrimitiveExpression)e).InnerToken;

                var pinName = this.getPinName(context, inner);
                if (pinName != null)
                {
                    pins.Add(pinName);
                }
            }

            return pins;
        }

        /// <summary>
        /// Turns a token into a PinName: a pin token uses its port and feet, the GND and VDD words
        /// map to fixed names, another reserved word gives ERR_INVALID_PORT_FORMAT with the token's
        /// text, and any other token ERR_INVALID_STATEMENT. Null always means an error was already
        /// added.
        /// </summary>
        private PinName getPinName(BuildContext context, IElement token)
        {
            if (token is PinToken)
            {
                var pinToken = (PinToken)token;
                return PinName.Get(pinToken.Port, pinToken.Feet);
            }
            else if (token is ReservedWordToken)
            {
                var word = ((ReservedWordToken)token).Id;
                switch (word)
                {
                    case ReservedWordId.GND:
                        return PinName.GND;
                    case ReservedWordId.VDD:
                        return PinName.VDD;
                }
                context.AddError(token.Location, QCodeErrorId.ERR_INVALID_PORT_FORMAT, ((object)token).ToString());
                return null;
            }

            context.AddError(token.Location, QCodeErrorId.ERR_INVALID_STATEMENT);
            return null;
        }

        /// <summary>
        /// Sets the input mode from the value word; an unknown value reports both words and leaves
        /// the mode as it was.
        /// </summary>
        private void processInputType(BuildContext context, PinToken targetPin, PinIOSetting setting, ReservedWordToken op1, ReservedWordToken op2)
        {
            switch (op2.Id)
            {
                case ReservedWordId.CMOS:
                    setting.InputMode = PinInputMode.CMOS;
                    break;

                case ReservedWordId.SCHMITT:
                    setting.InputMode = PinInputMode.SCHMITT;
                    break;
                case ReservedWordId.LTT:
                    setting.InputMode = PinInputMode.LTT;
                    break;
                case ReservedWordId.TTL:
                    setting.InputMode = PinInputMode.TTL;
                    break;
                case ReservedWordId.PULL_HIGH:
                    setting.InputMode = PinInputMode.PULLHIGH;
                    break;
                default:
                    context.AddError(op2.Location, QCodeErrorId.ERR_INVALID_OPTION_VALUE, op1.OriginalText, op2.OriginalText);
                    break;
            }
        }

        /// <summary>
        /// HIGH sets HighTrigger to true and LOW to false; any other word leaves it unchanged.
        /// </summary>
        private void processTrigger(BuildContext context, PinToken targetPin, PinIOSetting setting, ReservedWordToken op1, ReservedWordToken op2)
        {
            switch(op2.Id)
            {
                case ReservedWordId.HIGH:
                    setting.HighTrigger = true;
                    break;
                case ReservedWordId.LOW:
                    setting.HighTrigger = false;
                    break;
                default:
                    context.AddError(op2.Location, QCodeErrorId.ERR_INVALID_OPTION_VALUE, op1.OriginalText, op2.OriginalText);
                    break;
            }
        }

        /// <summary>
        /// Chooses the output mode; the NY55APN step in Build later changes only modes that were
        /// not set explicitly.
        /// </summary>
        private void processCurrent(BuildContext context, PinToken targetPin, PinIOSetting setting, ReservedWordToken op1, ReservedWordToken op2)
        {
            switch (op2.Id)
            {
                case ReservedWordId.CMOS:
                    setting.OutputMode = PinOutputMode.CMOS;
                    break;
                case ReservedWordId.NCH:
                    setting.OutputMode = PinOutputMode.Nch;
                    break;
                case ReservedWordId.NORMAL:
                    setting.OutputMode = PinOutputMode.NORMAL;
                    break;
                default:
                    context.AddError(op2.Location, QCodeErrorId.ERR_INVALID_OPTION_VALUE, op1.OriginalText, op2.OriginalText);
                    break;
            }
        }

        /// <summary>
        /// Maps HIGH and LOW to the matching OutputInitial level.
        /// </summary>
        private void processInitial(BuildContext context, PinToken targetPin, PinIOSetting setting, ReservedWordToken op1, ReservedWordToken op2)
        {
            switch (op2.Id)
            {
                case ReservedWordId.HIGH:
                    setting.OutputInitState = Quaneno.Core.OutputInitial.HIGH_LEVEL;
                    break;
                case ReservedWordId.LOW:
                    setting.OutputInitState = Quaneno.Core.OutputInitial.LOW_LEVEL;
                    break;
                default:
                    context.AddError(op2.Location, QCodeErrorId.ERR_INVALID_OPTION_VALUE, op1.OriginalText, op2.OriginalText);
                    break;
            }

        }

        /// <summary>
        /// The flag is the inverse of the word: LOW sets OutputBusyLow to true and HIGH sets it to
        /// false.
        /// </summary>
        private void processBusy(BuildContext context, PinToken targetPin, PinIOSetting setting, ReservedWordToken op1, ReservedWordToken op2)
        {
            switch (op2.Id)
            {
                case ReservedWordId.HIGH:
                    setting.OutputBusyLow = false;
                    break;
                case ReservedWordId.LOW:
                    setting.OutputBusyLow = true;
                    break;
                default:
                    context.AddError(op2.Location, QCodeErrorId.ERR_INVALID_OPTION_VALUE, op1.OriginalText, op2.OriginalText);
                    break;
            }

        }
    }
}
