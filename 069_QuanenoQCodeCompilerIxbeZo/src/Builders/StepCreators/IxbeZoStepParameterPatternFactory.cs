/*
 * Maps each IxbeZo command keyword to an ArgPattern, a list of argument forms that turn the
 * command's argument expressions into a step. The constructor runs the register groups once, and
 * each group calls Register with a keyword and its pattern. Later, CreateStep on the registered
 * pattern tries the forms in the order they were added and returns the first step made, or null
 * when none fits. CreateErrorStep builds a syntax error step from the keyword and the accepted
 * form texts. The forms share small helpers that read names, operands, register tuples and times
 * from the argument list, each returning null as the sign that a form does not fit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using IExpression = Quaneno.QCode.Syntax.IExpression;
using INode = Quaneno.QCode.Syntax.INode;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders.StepCreators
{
    /// <summary>
    /// The IxbeZo command table: the argument pattern of every command keyword the chip runs,
    /// each giving the IxbeZo step of the command. Arguments that fit none of a command's forms
    /// give a syntax error step listing the accepted forms. Keywords not registered here are left
    /// to the next step handler (unknown commands, assignments, ...).
    /// </summary>
    internal class IxbeZoStepParameterPatternFactory : StepParameterPatternFactory
    {
        public IxbeZoStepParameterPatternFactory()
        {
            registerControl();
            registerPlay();
            registerThreads();
            registerTiming();
            registerBus();
            registerIoExpander();
            registerMisc();
        }

        public override IQCodeStep CreateErrorStep(ReservedWordToken reservedWord, CommandStep cmd, IEnumerable<string> acceptFormats)
        {
            // Each accepted form is prefixed with the keyword as the script wrote it, and an empty
            // form stands for the bare keyword. For Delay, the list ["time"] gives "Delay time";
            // for StopV, ["", "channel"] gives "StopV" and "StopV channel". A null list gives no
            // forms.
            var accepts = (acceptFormats ?? Enumerable.Empty<string>())
                .Select(o => string.IsNullOrEmpty(o) ? reservedWord.OriginalText : reservedWord.OriginalText + " " + o)
                .ToList();
            return new StepErrorSyntax(cmd, accepts);
        }

        // ------------------------------------------------------------------ registration

        private void noArg<T>(params ReservedWordId[] keywords) where T : IQCodeStep, new()
        {
            // Each keyword gets one empty form that makes a new step only when no argument is
            // given; any argument leaves the form unmatched.
            foreach (var k in keywords)
                Register(k, new ArgPattern().Form("", a => a.Count == 0 ? (IQCodeStep)new T() : null));
        }

        private void registerControl()
        {
            noArg<StepSystemFunctionEnd>(ReservedWordId.END);
            noArg<StepBreakFG>(ReservedWordId.BREAKFG);
            noArg<StepSystemFunctionStopAllPath>(ReservedWordId.STOP);
            noArg<StepSystemFunctionStopFg>(ReservedWordId.STOPFG);
            noArg<StepSystemFunctionStopBg>(ReservedWordId.STOPBG);
            noArg<StepSystemFunctionStopBg1>(ReservedWordId.STOPBG1);
            noArg<StepSystemFunctionStopBg2>(ReservedWordId.STOPBG2);
            noArg<StepSystemFunctionClearWDT>(ReservedWordId.WDTCLEAR);
            noArg<StepSystemFunctionKeyCLR>(ReservedWordId.KEY_CLR);
            noArg<StepKeyOn>(ReservedWordId.KEY_ON);
            noArg<StepKeyOff>(ReservedWordId.KEY_OFF);
            noArg<StepSystemFunctionIntOn>(ReservedWordId.INTON);
            noArg<StepSystemFunctionIntOff>(ReservedWordId.INTOFF);
            noArg<StepSystemFunctionIntRet>(ReservedWordId.INTRET);
            noArg<StepSystemFunctionAudioOn>(ReservedWordId.AUDIO_ON);
            noArg<StepSystemFunctionAudioOff>(ReservedWordId.AUDIO_OFF);
            noArg<StepSystemFunctionDynamicOn>(ReservedWordId.DYNAMIC_ON);
            noArg<StepSystemFunctionDynamicOff>(ReservedWordId.DYNAMIC_OFF);
            noArg<StepSystemFunctionRampUp>(ReservedWordId.RAMPUP);
            noArg<StepSystemFunctionRampDown>(ReservedWordId.RAMPDN);
            noArg<StepSystemFunctionPauseDown>(ReservedWordId.PAUSEDOWN);
            noArg<StepSystemFunctionResumeUp>(ReservedWordId.RESUMEUP);
            noArg<StepSystemFunctionVolMax>(ReservedWordId.VOL_MAX);
            noArg<StepSystemFunctionVolMin>(ReservedWordId.VOL_MIN);
            noArg<StepSystemFunctionSlow>(ReservedWordId.SLOW);
            noArg<StepSystemFunctionSlowOff>(ReservedWordId.SLOW_OFF);
            noArg<StepSystemFunctionTmrOff>(ReservedWordId.TMR_OFF);
            noArg<StepRfcOn>(ReservedWordId.RFC_ON);
            noArg<StepRfcOff>(ReservedWordId.RFC_OFF);

            // "Label name": a jump target inside the path.
            Register(ReservedWordId.LABEL, new ArgPattern().Form("id", a =>
            {
                // Name refuses numbers, times and pins, so "Label 5" fits no form.
                var name = Name(a, 0);
                if (a.Count != 1 || name == null) return null;
                return new StepSystemFunctionLabel { Label = name.OriginalText };
            }));

            // "Int interval": the interrupt period in seconds (or ms with a unit).
            Register(ReservedWordId.INT, new ArgPattern().Form("time", a =>
            {
                double ms;
                // Example: "Int 500" holds a plain number, read as 500 ms, and gives an interval
                // of 0.5 seconds; a time token is converted through its TimeInMs.
                if (a.Count != 1 || !TryTimeInMs(a[0], out ms)) return null;
                return new StepSystemFunctionInt { Interval = (float)(ms / 1000.0) };
            }));

            Register(ReservedWordId.AUDIOMODE, new ArgPattern().Form("keyword", a =>
            {
                var name = Name(a, 0);
                if (a.Count != 1 || name == null) return null;
                // The mode word is passed as written to the voice output conversion, and the step
                // keeps the argument's location.
                var mode = StepCreatorUtil.ConvertToVoiceOutput(name.OriginalText);
                return new StepSystemFunctionAudioMode { AudioMode = mode, Location = a[0].Location };
            }));
        }

        private void registerPlay()
        {
            Register(ReservedWordId.PLAYV, new PlayVCommandArgPattern(false));
            Register(ReservedWordId.PLAYVS, new PlayVCommandArgPattern(true));
            Register(ReservedWordId.PLAYPWM, new PlayPWMCommandArgPattern(false));
            Register(ReservedWordId.PLAYPWMS, new PlayPWMCommandArgPattern(true));
            // These two keywords use a CreatorPattern around a creator instead of an ArgPattern,
            // with the accepted form given as text.
            Register(ReservedWordId.PWM_OUT, new CreatorPattern(new PwmOutCreator(), "pin, duty[, time][, type]"));
            Register(ReservedWordId.PWM_OUTS, new CreatorPattern(new PwmOutCreator(), "pin, duty[, time][, type]"));

            // "PlayS sentence"
            Register(ReservedWordId.PLAYS, new ArgPattern().Form("id", a =>
            {
                var name = Name(a, 0);
                if (a.Count != 1 || name == null) return null;
                // Only the sentence name is kept; nothing in this form checks that the sentence
                // exists.
                return new StepSystemFunctionPlayS { SentenceName = name.OriginalText };
            }));

            // "PlayM melody" or "PlayM reg[:reg...][++]" (the melody index in registers).
            Register(ReservedWordId.PLAYM, playM(false));
            // playM's first form takes a melody name. A reserved word is refused there, and
            // everything else falls through to the register form.
            Register(ReservedWordId.PLAYMS, playM(true));

            // "PlayA [channel,] action"
            Register(ReservedWordId.PLAYA, playA(false));
            Register(ReservedWordId.PLAYAS, playA(true));

            // channel registers two forms, no argument or one channel; the lambda writes the
            // converted channel into the step's Channel.
            channel<StepStopA>(ReservedWordId.STOPA, (s, ch) => s.Channel = ch);
            channel<StepPauseA>(ReservedWordId.PAUSEA, (s, ch) => s.Channel = ch);
            channel<StepResumeA>(ReservedWordId.RESUMEA, (s, ch) => s.Channel = ch);
            channel<StepWaitAN>(ReservedWordId.WAITAN, (s, ch) => s.Channel = ch);
            channel<StepSystemFunctionMuteOn>(ReservedWordId.MUTEON, (s, ch) => s.Channel = ch);
            channel<StepSystemFunctionMuteOff>(ReservedWordId.MUTEOFF, (s, ch) => s.Channel = ch);

            // The voice channel commands: "StopV [ch]" or "StopV0".."StopV7".
            voiceChannel<StepSystemFunctionStopVn>((s, ch) => s.Channel = ch, ReservedWordId.STOPV,
                ReservedWordId.STOPV0, ReservedWordId.STOPV1, ReservedWordId.STOPV2, ReservedWordId.STOPV3,
                ReservedWordId.STOPV4, ReservedWordId.STOPV5, ReservedWordId.STOPV6, ReservedWordId.STOPV7);
            // PauseV0 to PauseV7 have their channel fixed by the keyword, while PauseV alone takes
            // an optional channel argument.
            voiceChannel<StepSystemFunctionPauseVn>((s, ch) => s.Channel = ch, ReservedWordId.PAUSEV,
                ReservedWordId.PAUSEV0, ReservedWordId.PAUSEV1, ReservedWordId.PAUSEV2, ReservedWordId.PAUSEV3,
                ReservedWordId.PAUSEV4, ReservedWordId.PAUSEV5, ReservedWordId.PAUSEV6, ReservedWordId.PAUSEV7);
            voiceChannel<StepSystemFunctionResumeVn>((s, ch) => s.Channel = ch, ReservedWordId.RESUMEV,
                ReservedWordId.RESUMEV0, ReservedWordId.RESUMEV1, ReservedWordId.RESUMEV2, ReservedWordId.RESUMEV3,
                ReservedWordId.RESUMEV4, ReservedWordId.RESUMEV5, ReservedWordId.RESUMEV6, ReservedWordId.RESUMEV7);
            // WAITVN ends in a letter, so it only gets the optional-channel forms.
            voiceChannel<StepSystemFunctionWaitVN>((s, ch) => s.Channel = ch, ReservedWordId.WAITVN);

            noArg<StepSystemFunctionPauseM>(ReservedWordId.PAUSEM);
            noArg<StepSystemFunctionResumeM>(ReservedWordId.RESUMEM);
            noArg<StepSystemFunctionWaitMN>(ReservedWordId.WAITMN);
            // StopM takes an optional thread operand like the thread commands, while PauseM,
            // ResumeM and WaitMN take no argument.
            thread<StepSystemFunctionStopM>(ReservedWordId.STOPM, (s, t) => s.Thread = t);

            noArg<StepSystemFunctionSingleNoteOn>(ReservedWordId.OKON_ON);
            noArg<StepSystemFunctionSingleNoteOff>(ReservedWordId.OKON_OFF);
            noArg<StepSystemFunctionSinglePlay>(ReservedWordId.OKON_PLAY);
            noArg<StepOkonSustainOn>(ReservedWordId.OKON_SUSTAIN_ON);
            noArg<StepOkonSustainOff>(ReservedWordId.OKON_SUSTAIN_OFF);
            noArg<StepOkonSustainEnd>(ReservedWordId.OKON_SUSTAIN_END);

            // The PWM IO controls: no argument for all PWM IO pins, or the pin / channel.
            pwmControl<StepHoldPWM>(ReservedWordId.HOLDPWM, (s, pin, ch) => { s.Channel = ch ?? pin; s.AllPio = pin == null && ch == null; });
            // Unlike HoldPWM above, which keeps one operand in Channel (the channel, or else the
            // pin), these steps keep pin and channel apart. With no argument both are null and
            // AllPio is set.
            pwmControl<StepSystemFunctionPausePWM>(ReservedWordId.PAUSE_PWM, (s, pin, ch) => { s.Pin = pin; s.Channel = ch; s.AllPio = pin == null && ch == null; });
            pwmControl<StepSystemFunctionResumePWM>(ReservedWordId.RESUME_PWM, (s, pin, ch) => { s.Pin = pin; s.Channel = ch; s.AllPio = pin == null && ch == null; });
            pwmControl<StepSystemFunctionStopPWM>(ReservedWordId.STOP_PWM, (s, pin, ch) => { s.Pin = pin; s.Channel = ch; s.AllPio = pin == null && ch == null; });
            pwmControl<StepSystemFunctionWaitPN>(ReservedWordId.WAITPN, (s, pin, ch) => { s.Pin = pin; s.Channel = ch; s.AllPio = pin == null && ch == null; });

            Register(ReservedWordId.MIDI_PITCH, new ArgPattern().Form("signed number", a =>
            {
                // Any single argument that forms an operand is taken as the semitone.
                var op = a.Count == 1 ? a[0].CreateOperand() : null;
                return op == null ? null : new StepMidiPitch { Semitone = op };
            }));

            Register(ReservedWordId.TEMPORST, new ArgPattern().Form("number", a =>
            {
                int value;
                // TempoRst needs exactly one argument that converts to an integer.
                if (a.Count != 1 || !StepCreatorUtil.TryConvertToInt(a[0], out value)) return null;
                return new StepSystemFunctionTempoRst { Data = value };
            }));
        }

        private void registerThreads()
        {
            // "Pause [thread]": 0 foreground, 1 and 2 the backgrounds.
            thread<StepSystemFunctionPause>(ReservedWordId.PAUSE, (s, t) => s.Thread = t);
            // Each thread command takes no argument or one operand, which is stored in the step's
            // Thread as written.
            thread<StepSystemFunctionResume>(ReservedWordId.RESUME, (s, t) => s.Thread = t);
            thread<StepSystemFunctionPauseD>(ReservedWordId.PAUSED, (s, t) => s.Thread = t);
            thread<StepSystemFunctionResumeD>(ReservedWordId.RESUMED, (s, t) => s.Thread = t);
            thread<StepSystemFunctionStopD>(ReservedWordId.STOPD, (s, t) => s.Thread = t);
            thread<StepSystemFunctionWaitDN>(ReservedWordId.WAITDN, (s, t) => s.Thread = t);
        }

        private void registerTiming()
        {
            // "Delay time": a time in ms (a unit may be written), or a register holding it.
            Register(ReservedWordId.DELAY, new ArgPattern()
                .Form("time", a =>
                {
                    double ms;
                    if (a.Count != 1 || !TryTimeInMs(a[0], out ms)) return null;
                    // The ms value is rounded to a whole number, so 2.6 becomes 3, and it is
                    // stored as a numeric operand at the argument's location.
                    return new StepSystemFunctionDelay { Time = new Operand((int)Math.Round(ms)) { Location = a[0].Location } };
                }));

            Register(ReservedWordId.SDELAY, new ArgPattern().Form("time", a =>
            {
                double ms;
                if (a.Count != 1 || !TryTimeInMs(a[0], out ms)) return null;
                // SDelay keeps the rounded ms as a plain int rather than as an operand.
                return new StepSystemFunctionSDelay { Time = (int)Math.Round(ms) };
            }));

            // Each debounce keyword takes one time, stored in microseconds: "DebounceTime 8" is a
            // plain number read as 8 ms and stored as 8000.
            timeInUs<StepDebounceTime>(ReservedWordId.DEBOUNCETIME, (s, us) => s.TimeInUs = us);
            timeInUs<StepDirectDebounceTime>(ReservedWordId.DIRECT_DEBOUNCETIME, (s, us) => s.TimeInUs = us);
            timeInUs<StepMatrixDebounceTime>(ReservedWordId.MATRIX_DEBOUNCETIME, (s, us) => s.TimeInUs = us);

            // "TMR_On timer, time": a named timer and its period.
            Register(ReservedWordId.TMR_ON, new ArgPattern().Form("id, time", a =>
            {
                var name = Name(a, 0);
                double us;
                // The timer must be a name token and the period a time; a plain number counts as
                // ms, so "TMR_On t, 2" gives 2000 µs.
                if (a.Count != 2 || name == null || !TryTimeInUs(a[1], out us)) return null;
                return new StepSystemFunctionTmrOn
                {
                    Timer = new NameModel(name.OriginalText, name.Location),
                    TimeInUs = new NumberModel((int)Math.Round(us), a[1].Location)
                };
            }));
        }

        private void registerBus()
        {
            noArg<StepI2cStop>(ReservedWordId.I2C_STOP);
            noArg<StepI2cMReadAck>(ReservedWordId.I2C_MREADACK);
            noArg<StepI2cMReadNAck>(ReservedWordId.I2C_MREADNACK);
            noArg<StepUartTxWaitN>(ReservedWordId.UART_TX_WAITN);
            noArg<StepSystemFunctionScRxOn>(ReservedWordId.SC_RX_ON);
            noArg<StepSystemFunctionScRxOff>(ReservedWordId.SC_RX_OFF);

            // "I2C_Start R" or "I2C_Start W".
            Register(ReservedWordId.I2C_START, new ArgPattern().Form("R | W", a =>
            {
                // The direction must be a name token, so R and W are read as words; the comparison
                // ignores case and surrounding spaces.
                var word = a.Count == 1 ? Name(a, 0) : null;
                if (word == null) return null;
                var text = word.OriginalText.Trim().ToUpperInvariant();
                if (text != "R" && text != "W") return null;
                // IsRead keeps the written text and location, along with true for R and false for
                // W.
                return new StepI2cStart { IsRead = new BooleanModel(text == "R", word.Location, word.OriginalText) };
            }));

            // "UART_TX value" or "UART_TX reg[:reg]" (high part first).
            Register(ReservedWordId.UART_TX, new ArgPattern().Form("number | reg[:reg]", a =>
            {
                // Register tuples are flattened into the operand list, so "UART_TX a:b" gives a
                // then b. An empty argument list gives no operands and fits no form.
                var ops = Operands(a);
                if (ops == null || ops.Count == 0) return null;
                var step = new StepUartTx();
                step.OperandsHighToLow.AddRange(ops);
                return step;
            }));

            // "IR_TX value" or "IR_TX reg[:reg]".
            Register(ReservedWordId.IR_TX, new ArgPattern().Form("number | reg[:reg]", a =>
            {
                var ops = Operands(a);
                if (ops == null || ops.Count == 0) return null;
                var step = new StepIrTxOps();
                // IR_TX adds the operands one by one, in the written order.
                foreach (var op in ops) step.Add(op);
                return step;
            }));
        }

        private void registerIoExpander()
        {
            // The key commands of the expander take one operand as the expander id.
            expId<StepIoExpKeyOn>(ReservedWordId.IOEXP_KEY_ON, (s, id) => s.ExpId = id);
            expId<StepIoExpKeyOff>(ReservedWordId.IOEXP_KEY_OFF, (s, id) => s.ExpId = id);
            expId<StepIoExpKeyClr>(ReservedWordId.IOEXP_KEY_CLR, (s, id) => s.ExpId = id);

            // "IoExp_ReadSN exp, reg[, reg...]" (low to high).
            Register(ReservedWordId.IOEXP_READSN, new ArgPattern().Form("number, reg[, reg...]", a =>
            {
                var ops = Operands(a);
                // After flattening, the first operand is the expander id and the rest, at least
                // one, are the result registers: "IoExp_ReadSN 0, a:b" gives id 0 and registers a,
                // b.
                if (ops == null || ops.Count < 2) return null;
                var step = new StepIoExpReadSN { ExpId = ops[0] };
                step.OpLowToHigh.AddRange(ops.Skip(1));
                return step;
            }));

            // "IoExp_ReadInfo exp, body, function, firmware version".
            Register(ReservedWordId.IOEXP_READINFO, new ArgPattern().Form("number, reg, reg, reg", a =>
            {
                var ops = Operands(a);
                // Exactly four operands are needed after flattening, so a register tuple also
                // counts its parts.
                if (ops == null || ops.Count != 4) return null;
                return new StepIoExpReadInfo { ExpId = ops[0], Body = ops[1], Func = ops[2], FwVer = ops[3] };
            }));

            // "IoExp_SetInputFloating port, mask".
            Register(ReservedWordId.IOEXP_SET_INPUT_FLOATING, new ArgPattern().Form("port, number", a =>
            {
                var ops = Operands(a);
                if (ops == null || ops.Count != 2) return null;
                // Port and mask are each one operand, in that order.
                return new StepIoExpSetInputFloating { Port = ops[0], Data = ops[1] };
            }));
        }

        private void registerMisc()
        {
            noArg<StepQfidOn>(ReservedWordId.QFID_ON);
            noArg<StepQfidOff>(ReservedWordId.QFID_OFF);
            noArg<StepQfidSlowOn>(ReservedWordId.QFID_SLOW_ON);
            noArg<StepQfidSlowOff>(ReservedWordId.QFID_SLOW_OFF);

            // "QFID_TagInput tag, result".
            Register(ReservedWordId.QFID_TAGINPUT, new ArgPattern().Form("number, reg", a =>
            {
                var ops = Operands(a);
                if (ops == null || ops.Count != 2) return null;
                // The tag comes first, then the register that takes the result.
                return new StepQfidTagInput { Tag = ops[0], Result = ops[1] };
            }));

            Register(ReservedWordId.RFC_LEVEL, new ArgPattern().Form("reg", a =>
            {
                // Any single argument that forms an operand is taken as the level register.
                var op = a.Count == 1 ? a[0].CreateOperand() : null;
                return op == null ? null : new StepSystemFunctionRfcLevel { Operand = op };
            }));

            // "ReadChannel regL, regH".
            Register(ReservedWordId.READCHANNEL, new ArgPattern().Form("reg, reg", a =>
            {
                var ops = Operands(a);
                if (ops == null || ops.Count != 2) return null;
                return new StepSystemFunctionReadChannel { OpL = ops[0], OpH = ops[1] };
            }));

            // "ReadRollingCode reg, reg, reg, reg, reg".
            Register(ReservedWordId.READROLLINGCODE, new ArgPattern().Form("reg, reg, reg, reg, reg", a =>
            {
                var ops = Operands(a);
                // The five registers are counted after flattening, so a tuple can fill several of
                // them.
                if (ops == null || ops.Count != 5) return null;
                return new StepSystemFunctionReadRollingCode { Op1 = ops[0], Op2 = ops[1], Op3 = ops[2], Op4 = ops[3], Op5 = ops[4] };
            }));

            // "ReadTempo reg" or "ReadTempo regH:regL".
            Register(ReservedWordId.READTEMPO, new ArgPattern().Form("reg | reg:reg", a =>
            {
                var ops = Operands(a);
                if (ops == null) return null;
                // The register count selects the step: one register gives the 8-bit form, and two
                // (written "a:b" or "a, b") give the pair with the high register first.
                if (ops.Count == 1) return new StepSystemFunctionReadTempoRegister8 { Op = ops[0] };
                if (ops.Count == 2) return new StepSystemFunctionReadTempoRegisterPair { OpH = ops[0], OpL = ops[1] };
                return null;
            }));
        }

        // ------------------------------------------------------------------ argument forms

        private ArgPattern playM(bool sMode)
        {
            return new ArgPattern()
                .Form("id", a =>
                {
                    var name = a.Count == 1 ? Name(a, 0) : null;
                    // A reserved word is refused here so that it is never taken as a melody name.
                    if (name == null || name is ReservedWordToken) return null;
                    return new StepSystemFunctionPlayM(sMode) { MelodyName = name.OriginalText };
                })
                .Form("reg[:reg...][++]", a =>
                {
                    if (a.Count != 1) return null;
                    // A trailing ++ is the Increment unary wrapped around the registers; it is
                    // stripped here and recorded as AutoIncrement.
                    var inc = a[0] is UnaryOperatorExpression && ((UnaryOperatorExpression)a[0]).Id == OperatorId.Increment;
                    var target = inc ? ((UnaryOperatorExpression)a[0]).Expression : a[0];
                    var ops = RegTuple(target);
                    if (ops == null || ops.Count == 0 || ops.Count > 4) return null;
                    // The index registers are given high to low; the step takes them low first.
                    ops.Reverse();
                    // Example: "PlayM a:b:c++" reads [a, b, c], reverses it to [c, b, a] and gives
                    // Op1 = c, Op2 = b, Op3 = a with AutoIncrement set; unused slots are left
                    // unset.
                    var step = new StepSystemFunctionPlayMR(sMode) { AutoIncrement = inc };
                    if (ops.Count > 0) step.Op1 = ops[0];
                    if (ops.Count > 1) step.Op2 = ops[1];
                    if (ops.Count > 2) step.Op3 = ops[2];
                    if (ops.Count > 3) step.Op4 = ops[3];
                    return step;
                });
        }

        private ArgPattern playA(bool sMode)
        {
            return new ArgPattern()
                .Form("$alias", a =>
                {
                    // A single name is the action alias, played with no explicit channel.
                    var name = a.Count == 1 ? Name(a, 0) : null;
                    if (name == null) return null;
                    return new StepPlayA(sMode) { ActionName = name.OriginalText };
                })
                .Form("channel, $alias", a =>
                {
                    int ch;
                    var name = a.Count == 2 ? Name(a, 1) : null;
                    // The channel comes first and must convert as a channel or number. When the
                    // second argument is a pin, Name refuses it, and the last form is tried
                    // instead.
                    if (name == null || !StepCreatorUtil.TryConvertToInt(a[0], ExpressionStyle.ChannelOrNumber, out ch)) return null;
                    return new StepPlayA(sMode) { ActionName = name.OriginalText, Channel = new Operand(ch) { Location = a[0].Location } };
                })
                .Form("$alias, pin", a =>
                {
                    var name = a.Count == 2 ? Name(a, 0) : null;
                    // The pin may be any operand; this form is reached only when the channel form
                    // did not fit.
                    var pin = a.Count == 2 ? a[1].CreateOperand() : null;
                    if (name == null || pin == null) return null;
                    return new StepPlayA(sMode) { ActionName = name.OriginalText, PinOp = pin };
                });
        }

        private void channel<T>(ReservedWordId keyword, Action<T, Operand> set) where T : IQCodeStep, new()
        {
            Register(keyword, new ArgPattern()
                .Form("", a => a.Count == 0 ? (IQCodeStep)new T() : null)
                .Form("channel", a =>
                {
                    int ch;
                    // The channel is converted to a constant and wrapped as an operand at the
                    // argument's location.
                    if (a.Count != 1 || !StepCreatorUtil.TryConvertToInt(a[0], ExpressionStyle.ChannelOrNumber, out ch)) return null;
                    var step = new T();
                    set(step, new Operand(ch) { Location = a[0].Location });
                    return step;
                }));
        }

        /// <summary>
        /// A digit at the end of the keyword (StopV3) gives the channel; otherwise the channel is
        /// the optional argument.
        /// </summary>
        private void voiceChannel<T>(Action<T, NumberModel> set, params ReservedWordId[] keywords) where T : IQCodeStep, new()
        {
            foreach (var k in keywords)
            {
                // Each pass copies the keyword so that each form's lambda holds its own keyword.
                var keyword = k;
                var name = keyword.ToString();
                // The channel is fixed when the enum name ends with a digit. STOPV3 ends in 3, and
                // its step gets the channel from ConvertToChannel; STOPV ends in a letter and
                // takes the channel as an optional argument.
                var fixedChannel = char.IsDigit(name[name.Length - 1]);
                var pattern = new ArgPattern();
                if (fixedChannel)
                {
                    pattern.Form("", a =>
                    {
                        if (a.Count != 0) return null;
                        var step = new T();
                        set(step, new NumberModel(StepCreatorUtil.ConvertToChannel(keyword), null));
                        return step;
                    });
                }
                else
                {
                    pattern.Form("", a => a.Count == 0 ? (IQCodeStep)new T() : null)
                        .Form("channel", a =>
                        {
                            NumberModel ch;
                            // Here the converted number reaches the setter as a NumberModel, not
                            // as an operand.
                            if (a.Count != 1 || !StepCreatorUtil.TryConvertToInt(a[0], ExpressionStyle.ChannelOrNumber, out ch)) return null;
                            var step = new T();
                            set(step, ch);
                            return step;
                        });
                }
                Register(keyword, pattern);
            }
        }

        private void thread<T>(ReservedWordId keyword, Action<T, Operand> set) where T : IQCodeStep, new()
        {
            Register(keyword, new ArgPattern()
                .Form("", a => a.Count == 0 ? (IQCodeStep)new T() : null)
                .Form("0 | 1 | 2", a =>
                {
                    // The thread form accepts any one operand; its text lists the expected values
                    // 0, 1 and 2.
                    var op = a.Count == 1 ? a[0].CreateOperand() : null;
                    if (op == null) return null;
                    var step = new T();
                    set(step, op);
                    return step;
                }));
        }

        private void pwmControl<T>(ReservedWordId keyword, Action<T, Operand, Operand> set) where T : IQCodeStep, new()
        {
            Register(keyword, new ArgPattern()
                .Form("", a =>
                {
                    if (a.Count != 0) return null;
                    var step = new T();
                    set(step, null, null);
                    return step;
                })
                .Form("pin | channel", a =>
                {
                    var op = a.Count == 1 ? a[0].CreateOperand() : null;
                    if (op == null) return null;
                    var step = new T();
                    // The operand type decides the slot: a pin operand goes to the pin, and
                    // anything else goes to the channel.
                    if (op.Type == SymbolType.Pin) set(step, op, null);
                    else set(step, null, op);
                    return step;
                }));
        }

        private void timeInUs<T>(ReservedWordId keyword, Action<T, int> set) where T : IQCodeStep, new()
        {
            Register(keyword, new ArgPattern().Form("time", a =>
            {
                double us;
                if (a.Count != 1 || !TryTimeInUs(a[0], out us)) return null;
                var step = new T();
                set(step, (int)Math.Round(us));
                return step;
            }));
        }

        private void expId<T>(ReservedWordId keyword, Action<T, Operand> set) where T : IQCodeStep, new()
        {
            Register(keyword, new ArgPattern().Form("number", a =>
            {
                var op = a.Count == 1 ? a[0].CreateOperand() : null;
                if (op == null) return null;
                var step = new T();
                set(step, op);
                return step;
            }));
        }

        // ------------------------------------------------------------------ argument helpers

        /// <summary>
        /// The name token of argument i: an identifier, alias, file name or keyword.
        /// </summary>
        private static IToken Name(IList<IExpression> args, int i)
        {
            // An index past the end gives null, so forms can call this before checking the count.
            if (i >= args.Count) return null;
            var primitive = args[i] as PrimitiveExpression;
            var token = primitive == null ? null : primitive.InnerToken as IToken;
            // Numbers, times and pins are not names, so forms asking for a name do not take them
            // and later forms can.
            if (token == null || token is INumberToken || token is ITimeToken || token is PinToken) return null;
            return token;
        }

        /// <summary>
        /// The operands of all arguments, a register tuple (a:b:c) giving its registers in
        /// order; null when one argument is no operand.
        /// </summary>
        private static List<Operand> Operands(IList<IExpression> args)
        {
            var ops = new List<Operand>();
            foreach (var e in args)
            {
                var tuple = RegTuple(e);
                // One argument that is not an operand voids the whole list. An empty argument list
                // gives an empty list, not null, so callers also check the count.
                if (tuple == null) return null;
                ops.AddRange(tuple);
            }
            return ops;
        }

        private static List<Operand> RegTuple(IExpression e)
        {
            if (e is RegTupleExpression)
            {
                var ops = new List<Operand>();
                foreach (var inner in ((INode)e).Children.OfType<IExpression>())
                {
                    var op = inner.CreateOperand();
                    // Each tuple element must form an operand; one that does not voids the tuple.
                    if (op == null) return null;
                    ops.Add(op);
                }
                return ops;
            }
            var single = e.CreateOperand();
            return single == null ? null : new List<Operand> { single };
        }

        private static bool TryTimeInMs(IExpression e, out double ms)
        {
            ms = 0;
            var primitive = e as PrimitiveExpression;
            // A time token is read in ms; otherwise an integer constant counts as ms; anything
            // else fails with 0.
            var time = primitive == null ? null : primitive.InnerToken as ITimeToken;
            if (time != null)
            {
                ms = time.TimeInMs;
                return true;
            }
            int value;
            if (StepCreatorUtil.TryConvertToInt(e, out value))
            {
                ms = value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A time with its unit; a plain number counts as milliseconds.
        /// </summary>
        private static bool TryTimeInUs(IExpression e, out double us)
        {
            us = 0;
            var primitive = e as PrimitiveExpression;
            var time = primitive == null ? null : primitive.InnerToken as ITimeToken;
            if (time != null)
            {
                us = time.TimeInUs;
                return true;
            }
            int value;
            if (StepCreatorUtil.TryConvertToInt(e, out value))
            {
                // A plain number counts as milliseconds: 8 becomes 8000 µs.
                us = value * 1000.0;
                return true;
            }
            return false;
        }

        // ------------------------------------------------------------------ patterns

        /// <summary>
        /// A command's forms, tried in order; the first that makes a step wins.
        /// </summary>
        private class ArgPattern : IArgPattern, ICommandStepCreator
        {
            /// <summary>
            /// Each form pairs its accepted-format text, used in error messages, with the function
            /// that makes a step or returns null.
            /// </summary>
            private readonly List<Tuple<string, Func<IList<IExpression>, IQCodeStep>>> forms = new List<Tuple<string, Func<IList<IExpression>, IQCodeStep>>>();

            public ArgPattern Form(string format, Func<IList<IExpression>, IQCodeStep> create)
            {
                forms.Add(Tuple.Create(format, create));
                // Returning the pattern lets forms be chained at registration.
                return this;
            }

            public IEnumerable<string> AcceptFormats()
            {
                // The format texts come in the order the forms were added, which is also the order
                // in which they are tried.
                return forms.Select(o => o.Item1);
            }

            public ICommandStepCreator GetCreator(ICommandStepParameter parameter)
            {
                // The pattern does its own matching, so it serves as the creator for any
                // parameter.
                return this;
            }

            public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
            {
                // A command with no expressions gets an empty list, so the forms can test Count ==
                // 0 instead of handling null.
                var args = node.Expressions == null ? new List<IExpression>() : node.Expressions.ToList();
                foreach (var form in forms)
                {
                    var step = form.Item2(args);
                    if (step != null)
                    {
                        var s = step as Step;
                        // A step made without its own location gets the command's location; a
                        // location set by the form is kept.
                        if (s != null && (s.Location == null || s.Location == Syntax.Location.NO_LOCATION))
                            s.Location = node.Location;
                        return step;
                    }
                }
                // Null means no form fitted the arguments.
                return null;
            }
        }
    }
}
