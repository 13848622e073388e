/*
 * Builds, once in the constructor, a table that maps each command keyword to an argument pattern,
 * and each pattern turns a command node's argument expressions into a step. An ArgPattern holds
 * small lambdas called forms, tried in order, that build the step directly; a CreatorPattern hands
 * the whole node to a creator object, usually behind a check of argument count and shape made by
 * guarded. Both kinds read the arguments through Arguments and pass any step they make through
 * Placed, so the step carries a location. A pattern returns null when the arguments fit none of
 * its forms, and its AcceptFormats strings are what CreateErrorStep turns into the list of
 * accepted forms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using IExpression = Quaneno.QCode.Syntax.IExpression;
using INode = Quaneno.QCode.Syntax.INode;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators
{
    /// <summary>
    /// The VALRATRA command table: the argument pattern of every command keyword the chip runs,
    /// each giving the VALRATRA step of the command. The commands whose arguments need more than a
    /// line go to the creators of this folder (DelayCreator, PwmOutCreator, the SPI creators, ...);
    /// the others are written here. Arguments that fit none of a command's forms give a syntax
    /// error step listing the accepted forms. Keywords not registered here are left to the next
    /// step handler (unknown commands, assignments, ...).
    /// </summary>
    internal class NY7StepParameterPatternFactory : StepParameterPatternFactory
    {
        /// <summary>
        /// Every keyword's pattern is built here a single time and then reused for every command
        /// with that keyword, so the patterns and the creators they hold must keep no state for
        /// each command.
        /// </summary>
        public NY7StepParameterPatternFactory()
        {
            registerControl();
            registerVoice();
            registerAction();
            registerMelody();
            registerThreads();
            registerTiming();
            registerPwm();
            registerSpi();
            registerMisc();
        }

        public override IQCodeStep CreateErrorStep(ReservedWordToken reservedWord, CommandStep cmd, IEnumerable<string> acceptFormats)
        {
            // A null format list is treated as empty, and an empty format stands for the bare
            // keyword; for StopV with formats "" and "channel" the list becomes "StopV" and "StopV
            // channel", using the keyword as the source wrote it.
            var accepts = (acceptFormats ?? Enumerable.Empty<string>())
                .Select(o => string.IsNullOrEmpty(o) ? reservedWord.OriginalText : reservedWord.OriginalText + " " + o)
                .ToList();
            // The error step takes the location of the whole command, not of any single argument.
            return new StepErrorSyntax(cmd, accepts) { Location = cmd.Location };
        }

        // ------------------------------------------------------------------ registration

        private void registerControl()
        {
            // Each of these keywords has only the empty form, so any argument at all makes the
            // pattern return null.
            noArg<StepSystemFunctionEnd>(ReservedWordId.END);
            noArg<StepSystemFunctionStopAllPath>(ReservedWordId.STOP);
            noArg<StepSystemFunctionStopFg>(ReservedWordId.STOPFG);
            noArg<StepSystemFunctionStopBg>(ReservedWordId.STOPBG);
            noArg<StepSystemFunctionStopBg1>(ReservedWordId.STOPBG1);
            noArg<StepSystemFunctionStopBg2>(ReservedWordId.STOPBG2);
            noArg<StepSystemFunctionClearWDT>(ReservedWordId.WDTCLEAR);
            noArg<StepSystemFunctionKeyCLR>(ReservedWordId.KEY_CLR);
            noArg<StepKeyOn>(ReservedWordId.KEY_ON);
            noArg<StepKeyOff>(ReservedWordId.KEY_OFF);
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
            noArg<StepSystemFunctionNoiseFilterOn>(ReservedWordId.NOISEFILTER_ON);
            noArg<StepSystemFunctionNoiseFilterOff>(ReservedWordId.NOISEFILTER_OFF);
            noArg<StepRfcOn>(ReservedWordId.RFC_ON);
            noArg<StepRfcOff>(ReservedWordId.RFC_OFF);
            noArg<StepSystemFunctionRxOn>(ReservedWordId.IR_RXON);
            noArg<StepSystemFunctionRxOff>(ReservedWordId.IR_RXOFF);

            // "Label name": a jump target inside the path.
            Register(ReservedWordId.LABEL, guarded(new LabelCreator(), "id",
                a => a.Count == 1 && (token(a[0]) is IdentifierToken || token(a[0]) is ReservedWordToken)));

            // "BG path" / "Background path": starts a background path.
            var bg = guarded(new BgCreator(), "path | 1, path | 2, path", a => a.Count == 1 || a.Count == 2);
            // BG and BACKGROUND share one pattern object; the guard checks only that there are one
            // or two arguments and leaves their content to BgCreator.
            Register(ReservedWordId.BG, bg);
            Register(ReservedWordId.BACKGROUND, bg);

            // This single form rejects only a wrong argument count; the argument's text goes as it
            // is to StepCreatorUtil.ConvertToVoiceOutput, which decides the mode.
            Register(ReservedWordId.AUDIOMODE, new ArgPattern().Form("PWM | DAC | PWM+DAC | Push-Pull", a =>
            {
                if (a.Count != 1)
                    return null;
                var text = a[0].ToString();
                var mode = StepCreatorUtil.ConvertToVoiceOutput(text);
                // The step takes the argument's location, so Placed leaves it as it is rather than
                // giving it the command's location.
                return new StepSystemFunctionAudioMode { AudioMode = mode, Location = a[0].Location };
            }));

            // "ChMode n": the channel mode.
            Register(ReservedWordId.CHMODE, guarded(new ChModeCreator(), "number", a => a.Count == 1 && number(a[0]) != null));
        }

        private void registerVoice()
        {
            // The flag is true only for PlayVS; all argument handling for both keywords is inside
            // PlayVCommandArgPattern.
            Register(ReservedWordId.PLAYV, new PlayVCommandArgPattern(false));
            Register(ReservedWordId.PLAYVS, new PlayVCommandArgPattern(true));

            // "StopV [ch]" or "StopV0".."StopV7"; the same for PauseV and ResumeV.
            voiceChannel<StepSystemFunctionStopVn>((s, ch) => s.Channel = ch, ReservedWordId.STOPV,
                ReservedWordId.STOPV0, ReservedWordId.STOPV1, ReservedWordId.STOPV2, ReservedWordId.STOPV3,
                ReservedWordId.STOPV4, ReservedWordId.STOPV5, ReservedWordId.STOPV6, ReservedWordId.STOPV7);
            // Built the same way as StopV: the numbered keywords carry their channel in the name,
            // and the plain keyword takes an optional channel argument.
            voiceChannel<StepSystemFunctionPauseVn>((s, ch) => s.Channel = ch, ReservedWordId.PAUSEV,
                ReservedWordId.PAUSEV0, ReservedWordId.PAUSEV1, ReservedWordId.PAUSEV2, ReservedWordId.PAUSEV3,
                ReservedWordId.PAUSEV4, ReservedWordId.PAUSEV5, ReservedWordId.PAUSEV6, ReservedWordId.PAUSEV7);
            voiceChannel<StepSystemFunctionResumeVn>((s, ch) => s.Channel = ch, ReservedWordId.RESUMEV,
                ReservedWordId.RESUMEV0, ReservedWordId.RESUMEV1, ReservedWordId.RESUMEV2, ReservedWordId.RESUMEV3,
                ReservedWordId.RESUMEV4, ReservedWordId.RESUMEV5, ReservedWordId.RESUMEV6, ReservedWordId.RESUMEV7);

            // "WaitVN" waits on every voice channel, "WaitVN ch" on one.
            Register(ReservedWordId.WAITVN, new ArgPattern()
                .Form("", a => a.Count == 0 ? new StepSystemFunctionWaitVN() : null)
                .Form("channel", a =>
                {
                    // With one argument the empty form has already returned null, so this form is
                    // reached; the channel is kept as a NumberModel here, unlike channel<T>, which
                    // wraps an int in an Operand.
                    NumberModel ch;
                    if (a.Count != 1 || !StepCreatorUtil.TryConvertToInt(a[0], ExpressionStyle.ChannelOrNumber, out ch))
                        return null;
                    return new StepSystemFunctionWaitVNData { Channel = ch };
                }));

            // "PlayS sentence"
            Register(ReservedWordId.PLAYS, new ArgPattern().Form("id", a =>
            {
                // Name rejects numbers, times and pins, so "PlayS 3" makes this form return null,
                // and the command gets an error step.
                var name = a.Count == 1 ? Name(a, 0) : null;
                if (name == null)
                    return null;
                return new StepSystemFunctionPlayS { SentenceName = name.OriginalText };
            }));
            // The flag false means PauseS has no form without arguments, so one thread argument is
            // required.
            thread<StepSystemFunctionPauseS>(ReservedWordId.PAUSES, (s, t) => s.Thread = t, false);
        }

        private void registerAction()
        {
            // The flag is true only for PlayAS.
            Register(ReservedWordId.PLAYA, new PlayACommandArgPattern(false));
            Register(ReservedWordId.PLAYAS, new PlayACommandArgPattern(true));

            // These four action commands take an optional channel; without it the step is made
            // with the channel left unset.
            channel<StepStopA>(ReservedWordId.STOPA, (s, ch) => s.Channel = ch, true);
            channel<StepPauseA>(ReservedWordId.PAUSEA, (s, ch) => s.Channel = ch, true);
            channel<StepResumeA>(ReservedWordId.RESUMEA, (s, ch) => s.Channel = ch, true);
            channel<StepWaitAN>(ReservedWordId.WAITAN, (s, ch) => s.Channel = ch, true);
        }

        private void registerMelody()
        {
            // The melody controls take no arguments.
            noArg<StepSystemFunctionPauseM>(ReservedWordId.PAUSEM);
            noArg<StepSystemFunctionResumeM>(ReservedWordId.RESUMEM);
            noArg<StepSystemFunctionStopM>(ReservedWordId.STOPM);
            noArg<StepSystemFunctionWaitMN>(ReservedWordId.WAITMN);
            noArg<StepStopMNote>(ReservedWordId.STOPMNOTE);
            noArg<StepOkonSustainOn>(ReservedWordId.OKON_SUSTAIN_ON);
            noArg<StepOkonSustainOff>(ReservedWordId.OKON_SUSTAIN_OFF);
            noArg<StepOkonSustainEnd>(ReservedWordId.OKON_SUSTAIN_END);

            // The false flag makes the channel required for MuteOn and MuteOff.
            channel<StepSystemFunctionMuteOn>(ReservedWordId.MUTEON, (s, ch) => s.Channel = ch, false);
            channel<StepSystemFunctionMuteOff>(ReservedWordId.MUTEOFF, (s, ch) => s.Channel = ch, false);

            // "Instrument ch, instrument": the instrument as a number or register(s).
            Register(ReservedWordId.INSTRUMENT, guarded(new InstrumentCreator(), "channel, number | reg[:reg]",
                a => a.Count == 2 && channelNumber(a[0]) && isValue(a[1])));

            // "InstNoteOn instrument, note, velocity[, channel]".
            Register(ReservedWordId.INSTNOTE_ON, guarded(new InstNoteOnCreator(), "instrument, note, velocity[, channel]",
                a => (a.Count == 3 || a.Count == 4) && isValue(a[0]) && token(a[1]) != null && isValue(a[2])
                     && (a.Count == 3 || number(a[3]) != null)));

            // "InstNoteOff channel" or "InstNoteOff note".
            Register(ReservedWordId.INSTNOTE_OFF, new CreatorPattern(new[] { "channel", "note" },
                (k, node, a) =>
                {
                    // Because Arguments gives an empty list when there is no parameter, a count of
                    // one also means node.Parameter is set, which the creators read.
                    if (a.Count != 1)
                        return null;
                    // A number token picks the channel creator; any other single primitive token
                    // picks the note creator; a register tuple or an operator expression has no
                    // token and gives null.
                    if (number(a[0]) != null)
                        return new InstNoteOffChannelCreator().CreateStep(k, node);
                    return token(a[0]) != null ? new InstNoteOffNoteCreator().CreateStep(k, node) : null;
                }));

            // "DrumNoteOn drum, velocity[, channel]" and "DrumNoteOff drum".
            Register(ReservedWordId.DRUMNOTE_ON, guarded(new DrumNoteOnCreator(), "drum, velocity[, channel]",
                a => (a.Count == 2 || a.Count == 3) && isValue(a[0]) && isValue(a[1]) && (a.Count == 2 || number(a[2]) != null)));
            // isValue accepts any primitive or register tuple, so the drum's actual kind is left
            // to DrumNoteOffCreator.
            Register(ReservedWordId.DRUMNOTE_OFF, guarded(new DrumNoteOffCreator(), "drum",
                a => a.Count == 1 && isValue(a[0])));

            // "Gliss note, semitones, time".
            Register(ReservedWordId.GLISS, guarded(new GlissCreator(), "note, semitone, time",
                a => a.Count == 3 && token(a[0]) != null && token(a[2]) is ITimeToken));

            // "TempoRst n".
            Register(ReservedWordId.TEMPORST, new ArgPattern().Form("number", a =>
            {
                // This integer conversion uses no ExpressionStyle, unlike the channel conversions
                // in this class.
                int value;
                if (a.Count != 1 || !StepCreatorUtil.TryConvertToInt(a[0], out value))
                    return null;
                return new StepSystemFunctionTempoRst { Data = value };
            }));

            // "ReadTempo reg" or "ReadTempo regH:regL".
            Register(ReservedWordId.READTEMPO, new ArgPattern().Form("reg | reg:reg", a =>
            {
                // Operands flattens tuples and separate arguments alike, so "ReadTempo r1:r0" and
                // "ReadTempo r1, r0" both give two operands, with the first one taken as the high
                // byte.
                var ops = Operands(a);
                if (ops == null)
                    return null;
                if (ops.Count == 1)
                    return new StepSystemFunctionReadTempoRegister8 { Op = ops[0] };
                if (ops.Count == 2)
                    return new StepSystemFunctionReadTempoRegisterPair { OpH = ops[0], OpL = ops[1] };
                // Three or more registers fit neither step, so they give null.
                return null;
            }));
        }

        private void registerThreads()
        {
            // "Pause [thread]": 0 foreground, 1 and 2 the backgrounds; none is every thread.
            thread<StepSystemFunctionPause>(ReservedWordId.PAUSE, (s, t) => s.Thread = t, true);
            // Resume, StopD and WaitDN also allow no argument; PauseD and ResumeD require a
            // thread.
            thread<StepSystemFunctionResume>(ReservedWordId.RESUME, (s, t) => s.Thread = t, true);
            thread<StepSystemFunctionPauseD>(ReservedWordId.PAUSED, (s, t) => s.Thread = t, false);
            thread<StepSystemFunctionResumeD>(ReservedWordId.RESUMED, (s, t) => s.Thread = t, false);
            thread<StepSystemFunctionStopD>(ReservedWordId.STOPD, (s, t) => s.Thread = t, true);
            thread<StepSystemFunctionWaitDN>(ReservedWordId.WAITDN, (s, t) => s.Thread = t, true);
        }

        private void registerTiming()
        {
            // "Delay time" (a unit may be written; a plain number is seconds) or
            // "Delay reg[:reg[:reg]]" (the time in registers).
            var delay = new DelayCreator();
            // Both creators are made once and shared by every Delay command.
            var delayR = new DelayRCreator();
            Register(ReservedWordId.DELAY, new CreatorPattern(new[] { "time", "reg[:reg[:reg]]" }, (k, node, a) =>
            {
                // Both forms take exactly one argument; a tuple such as r0:r1 counts as one
                // argument.
                if (a.Count != 1)
                    return null;
                var t = token(a[0]);
                // Time, integer and float tokens go to DelayCreator, for example "Delay 0.5s";
                // anything else that is a primitive or a register tuple, for example "Delay
                // r2:r1:r0", goes to DelayRCreator.
                if (t is ITimeToken || t is INumberToken || t is FloatNumberToken)
                    return delay.CreateStep(k, node);
                return isValue(a[0]) ? delayR.CreateStep(k, node) : null;
            }));

            // "SDelay time": the short delay, kept in microseconds.
            Register(ReservedWordId.SDELAY, new ArgPattern().Form("time", a =>
            {
                // Unlike Delay, a plain number here is read by TryTimeInUs, which counts it in
                // microseconds.
                double us;
                if (a.Count != 1 || !TryTimeInUs(a[0], out us))
                    return null;
                // The microseconds are rounded to the nearest integer, so a time giving 2.6 us is
                // stored as 3, and 1.5 ms gives 1500.
                return new StepSystemFunctionSDelay { Time = (int)Math.Round(us) };
            }));

            // One guarded pattern is shared by all three debounce keywords, and it takes a single
            // time, float or NumberToken argument.
            var debounce = guarded(new DebounceTimeCreator(), "time",
                a => a.Count == 1 && (token(a[0]) is ITimeToken || token(a[0]) is FloatNumberToken || token(a[0]) is NumberToken));
            Register(ReservedWordId.DEBOUNCETIME, debounce);
            Register(ReservedWordId.DIRECT_DEBOUNCETIME, debounce);
            Register(ReservedWordId.MATRIX_DEBOUNCETIME, debounce);
        }

        private void registerPwm()
        {
            // "PWMOut pin, duty[, time][, Loop]"; PWMOutS is the form that keeps the thread busy.
            var pwmOut = new PwmOutCreator();
            // The creator is called with PWM0_OUT, not with the keyword as written, so it builds
            // its step as it would for that keyword; PWM_OUTS in the same way passes PWM1_OUT.
            Register(ReservedWordId.PWM_OUT, new CreatorPattern(new[] { "pin, duty[, time][, Loop]" },
                (k, node, a) => a.Count >= 2 && isValue(a[0]) && isValue(a[1]) ? pwmOut.CreateStep(ReservedWordId.PWM0_OUT, node) : null));
            Register(ReservedWordId.PWM_OUTS, new CreatorPattern(new[] { "pin, duty[, time][, Loop]" },
                (k, node, a) => a.Count >= 2 && isValue(a[0]) && isValue(a[1]) ? pwmOut.CreateStep(ReservedWordId.PWM1_OUT, node) : null));

            // The guard checks only for a single primitive or tuple; telling duty, percent and
            // registers apart is left to PwmDutyCreator.
            Register(ReservedWordId.PWM_DUTY, guarded(new PwmDutyCreator(), "duty | duty% | reg[:reg]",
                a => a.Count == 1 && isValue(a[0])));

            // The PWM controls take no arguments.
            noArg<StepSystemFunctionPausePWM>(ReservedWordId.PAUSE_PWM);
            noArg<StepSystemFunctionResumePWM>(ReservedWordId.RESUME_PWM);
            noArg<StepSystemFunctionStopPWM>(ReservedWordId.STOP_PWM);
            noArg<StepSystemFunctionWaitPN>(ReservedWordId.WAITPN);
        }

        private void registerSpi()
        {
            // The flash commands with an optional MISO / MOSI line.
            spiFlash<StepSpiCsOn>(ReservedWordId.SPI_CS_ON);
            // Every flash command gets its own SpiFlashCommandCreator for its step type.
            spiFlash<StepSpiCsOff>(ReservedWordId.SPI_CS_OFF);
            spiFlash<StepSpiWrEn>(ReservedWordId.SPI_WREN);
            spiFlash<StepSpiWrDis>(ReservedWordId.SPI_WRDIS);
            spiFlash<StepSpiDp>(ReservedWordId.SPI_DP);
            spiFlash<StepSpiCe>(ReservedWordId.SPI_CE);

            // These guards check only the argument count; each creator checks the kinds of the
            // arguments itself.
            Register(ReservedWordId.SPI_RDID, guarded(new SpiRdIdCreator(), "reg[:reg...][, SPI_MISO | SPI_MOSI]", a => a.Count == 1 || a.Count == 2));
            Register(ReservedWordId.SPI_RDP, guarded(new SpiRdpCreator(), "reg[, SPI_MISO | SPI_MOSI] | SPI_MISO | SPI_MOSI", a => a.Count == 1 || a.Count == 2));
            Register(ReservedWordId.SPI_RDD, guarded(new SpiRddCreator(), "address, reg[, SPI0 | SPI1]", a => a.Count == 2 || a.Count == 3));
            Register(ReservedWordId.SPI_WRD, guarded(new SpiWrdCreator(), "address, data[, SPI0 | SPI1]", a => a.Count == 2 || a.Count == 3));
            Register(ReservedWordId.SPI_WRSR, guarded(new SpiWrsrCreator(), "data[, SPI0 | SPI1]", a => a.Count == 1 || a.Count == 2));
            Register(ReservedWordId.SPI_RDSR, guarded(new SpiRdSrCreator(), "reg[, SPI0 | SPI1]", a => a.Count == 1 || a.Count == 2));
            Register(ReservedWordId.SPI_RX, guarded(new SpiReadCreator(), "reg[:reg...][, SPI0 | SPI1]", a => a.Count == 1 || a.Count == 2));
            Register(ReservedWordId.SPI_TX, guarded(new SpiWriteCreator(), "data[:data...][, SPI0 | SPI1]", a => a.Count == 1 || a.Count == 2));
            Register(ReservedWordId.SPI_GETADDR, guarded(new SpiGetAddrCreator(), "index, reg[:reg...][, SPI0 | SPI1]", a => a.Count == 2 || a.Count == 3));
            Register(ReservedWordId.SPI_BE, guarded(new SpiBeCreator(), "address[:address...][, count][, SPI_MISO | SPI_MOSI]", a => a.Count >= 1 && a.Count <= 3));
            Register(ReservedWordId.SPI_SE, guarded(new SpiSeCreator(), "address[:address...][, count][, SPI_MISO | SPI_MOSI]", a => a.Count >= 1 && a.Count <= 3));
            // SPIREADINDEX has no upper limit on its argument count.
            Register(ReservedWordId.SPIREADINDEX, guarded(new SpiReadIndexCreator(), "reg[:reg...][, LSB | MSB]", a => a.Count >= 1));

            // "SPIPlay index" or "SPIPlay reg[:reg...][++]", with an optional SPI0 / SPI1.
            Register(ReservedWordId.SPIPLAY, spiPlay(false));
            // SPIPLAYS gets its own pattern built with sMode true, and the flag is passed on to
            // the step it makes.
            Register(ReservedWordId.SPIPLAYS, spiPlay(true));

            // The SPI playback controls take no arguments.
            noArg<StepSystemFunctionSpiPause>(ReservedWordId.SPIPAUSE);
            noArg<StepSystemFunctionSpiResume>(ReservedWordId.SPIRESUME);
            noArg<StepSystemFunctionSpiStop>(ReservedWordId.SPISTOP);
            noArg<StepSystemFunctionSpiWaitN>(ReservedWordId.SPIWAITN);
        }

        private void registerMisc()
        {
            // The QFID switches take no arguments.
            noArg<StepSystemFunctionQfidOn>(ReservedWordId.QFID_ON);
            noArg<StepSystemFunctionQfidOff>(ReservedWordId.QFID_OFF);
            noArg<StepQfidSlowOn>(ReservedWordId.QFID_SLOW_ON);
            noArg<StepQfidSlowOff>(ReservedWordId.QFID_SLOW_OFF);

            // The tag id needs a single primitive or register tuple; the number of registers is
            // checked by the creator.
            Register(ReservedWordId.QFID_TAGID, guarded(new StepQfidReadTagCreator(), "reg[:reg...]", a => a.Count == 1 && isValue(a[0])));
            // Only the count is checked here.
            Register(ReservedWordId.QFID_TAGINPUT, guarded(new StepQfidReadTagDataCreator(), "tag, reg", a => a.Count == 2));

            // Only the count is checked here; RfcLevelCreator reads the register.
            Register(ReservedWordId.RFC_LEVEL, guarded(new RfcLevelCreator(), "reg", a => a.Count == 1));

            // "IR_TX value" or "IR_TX reg[:reg...]".
            Register(ReservedWordId.IR_TX, new ArgPattern().Form("number | reg[:reg...]", a =>
            {
                // Every argument is flattened, so "IR_TX r0:r1, r2" gives three operands; an empty
                // list, which Operands returns for no arguments, is rejected here.
                var ops = Operands(a);
                if (ops == null || ops.Count == 0)
                    return null;
                // The operands are added in source order.
                return new StepIrTxOps().Add(ops);
            }));

            // "ReadChannel regL, regH".
            Register(ReservedWordId.READCHANNEL, new ArgPattern().Form("reg, reg", a =>
            {
                // Here the first operand is the low byte, the opposite of ReadTempo's order.
                var ops = Operands(a);
                if (ops == null || ops.Count != 2)
                    return null;
                return new StepSystemFunctionReadChannel { OpL = ops[0], OpH = ops[1] };
            }));

            // "ReadRollingCode reg, reg, reg, reg, reg".
            Register(ReservedWordId.READROLLINGCODE, new ArgPattern().Form("reg, reg, reg, reg, reg", a =>
            {
                // Exactly five operands are needed, whether written as five arguments or as tuples
                // that flatten to five.
                var ops = Operands(a);
                if (ops == null || ops.Count != 5)
                    return null;
                return new StepSystemFunctionReadRollingCode { Op1 = ops[0], Op2 = ops[1], Op3 = ops[2], Op4 = ops[3], Op5 = ops[4] };
            }));
        }

        // ------------------------------------------------------------------ argument forms

        private void noArg<T>(params ReservedWordId[] keywords) where T : IQCodeStep, new()
        {
            // Each keyword gets its own ArgPattern, whose single form builds a new step for every
            // command.
            foreach (var k in keywords)
                Register(k, new ArgPattern().Form("", a => a.Count == 0 ? (IQCodeStep)new T() : null));
        }

        /// <summary>
        /// A channel operand; when optional, the command without it means every channel.
        /// </summary>
        private void channel<T>(ReservedWordId keyword, Action<T, Operand> set, bool optional) where T : IQCodeStep, new()
        {
            // When the channel is optional, the empty form is added first, so "StopA" gives a step
            // whose setter was never called.
            var pattern = new ArgPattern();
            if (optional)
                pattern.Form("", a => a.Count == 0 ? (IQCodeStep)new T() : null);
            pattern.Form("channel", a =>
            {
                int ch;
                // ChannelOrNumber is the style passed to the conversion; any failure, or a count
                // other than one, gives null.
                if (a.Count != 1 || !StepCreatorUtil.TryConvertToInt(a[0], ExpressionStyle.ChannelOrNumber, out ch))
                    return null;
                // The channel is wrapped in an Operand that carries the argument's location.
                var step = new T();
                set(step, new Operand(ch) { Location = a[0].Location });
                return step;
            });
            Register(keyword, pattern);
        }

        /// <summary>
        /// A digit at the end of the keyword (StopV3) gives the channel; otherwise the channel is
        /// the optional argument.
        /// </summary>
        private void voiceChannel<T>(Action<T, NumberModel> set, params ReservedWordId[] keywords) where T : IQCodeStep, new()
        {
            // Each keyword is handled on its own; the lambdas capture values that belong to that
            // keyword.
            foreach (var k in keywords)
            {
                var keyword = k;
                var name = keyword.ToString();
                // The numbered form depends on the enum member's name: STOPV3 ends in '3', while
                // STOPV ends in 'V' and so takes the optional argument.
                var fixedChannel = char.IsDigit(name[name.Length - 1]);
                var pattern = new ArgPattern();
                if (fixedChannel)
                {
                    // Only the last character is used, so the channel is a single digit; for
                    // STOPV3, '3' - '0' gives 3.
                    var channelNumber = name[name.Length - 1] - '0';
                    pattern.Form("", a =>
                    {
                        // A numbered keyword accepts no argument at all; "StopV3 1" gives null.
                        if (a.Count != 0)
                            return null;
                        var step = new T();
                        set(step, new NumberModel(channelNumber, null));
                        return step;
                    });
                }
                else
                {
                    // The plain keyword's empty form leaves the channel unset; the second form
                    // needs one argument that converts as a channel or number.
                    pattern.Form("", a => a.Count == 0 ? (IQCodeStep)new T() : null)
                        .Form("channel", a =>
                        {
                            NumberModel ch;
                            if (a.Count != 1 || !StepCreatorUtil.TryConvertToInt(a[0], ExpressionStyle.ChannelOrNumber, out ch))
                                return null;
                            var step = new T();
                            set(step, ch);
                            return step;
                        });
                }
                Register(keyword, pattern);
            }
        }

        /// <summary>
        /// "0 | 1 | 2": the foreground or a background thread; when optional, none means all.
        /// </summary>
        private void thread<T>(ReservedWordId keyword, Action<T, Operand> set, bool optional) where T : IQCodeStep, new()
        {
            // The empty form is added only when the thread is optional, and it leaves Thread
            // unset.
            var pattern = new ArgPattern();
            if (optional)
                pattern.Form("", a => a.Count == 0 ? (IQCodeStep)new T() : null);
            pattern.Form("0 | 1 | 2", a =>
            {
                // Only the operand type is checked here, and the value is passed on as written.
                var op = a.Count == 1 ? a[0].CreateOperand() : null;
                if (op == null || op.Type != SymbolType.NUMBER)
                    return null;
                var step = new T();
                set(step, op);
                return step;
            });
            Register(keyword, pattern);
        }

        private void spiFlash<T>(ReservedWordId keyword) where T : AbstractStepSpiCommandWithChannel, new()
        {
            // One creator per keyword, shared by all its commands.
            var creator = new SpiFlashCommandCreator<T>();
            Register(keyword, new CreatorPattern(new[] { "", "SPI_MISO | SPI_MOSI" }, (k, node, a) =>
            {
                // With no arguments the step is built here directly with the command's location,
                // without calling the creator.
                if (a.Count == 0)
                    return new T { Location = node.Location };
                // A single reserved word goes to the creator, which decides whether it is SPI_MISO
                // or SPI_MOSI; any other argument gives null.
                return a.Count == 1 && token(a[0]) is ReservedWordToken ? creator.CreateStep(k, node) : null;
            }));
        }

        /// <summary>
        /// The index form comes first, so an argument that converts to an integer is always read as
        /// a song index.
        /// </summary>
        private ArgPattern spiPlay(bool sMode)
        {
            return new ArgPattern()
                .Form("index[, SPI0 | SPI1]", a =>
                {
                    int index;
                    Operand spi;
                    // The second argument, if there is one, must be an SPI selector; otherwise the
                    // form fails.
                    if (a.Count < 1 || a.Count > 2 || !StepCreatorUtil.TryConvertToInt(a[0], out index) || !TrySpiIndex(a, 1, out spi))
                        return null;
                    return new StepSystemFunctionSpiPlay(sMode)
                    {
                        SongIndex = new Operand(index) { Location = a[0].Location },
                        SpiIndex = spi
                    };
                })
                .Form("reg[:reg...][++][, SPI0 | SPI1]", a =>
                {
                    Operand spi;
                    if (a.Count < 1 || a.Count > 2 || !TrySpiIndex(a, 1, out spi))
                        return null;
                    // A trailing ++ arrives as an increment operator around the registers, so it
                    // is removed before the registers are read; "SPIPlay r1:r0++, SPI1" gives
                    // Increment true, Op1 r1, Op2 r0 and an SPI index of 1.
                    var inc = a[0] is UnaryOperatorExpression && ((UnaryOperatorExpression)a[0]).Id == OperatorId.INCREMENT;
                    var target = inc ? ((UnaryOperatorExpression)a[0]).Expression : a[0];
                    var ops = RegTuple(target);
                    // One to four registers are accepted, and any number operand, for example from
                    // "5++", makes the form fail.
                    if (ops == null || ops.Count == 0 || ops.Count > 4 || ops.Any(o => o.Type == SymbolType.NUMBER))
                        return null;
                    var step = new StepSystemFunctionSpiPlayR(sMode) { Increment = inc, SpiIndex = spi };
                    // Op2 to Op4 are set only when the tuple has that many registers.
                    step.Op1 = ops[0];
                    if (ops.Count > 1) step.Op2 = ops[1];
                    if (ops.Count > 2) step.Op3 = ops[2];
                    if (ops.Count > 3) step.Op4 = ops[3];
                    return step;
                });
        }

        /// <summary>
        /// The optional SPI0 / SPI1 argument at index i; true with null when it is not written.
        /// </summary>
        private static bool TrySpiIndex(IList<IExpression> a, int i, out Operand spi)
        {
            // Leaving out the selector is valid and gives true with spi null.
            spi = null;
            if (a.Count <= i)
                return true;
            // A selector that is not a reserved word fails.
            var word = token(a[i]) as ReservedWordToken;
            if (word == null)
                return false;
            // SPI0 and SET_SPI0 both give 0, and SPI1 and SET_SPI1 both give 1.
            if (word.Id == ReservedWordId.SPI0 || word.Id == ReservedWordId.SET_SPI0)
                spi = new Operand(0) { Location = word.Location };
            else if (word.Id == ReservedWordId.SPI1 || word.Id == ReservedWordId.SET_SPI1)
                spi = new Operand(1) { Location = word.Location };
            // Any other reserved word leaves spi null, and so fails.
            return spi != null;
        }

        // ------------------------------------------------------------------ argument helpers

        private static IElement token(IExpression e)
        {
            // Only a primitive expression has a token; register tuples and operator expressions
            // give null, so every token-based check rejects them.
            var primitive = e as PrimitiveExpression;
            return primitive == null ? null : primitive.InnerToken;
        }

        private static INumberToken number(IExpression e)
        {
            // Null when the argument is not a primitive or its token is not a number.
            return token(e) as INumberToken;
        }

        private static bool channelNumber(IExpression e)
        {
            // The converted value is thrown away; only whether it converts matters.
            int ch;
            return StepCreatorUtil.TryConvertToInt(e, ExpressionStyle.ChannelOrNumber, out ch);
        }

        /// <summary>
        /// A number, a register, or a register tuple (a:b).
        /// </summary>
        private static bool isValue(IExpression e)
        {
            // This is a shape check only: any primitive, including a time or a name, also passes.
            return e is PrimitiveExpression || e is RegTupleExpression;
        }

        /// <summary>
        /// The name token of argument i: an identifier, alias, file name or keyword.
        /// </summary>
        private static IToken Name(IList<IExpression> args, int i)
        {
            // An index past the end gives null rather than an exception.
            if (i >= args.Count)
                return null;
            var t = token(args[i]) as IToken;
            // Numbers, times and pins are not names; any other token passes.
            if (t == null || t is INumberToken || t is ITimeToken || t is PinToken)
                return null;
            return t;
        }

        /// <summary>
        /// The operands of all arguments, a register tuple (a:b:c) giving its registers in order;
        /// null when one argument is no operand.
        /// </summary>
        private static List<Operand> Operands(IList<IExpression> args)
        {
            // An empty argument list gives an empty list, not null, so callers must also check the
            // count.
            var ops = new List<Operand>();
            foreach (var e in args)
            {
                var tuple = RegTuple(e);
                // One argument that is no operand makes the whole result null.
                if (tuple == null)
                    return null;
                ops.AddRange(tuple);
            }
            return ops;
        }

        private static List<Operand> RegTuple(IExpression e)
        {
            // A tuple gives one operand for each expression child in order, so a:b:c gives three.
            if (e is RegTupleExpression)
            {
                var ops = new List<Operand>();
                foreach (var inner in ((INode)e).Children.OfType<IExpression>())
                {
                    var op = inner.CreateOperand();
                    // One child that is no operand rejects the whole tuple.
                    if (op == null)
                        return null;
                    ops.Add(op);
                }
                return ops;
            }
            // A non-tuple argument gives a list of one, or null when it is no operand.
            var single = e.CreateOperand();
            return single == null ? null : new List<Operand> { single };
        }

        /// <summary>
        /// A time with its unit; a plain number counts as microseconds.
        /// </summary>
        private static bool TryTimeInUs(IExpression e, out double us)
        {
            // us stays 0 when the method returns false.
            us = 0;
            var time = token(e) as ITimeToken;
            if (time != null)
            {
                // A time token already carries its value in microseconds.
                us = time.TimeInUs;
                return true;
            }
            int value;
            // An integer without a unit is taken as microseconds as it stands.
            if (StepCreatorUtil.TryConvertToInt(e, out value))
            {
                us = value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A creator of this folder behind a check of the argument shape it reads, so that the
        /// creator only sees arguments it can take.
        /// </summary>
        private static CreatorPattern guarded(ICommandStepCreator creator, string format, Func<IList<IExpression>, bool> accepts)
        {
            // Every creator behind a guard reads node.Parameter, so a command without arguments
            // never reaches it.
            return new CreatorPattern(new[] { format }, (k, node, a) => node.Parameter != null && accepts(a) ? creator.CreateStep(k, node) : null);
        }

        // ------------------------------------------------------------------ patterns

        /// <summary>
        /// A command's forms, tried in order; the first that makes a step wins.
        /// </summary>
        private class ArgPattern : IArgPattern, ICommandStepCreator
        {
            /// <summary>
            /// Forms are kept in the order they were added; that order is both their priority in
            /// CreateStep and the order of the accepted forms in an error step.
            /// </summary>
            private readonly List<Tuple<string, Func<IList<IExpression>, IQCodeStep>>> forms = new List<Tuple<string, Func<IList<IExpression>, IQCodeStep>>>();

            /// <summary>
            /// Returns the same pattern, so forms can be chained as they are registered.
            /// </summary>
            public ArgPattern Form(string format, Func<IList<IExpression>, IQCodeStep> create)
            {
                forms.Add(Tuple.Create(format, create));
                return this;
            }

            /// <summary>
            /// The format strings come out in the same order as the forms.
            /// </summary>
            public IEnumerable<string> AcceptFormats()
            {
                return forms.Select(o => o.Item1);
            }

            /// <summary>
            /// The parameter is ignored; the choice among forms is made in CreateStep.
            /// </summary>
            public ICommandStepCreator GetCreator(ICommandStepParameter parameter)
            {
                return this;
            }

            public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
            {
                // The argument list is built once and shared by all forms, so no form may change
                // it.
                var args = Arguments(node);
                foreach (var form in forms)
                {
                    var step = form.Item2(args);
                    // The first form that returns a step wins; the later forms are not tried.
                    if (step != null)
                        return Placed(step, node);
                }
                // Null means no form fit the arguments.
                return null;
            }
        }

        /// <summary>
        /// Hands the command to a creator that reads the arguments itself.
        /// </summary>
        private class CreatorPattern : IArgPattern, ICommandStepCreator
        {
            /// <summary>
            /// The accepted forms shown in an error step; they are not used to pick a form.
            /// </summary>
            private readonly string[] formats;
            /// <summary>
            /// Gets the keyword, the node and its arguments, and returns null when they do not fit.
            /// </summary>
            private readonly Func<ReservedWordId, CommandStep, IList<IExpression>, IQCodeStep> create;

            public CreatorPattern(string[] formats, Func<ReservedWordId, CommandStep, IList<IExpression>, IQCodeStep> create)
            {
                this.formats = formats;
                this.create = create;
            }

            public IEnumerable<string> AcceptFormats()
            {
                return formats;
            }

            public ICommandStepCreator GetCreator(ICommandStepParameter parameter)
            {
                return this;
            }

            public IQCodeStep CreateStep(ReservedWordId keyword, CommandStep node)
            {
                // Null from create passes through unchanged, without being placed.
                var step = create(keyword, node, Arguments(node));
                return step == null ? null : Placed(step, node);
            }
        }

        private static IList<IExpression> Arguments(CommandStep node)
        {
            // A command without a parameter gives an empty list, so a count of zero means no
            // argument was written.
            return node.Parameter == null ? new List<IExpression>() : node.Expressions.ToList();
        }

        /// <summary>
        /// A step without a place of its own takes the command's.
        /// </summary>
        private static IQCodeStep Placed(IQCodeStep step, CommandStep node)
        {
            // Only Step objects can be given a place; other step types are returned unchanged.
            var s = step as Step;
            // A location that is already set is kept, so steps placed at an argument keep that
            // argument's location.
            if (s != null && (s.Location == null || s.Location == Syntax.Location.NO_LOCATION))
                s.Location = node.Location;
            return step;
        }
    }
}
