/*
 * Turns a compiled program into an assembler listing for the target chip, writing every line
 * through a render bridge that is wrapped to record line mappings. The constructor builds the
 * content collectors once and has each gather its code from the build services. The render methods
 * then pull headers, macros, routines, tables, files and definitions from those same collectors,
 * passing every code item through one formatter before output. RenderHeader does most of the work:
 * it emits the chip directive and header include, a long block of feature aliases computed from
 * options, configuration flags and pin mappings, the configuration block with its option file,
 * symbol aliases and macros. When the program reserves registers, a separate user RAM header is
 * also written and included.
 */
namespace Quaneno.QCode.Compiler.NY6.CodeGen
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.IO;
    using System.Linq;
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.CodeGen;
    using Quaneno.QCode.Compiler.CodeGen.Nyasm;
    using Quaneno.QCode.Compiler.NY6.Infos;
    using Quaneno.QCode.Compiler.NY6.IOPinMappings;
    using Quaneno.QCode.Compiler.NY6.Model;
    using Quaneno.QCode.Compiler.NY6.Services;
    using Quaneno.QCode.Compiler.Util;
    using ChipGroup = Quaneno.QCode.ChipGroup;
    using Register = Quaneno.QCode.Compiler.NY6.Register;

    /// <summary>
    /// Splits rendering into separate stage calls that share prog, context, the wrapped bridge and
    /// the collectors. RenderBody writes nothing, so within this class program content reaches the
    /// listing only through the provider sections and the header aliases.
    /// </summary>
    internal class NY6RenderProcessor : IRenderProcessor
    {
        #region Protected Fields

        /// <summary>
        /// Build environment whose service provider feeds the collectors and the converted-result,
        /// VDX, action, option and option-file writer services; it also supplies the user RAM
        /// header output and the option file name.
        /// </summary>
        protected BuildEnvironment context;

        /// <summary>
        /// Program being rendered; almost every alias reads its Option, Config, Paths,
        /// IOPinMapping, Registers or state collections.
        /// </summary>
        protected QCodeProgram prog;

        #endregion

        #region Private Fields

        /// <summary>
        /// Wrapper around the bridge passed to the constructor; every line the class emits goes
        /// through it.
        /// </summary>
        private readonly IRenderBridge brg;

        /// <summary>
        /// Filled and collected once in the constructor. Each render method filters it by provider
        /// interface with OfType, so a collector that implements several provider interfaces
        /// contributes to several sections.
        /// </summary>
        private IEnumerable<INyasmContentProvider> collectors;

        /// <summary>
        /// Expands each code item into a sequence of lines; callers flatten the result with
        /// SelectMany, so one item may produce several lines or none.
        /// </summary>
        private INyasmFormatterProvider formatterProvider;

        #endregion

        #region Constructors and Destructors

        public NY6RenderProcessor(QCodeProgram prog, TextWriter output, IRenderBridge brg, BuildEnvironment context)
        {
            this.ProgramRomOver16k = false;

            this.prog = prog;

            // The given bridge is wrapped together with the line-number mapping service taken from
            // prog.Context rather than the context argument; all later output goes through this
            // wrapper.
            this.brg = new LineRecordingRenderBridge(brg, prog.Context.ServiceProvider.GetService<ICodegenLineNumberMapping>());

            this.context = context;

            // Collect runs here exactly once per collector with the build environment's services,
            // before any render method runs; the render methods only read what was gathered at
            // this point.
            this.collectors = new CodeCollectorProvider().Collectors;
            foreach (var c in this.collectors)
            {
                c.Collect(context.ServiceProvider);
            }

            this.formatterProvider = new NyasmFormatterProvider();
        }

        #endregion

        #region Public Properties

        public bool ProgramRomOver16k { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Writes the header sections in a fixed order: chip listing directive, header include, the
        /// three player defines, all feature aliases, extra includes, the configuration block, the
        /// code origin and module include, symbol aliases and finally macros.
        /// </summary>
        public void RenderHeader()
        {
            // The chip name comes from the description attribute of the body id enum value,
            // followed by the unlockrsvmem flag in the same directive.
            this.brg.OutputDirective("list p=" + Quaneno.Util.EnumEx.GetDescription(this.prog.Option.Body.Id) + ",unlockrsvmem");
            this.brg.OutputBlankLine();

            // The header file is included before any alias, so the aliases that follow come after
            // its contents in the listing.
            this.brg.IncludeFile(@"Header\NY6.h");

            // These three defines number the foreground player 0 and the two background players 1
            // and 2.
            this.brg.OutputDirective("#define FG 0");
            this.brg.OutputDirective("#define BG1 1");
            this.brg.OutputDirective("#define BG2 2");

            // renderDefinition may also write the user RAM header and emit its include, so that
            // include lands inside this header section, ahead of the code origin.
            this.renderDefinition();
            this.brg.OutputBlankLine();

            // Each extra header provider may return several include files; every file's code items
            // are formatted and written in provider order.
            foreach (var collection in this.collectors.OfType<INyasmExtraHeaderProvider>().SelectMany(o => o.IncludeFiles))
            {
                foreach (var line in collection.Codes.SelectMany(o => this.formatterProvider.Format(o)))
                {
                    this.brg.Output(line);
                }
            }

            // Placed before the 0x400 origin, so the optional rolling-code words at 0x0E and 0x0F
            // come earlier in the listing; the call also writes the option file as a side effect.
            this.renderConfigBlock();

            this.brg.OutputDirective("org 0x400");

            // The module include follows the origin directive, so its contents sit after 0x400.
            this.brg.OutputDirective(string.Format(@"#include ""{0}""", "NY6_QC_Module.asm"));
            this.brg.OutputBlankLine();

            // Only constants, ports and registers become aliases, each using the value property
            // that matches its type; symbols of any other type produce no output.
            foreach (var symbol in this.prog.Symbols)
            {
                var s = symbol.Value;
                switch (s.Type)
                {
                    case SymbolType.Constant:
                        this.brg.OutputAlias(s.Name, s.NumberValue);
                        break;
                    case SymbolType.Port:
                        this.brg.OutputAlias(s.Name, s.PortValue);
                        break;
                    case SymbolType.Register:
                        this.brg.OutputAlias(s.Name, s.RegisterValue);
                        break;
                }
            }

            // Macros are flattened across providers, macros and code items, then formatted; they
            // come last in the header, after the symbol aliases.
            foreach (var line in this.collectors.OfType<INyasmMacroProvider>().SelectMany(o => o.Macros).SelectMany(o => o.Codes).SelectMany(o => this.formatterProvider.Format(o)))
            {
                this.brg.Output(line);
            }
        }

        /// <summary>
        /// Provider routines are written first; the extra routines gathered by the program's
        /// IExtraCodegenRoutineCollector service follow them.
        /// </summary>
        public void RenderRoutine()
        {
            foreach (var section in this.collectors.OfType<INyasmRoutineProvider>().SelectMany(o => o.Routines))
            {
                foreach (var line in section.Codes.SelectMany(o => this.formatterProvider.Format(o)))
                {
                    this.brg.Output(line);
                }
            }

            // This service comes from prog.Context, not from the build environment the collectors
            // used.
            foreach (var line in this.prog.Context.ServiceProvider.GetService<IExtraCodegenRoutineCollector>().Codes.SelectMany(o => this.formatterProvider.Format(o)))
            {
                this.brg.Output(line);
            }
        }

        /// <summary>
        /// Tables from all table providers are written before any file sections.
        /// </summary>
        public void RenderData()
        {
            foreach (var section in this.collectors.OfType<INyasmTableProvider>().SelectMany(o => o.Tables))
            {
                foreach (var line in section.Codes.SelectMany(o => this.formatterProvider.Format(o)))
                {
                    this.brg.Output(line);
                }
            }

            // File sections are formatted the same way as tables and follow them in the same call.
            foreach (var section in this.collectors.OfType<INyasmFileProvider>().SelectMany(o => o.Files))
            {
                foreach (var line in section.Codes.SelectMany(o => this.formatterProvider.Format(o)))
                {
                    this.brg.Output(line);
                }
            }
        }

        public void RenderBody()
        {
        }

        /// <summary>
        /// Writes the assembler end directive, so it belongs after all other render stages.
        /// </summary>
        public void RenderEnd()
        {
            this.brg.OutputDirective("end");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Emits one alias per feature switch or numeric setting, derived from options,
        /// configuration flags, pin mappings, paths and converted resources, then the path labels,
        /// provider definitions and reserved registers. Most flags are 1 when any listed
        /// configuration id is set and 0 otherwise.
        /// </summary>
        private void renderDefinition()
        {
            var cfgs = this.prog.Config;
            this.brg.OutputBlockComment("Header");
            // Noise filter and auto sleep are always written as 1, whatever the options.
            this.brg.OutputAlias("SYS_NoiseFilter", 1);
            this.brg.OutputAlias("SYS_AutoSleep", 1);
            // The ramp flag follows the Ramp option, while the FD output flag below follows the
            // configuration rather than the FD option.
            this.brg.OutputAlias("SYS_AutoRamp", this.prog.Option.Ramp ? 1 : 0);
            this.brg.OutputAlias("SYS_FDOut", this.prog.Config.IsAnySet(ConfigId.OUTPUT_FD) ? 1 : 0);
            // Each FD option maps to a level from 0 to 4; the output and bidirectional variants of
            // a level share its number. An FD value outside these ten cases emits no D_SYS_FDLev
            // alias.
            switch (this.prog.Option.FD)
            {
                case Fd.OutputHigh:
                case Fd.BiDirectionalHigh:
                    this.brg.OutputAlias("D_SYS_FDLev", 0);
                    break;
                case Fd.Output33V:
                case Fd.BiDirectional33V:
                    this.brg.OutputAlias("D_SYS_FDLev", 1);
                    break;
                case Fd.OutputMedium:
                case Fd.BiDirectionalMedium:
                    this.brg.OutputAlias("D_SYS_FDLev", 2);
                    break;
                case Fd.OutputLow:
                case Fd.BiDirectionalLow:
                    this.brg.OutputAlias("D_SYS_FDLev", 3);
                    break;
                case Fd.Input33V:
                case Fd.InputHigh:
                    this.brg.OutputAlias("D_SYS_FDLev", 4);
                    break;
            }

            // The direction alias is 1 for the four output values and InputHigh, and 0 for the
            // four bidirectional values and Input33V. Both input values share level 4 above, so
            // only this alias tells them apart.
            switch (this.prog.Option.FD)
            {
                case Fd.OutputHigh:
                case Fd.Output33V:
                case Fd.OutputMedium:
                case Fd.OutputLow:
                case Fd.InputHigh:
                    this.brg.OutputAlias("D_SYS_FDCfg", 1);
                    break;
                case Fd.BiDirectionalHigh:
                case Fd.BiDirectional33V:
                case Fd.BiDirectionalMedium:
                case Fd.BiDirectionalLow:
                case Fd.Input33V:
                    this.brg.OutputAlias("D_SYS_FDCfg", 0);
                    break;
            }

            // For each of the six ports, the FD pins are folded into a mask with one bit per foot,
            // starting from 0. FD pins at feet 2 and 5 of port A give A_FD_En 0x24 (36); a port
            // without FD pins gets 0.
            foreach (var port in new[] { MicronPort.A, MicronPort.B, MicronPort.C, MicronPort.D, MicronPort.E, MicronPort.F })
            {
                var portConfig = this.prog.Config.FdPins.Where(o => o.Port == port).Aggregate(0, (current, pin) => current | (1 << (int)pin.Feet));
                this.brg.OutputAlias(string.Format("{0}_FD_En", port), portConfig);
            }

            // Any positive Random gives 1; the raw Random value is written separately later as
            // D_SYS_RandomRg.
            this.brg.OutputAlias("SYS_Random", this.prog.Option.Random > 0 ? 1 : 0);
            // Initial volume and channel values are fixed at 15 and 6 rather than read from
            // options.
            this.brg.OutputAlias("D_SYS_VolInit", 15);
            this.brg.OutputAlias("D_SYS_ChInit", 6);
            // The timebase option is written twice: here as the interrupt init and later as
            // D_VIO_ConvBase.
            var initInt = this.prog.Option.Timebase;
            this.brg.OutputAlias("D_SYS_IntInit", initInt);
            const int VoiceOutputDa = 0;
            const int VoiceOutputPwm = 1;
            const int VoiceOutputPwmDa = 2;
            // Only the three listed voice outputs emit D_SYS_AudInit; any other value leaves the
            // alias out.
            switch (this.prog.Option.VoiceOutput)
            {
                case VoiceOutput.D_A_:
                    this.brg.OutputAlias("D_SYS_AudInit", VoiceOutputDa);
                    break;
                case VoiceOutput.PWM:
                    this.brg.OutputAlias("D_SYS_AudInit", VoiceOutputPwm);
                    break;
                case VoiceOutput.PWM_D_A_:
                    this.brg.OutputAlias("D_SYS_AudInit", VoiceOutputPwmDa);
                    break;
            }

            const int AudioOutputDa = 0;
            const int AudioOutputPwm = 1;
            const int AudioOutputPwmDa = 2;
            // Audio type comes from configuration flags, not the voice output option: DAC and PWM
            // together give 2, PWM alone gives 1, and DAC alone or neither gives 0, because the
            // DAC-only branch assigns the default value again.
            var auo = AudioOutputDa;
            if (cfgs.IsAnySet(ConfigId.AUDIO_DAC) && cfgs.IsAnySet(ConfigId.AUDIO_PWM))
            {
                auo = AudioOutputPwmDa;
            }
            else if (cfgs.IsAnySet(ConfigId.AUDIO_PWM))
            {
                auo = AudioOutputPwm;
            }
            else if (cfgs.IsAnySet(ConfigId.AUDIO_DAC))
            {
                auo = AudioOutputDa;
            }

            this.brg.OutputAlias("D_SYS_AudType", auo);

            // The sleep time is fixed at 50.
            this.brg.OutputAlias("D_SYS_SleepTime", 50);
            // Direct key support is switched on by the presence of any direct input pin.
            this.brg.OutputAlias("DirectKey", this.prog.IOPinMapping.DirectInputPins.Count() > 0 ? 1 : 0);
            var keySbncTime = 16;
            var dirKeyDbTime = 16;
            // The general debounce option takes precedence and sets both the direct and the
            // matrix debounce. The separate direct and matrix options are read only when it is
            // absent. Both default to 16. These are the same option ids that QCodeOption.validate
            // range-checks (debounce, direct_debounce, matrix_debounce).
            if (this.prog.Option.IsOptionSet(OptionId.Debounce))
            {
                keySbncTime = dirKeyDbTime = (int)this.prog.Option.GetValue(OptionId.Debounce);
            }
            else
            {
                if (this.prog.Option.IsOptionSet(OptionId.DirectDebounce))
                {
                    dirKeyDbTime = (int)this.prog.Option.GetValue(OptionId.DirectDebounce);
                }

                if (this.prog.Option.IsOptionSet(OptionId.MatrixDebounce))
                {
                    keySbncTime = (int)this.prog.Option.GetValue(OptionId.MatrixDebounce);
                }
            }

            // With matrix pins, the matrix debounce is converted to microseconds, raised when it
            // is shorter than one full scan, rounded up to whole 4000 us steps and converted back.
            // Without matrix pins the option value passes through unchanged.
            if (this.prog.IOPinMapping.MatrixPins.Any())
            {
                // Converts milliseconds to microseconds, so 16 becomes 16000; the scan interval
                // below is converted the same way.
                var dbTime = keySbncTime * 1000;
                var scanTime = this.prog.Option.ScankeyInterval * 1000;
                var delayTime = 0;
                // Unset and without a body default, the scan delay is 256 us, as below.
                switch ((this.prog.Option.GetValue(OptionId.MATRIX_MODE2) as MatrixScanDelay?) ?? MatrixScanDelay.Scan256US)
                {
                    // ScanDisable, and any delay not listed in this switch, leave delayTime at 0.
                    case MatrixScanDelay.Scan256US:
                        delayTime = 256;
                        break;
                    case MatrixScanDelay.Scan512US:
                        delayTime = 512;
                        break;
                    case MatrixScanDelay.Scan768US:
                        delayTime = 768;
                        break;
                    case MatrixScanDelay.Scan1024US:
                        delayTime = 1024;
                        break;
                    case MatrixScanDelay.Scan1536US:
                        delayTime = 1536;
                        break;
                }

                // Counts distinct Item1 values of the matrix pin tuples. The total scan time is
                // that count times one scan interval plus its delay.
                var delayLabel = this.prog.IOPinMapping.MatrixPins.Select(o => o.Item1).Distinct().Count();
                var sclTotalTime = delayLabel * (scanTime + delayTime);
                // Example: a 2 ms debounce, 1 ms scan interval, 512 us delay and 4 distinct lines.
                // 2000 is below 4 × 1512 = 6048, so the debounce becomes 6 × 1512 = 9072 us.
                if (dbTime < sclTotalTime)
                {
                    dbTime = (delayLabel + 2) * (scanTime + delayTime);
                }

                // Rounds up to a multiple of 4000 using integers only. 9072 holds 2 whole steps
                // plus a remainder, giving 3 × 4000 = 12000 and 12 after the next line; an exact
                // value such as 16000 stays unchanged.
                dbTime = ((dbTime / 4000) + ((dbTime % 4000) > 0 ? 1 : 0)) * 4000;

                // Back to milliseconds; whenever this branch runs, the result is a multiple of 4.
                keySbncTime = dbTime / 1000;
            }

            // The direct debounce is written as the options resolved it, with no matrix
            // adjustment.
            this.brg.OutputAlias("D_DKEY_DbTime", dirKeyDbTime);
            // Both pause flags switch on together when either key-on or key-off is configured.
            if (this.prog.Config.IsAnySet(ConfigId.KEY_ON) || this.prog.Config.IsAnySet(ConfigId.KEY_OFF))
            {
                this.brg.OutputAlias("DKEY_Pause", 1);
                this.brg.OutputAlias("MKEY_Pause", 1);
            }
            else
            {
                this.brg.OutputAlias("DKEY_Pause", 0);
                this.brg.OutputAlias("MKEY_Pause", 0);
            }

            // Divisor for the scan gap: 4 by default, 1 or 2 when the matrix debounce is exactly 1
            // or 2 ms, and 8 above 512 ms. The matrix branch above only yields multiples of 4, so
            // the 1 and 2 cases arise only when there are no matrix pins.
            const int DebounceCyc = 4;
            var mag = DebounceCyc;
            if (keySbncTime == 1)
            {
                mag = 1;
            }
            else if (keySbncTime == 2)
            {
                mag = 2;
            }
            else if (keySbncTime > 512)
            {
                mag = DebounceCyc * 2;
            }

            this.brg.OutputAlias("D_MKey_DbTime", keySbncTime);
            // The variable-debounce flags come from configuration, independent of the debounce
            // options used above.
            this.brg.OutputAlias("DKEY_VarDb", this.prog.Config.IsAnySet(ConfigId.DIRECT_DEBOUNCE) ? 1 : 0);
            this.brg.OutputAlias("MKEY_VarDb", this.prog.Config.IsAnySet(ConfigId.MATRIX_DEBOUNCE) ? 1 : 0);
            // Integer division by the divisor: an 8 ms interval with a 16 ms debounce gives 2, and
            // with a 600 ms debounce gives 1; any fraction is dropped.
            this.brg.OutputAlias("D_Mkey_ScanGap", this.prog.Option.ScankeyInterval / mag);
            // Each trigger flag is true only when its option value equals OptionSwitch.On; any
            // other value gives false.
            bool dirMode, matMode;
            // The power-on trigger options, the same ids QCodeOption.validate checks for
            // conflicts (powerontrigger, direct_powerontrigger, matrix_powerontrigger).
            dirMode = OptionSwitch.On.Equals(this.prog.Option.GetValue(OptionId.DirectPowerOnTrigger));
            matMode = OptionSwitch.On.Equals(this.prog.Option.GetValue(OptionId.MatrixPowerOnTrigger));
            // The general power-on trigger, when set, overrides the separate direct and matrix
            // settings with one value.
            if (this.prog.Option.IsOptionSet(OptionId.PowerOnTrigger))
            {
                dirMode = matMode = OptionSwitch.On.Equals(this.prog.Option.GetValue(OptionId.PowerOnTrigger));
            }
            
            this.brg.OutputAlias("DKEY_POT", dirMode ? 1 : 0);
            this.brg.OutputAlias("MKEY_POT", matMode ? 1 : 0);
            // Here the option is cast directly, and only when it is set; otherwise the 256 us
            // default applies, which gives D_MKey_ScanDelay 1.
            var delayMode = MatrixScanDelay.Scan256US;
            if (this.prog.Option.IsOptionSet(OptionId.MATRIX_MODE2))
            {
                delayMode = (MatrixScanDelay)this.prog.Option.GetValue(OptionId.MATRIX_MODE2);
            }

            // Only the five listed modes emit a scan delay alias, numbered 0 to 4; any other mode
            // emits none.
            switch (delayMode)
            {
                case MatrixScanDelay.ScanDisable:
                    this.brg.OutputAlias("D_MKey_ScanDelay", 0);
                    break;
                case MatrixScanDelay.Scan256US:
                    this.brg.OutputAlias("D_MKey_ScanDelay", 1);
                    break;
                case MatrixScanDelay.Scan512US:
                    this.brg.OutputAlias("D_MKey_ScanDelay", 2);
                    break;
                case MatrixScanDelay.Scan768US:
                    this.brg.OutputAlias("D_Mkey_ScanDelay", 3);
                    break;
                case MatrixScanDelay.Scan1024US:
                    this.brg.OutputAlias("D_MKey_ScanDelay", 4);
                    break;
            }

            // Written from the same timebase value as D_SYS_IntInit.
            this.brg.OutputAlias("D_VIO_ConvBase", this.prog.Option.Timebase);
            this.brg.OutputAlias("D_SYS_RandomRg", this.prog.Option.Random);
            // Tiny-series (NY6A) chips always emit 0 and ignore the SPI PB supply option. Other chips map
            // Vdd or none to 0, fixed Vss to 1, and fixed Vss and Vdd to 2.
            switch (this.prog.Option.ChipSeries)
            {
                case ChipGroup.NY6AX:
                    {
                        this.brg.OutputAlias("pb_pwrldoctrl", 0);
                    }

                    break;
                default:
                    {
                        switch ((SpiPbVdd)this.prog.Option.GetValue(OptionId.SPI_PB_VDD))
                        {
                            case SpiPbVdd.Vdd:
                            case SpiPbVdd.None:
                                this.brg.OutputAlias("pb_pwrldoctrl", 0);
                                break;
                            case SpiPbVdd.FixVssAndVdd:
                                this.brg.OutputAlias("pb_pwrldoctrl", 2);
                                break;
                            case SpiPbVdd.FixVss:
                                this.brg.OutputAlias("pb_pwrldoctrl", 1);
                                break;
                        }
                    }

                    break;
            }

            this.brg.OutputBlankLine();

            // This fixed six-port order drives every per-port loop that must emit an alias for
            // each port, with 0 when no pin applies.
            var ports = new List<MicronPort>(new[] { MicronPort.A, MicronPort.B, MicronPort.C, MicronPort.D, MicronPort.E, MicronPort.F });
            
            // Direct input
            var dirInput = new Dictionary<MicronPort, int>();
            // Builds a per-port mask of direct input feet. Direct inputs at B0 and B3 give
            // B_DKey_En 0x09; ports without direct inputs get 0 in the loop below.
            foreach (var pin in this.prog.IOPinMapping.DirectInputPins)
            {
                var portConfig = 0;
                if (dirInput.ContainsKey(pin.Port))
                {
                    portConfig = dirInput[pin.Port];
                }

                portConfig |= 1 << (int)pin.Feet;

                dirInput[pin.Port] = portConfig;
            }

            foreach (var port in ports)
            {
                if (dirInput.ContainsKey(port))
                {
                    this.brg.OutputAlias(string.Format("{0}_DKey_En", port), dirInput[port]);
                }
                else
                {
                    this.brg.OutputAlias(string.Format("{0}_DKey_En", port), 0);
                }
            }

            // Matrix Mode
            this.brg.OutputAlias("MatrixKey", this.prog.IOPinMapping.MatrixPins.Count() > 0 ? 1 : 0);
            // Set to 1 when any matrix pin is a ground scan line as judged by PinUtil; matrix
            // wakeup is always 1.
            this.brg.OutputAlias("MKey_GndScan", this.prog.IOPinMapping.MatrixPins.Any(o => PinUtil.IsGndScanline(o)) ? 1 : 0);
            this.brg.OutputAlias("MKey_Wakeup", 1);

            // Matrix Input
            var matInput = new Dictionary<MicronPort, int>();
            // Matrix input masks take input pins in matrix mode from the full pin list. The matrix
            // output masks below take output pins in MatrixBD mode, and both are emitted for all
            // six ports.
            foreach (var pin in this.prog.IOPinMapping.Pins.Where(o => o.Mode == PinMode.Input && o.InputMode == PinInputMode.Matrix))
            {
                var portConfig = 0;
                if (matInput.ContainsKey(pin.Port))
                {
                    portConfig = matInput[pin.Port];
                }

                portConfig |= 1 << (int)pin.Feet;

                matInput[pin.Port] = portConfig;
            }

            foreach (var port in ports)
            {
                if (matInput.ContainsKey(port))
                {
                    this.brg.OutputAlias(string.Format("{0}_MKey_In", port), matInput[port]);
                }
                else
                {
                    this.brg.OutputAlias(string.Format("{0}_MKey_In", port), 0);
                }
            }
            
            // Matrix bidirectional
            var matOutput = new Dictionary<MicronPort, int>();
            foreach (var pin in this.prog.IOPinMapping.Pins.Where(o => o.Mode == PinMode.Output && o.OutputMode == PinOutputMode.MatrixBD))
            {
                var portConfig = 0;
                if (matOutput.ContainsKey(pin.Port))
                {
                    portConfig = matOutput[pin.Port];
                }

                portConfig |= 1 << (int)pin.Feet;

                matOutput[pin.Port] = portConfig;
            }

            foreach (var port in ports)
            {
                if (matOutput.ContainsKey(port))
                {
                    this.brg.OutputAlias(string.Format("{0}_MKey_Out", port), matOutput[port]);
                }
                else
                {
                    this.brg.OutputAlias(string.Format("{0}_MKey_Out", port), 0);
                }
            }

            // Written as the number of input states in the program.
            this.brg.OutputAlias("D_QC_InputState", this.prog.InputStates.Count);

            // Builds two masks per port from every mapped pin, a control init and a data init.
            // Unlike the six-port loops, only ports with at least one mapped pin get these
            // aliases, in the dictionary's enumeration order.
            var portInit = new Dictionary<MicronPort, int>();
            var portIrDir = new Dictionary<MicronPort, int>();
            foreach (var pin in this.prog.IOPinMapping.Pins)
            {
                var init = 0;
                var irDir = 0;
                if (portInit.ContainsKey(pin.Port))
                {
                    init = portInit[pin.Port];
                }

                if (portIrDir.ContainsKey(pin.Port))
                {
                    irDir = portIrDir[pin.Port];
                }

                // Inputs, remote-control inputs and the high sink and source modes set both bits.
                // Outputs leave the control bit clear and set the data bit only for a low initial
                // state. Remote-control outputs set only the control bit, and IR pins set the data
                // bit only for a high carrier. Other modes add no bits but still record the port.
                // Example: an input at B0 and a low-start output at B3 give B_CtrlInit 0x01 and
                // B_DataInit 0x09.
                switch (pin.Mode)
                {
                    case PinMode.Input:
                    case PinMode.RemoteCtrlIn:
                    case PinMode.HighSink:
                    case PinMode.HighSource:
                        init |= 1 << (int)pin.Feet;
                        irDir |= 1 << (int)pin.Feet;
                        break;
                    case PinMode.Output:
                        init |= 0 << (int)pin.Feet;
                        switch (pin.OutputInitState)
                        {
                            case OutputInitial.High:
                                irDir |= 0 << (int)pin.Feet;
                                break;
                            case OutputInitial.Low:
                                irDir |= 1 << (int)pin.Feet;
                                break;
                        }

                        break;
                    case PinMode.RemoteCtrlOut:
                        init |= 1 << (int)pin.Feet;
                        break;
                    case PinMode.IR:
                        {
                            init |= 0 << (int)pin.Feet;
                            switch (this.prog.Option.IrCarry)
                            {
                                case IrCarry.High:
                                    irDir |= 1 << (int)pin.Feet;
                                    break;
                                case IrCarry.Low:
                                    irDir |= 0 << (int)pin.Feet;
                                    break;
                            }
                        }

                        break;
                }

                portInit[pin.Port] = init;
                portIrDir[pin.Port] = irDir;
            }

            foreach (var kvp in portInit)
            {
                this.brg.OutputAlias(string.Format("{0}_CtrlInit", kvp.Key), kvp.Value);
            }

            foreach (var kvp in portIrDir)
            {
                this.brg.OutputAlias(string.Format("{0}_DataInit", kvp.Key), kvp.Value);
            }

            var dirShortDb = new Dictionary<MicronPort, int>();
            // Short-debounce pins come from the options rather than the pin mapping, and take port
            // and foot from the pin's Name.
            foreach (var pin in this.prog.Option.ShortDebouncePins)
            {
                var port = pin.Name.Port;
                var config = 0;
                if (dirShortDb.ContainsKey(port))
                {
                    config = dirShortDb[port];
                }

                config |= 1 << (int)pin.Name.Feet;

                dirShortDb[port] = config;
            }

            foreach (var port in ports)
            {
                // Every one of the six ports is written, with 0 where no short-debounce pin
                // applies.
                this.brg.OutputAlias(string.Format("{0}_DKey_ShortDb", port), dirShortDb.ContainsKey(port) ? dirShortDb[port] : 0);
            }
            
            // Every port starts with default state 0xF before direct inputs adjust it.
            var dirDefState = new Dictionary<MicronPort, int>();
            foreach (var port in ports)
            {
                dirDefState[port] = 0xF;
            }
            
            foreach (var pin in this.prog.IOPinMapping.DirectInputPins)
            {
                var config = 0xF;
                if (dirDefState.ContainsKey(pin.Port))
                {
                    config = dirDefState[pin.Port];
                }
                
                // A high-trigger direct input flips its foot bit with XOR, so a high trigger at
                // foot 2 turns 0xF into 0xB. A foot of 4 or more instead sets a bit above the
                // default nibble; foot 5 gives 0x2F.
                if (pin.HighTrigger)
                {
                    config = config ^ (1 << (int)pin.Feet);
                }

                dirDefState[pin.Port] = config;
            }
            
            // All six ports were preset, so all six are written, plus any other port a direct
            // input pin carried.
            foreach (var kvp in dirDefState)
            {
                this.brg.OutputAlias(string.Format("{0}_DKey_DefState", kvp.Key), kvp.Value);
            }

            var portCfg = new Dictionary<MicronPort, int>();
            // The VIO config sets a bit for each output pin not marked busy-low. Inputs and
            // busy-low outputs leave it 0, and only ports with mapped pins are written.
            foreach (var pin in this.prog.IOPinMapping.Pins)
            {
                var config = 0;
                if (portCfg.ContainsKey(pin.Port))
                {
                    config = portCfg[pin.Port];
                }

                if (pin.Mode == PinMode.Output && !pin.OutputBusyLow)
                {
                    config |= 1 << (int)pin.Feet;
                }

                portCfg[pin.Port] = config;
            }

            foreach (var kvp in portCfg)
            {
                this.brg.OutputAlias(string.Format("{0}_VioCfg", kvp.Key), kvp.Value);
            }

            this.brg.OutputBlankLine();

            // The SPI file's converted result is looked up only when a SPI file exists. It is read
            // later only for its VIO content, where a null result counts as having none.
            var spiInfo = this.prog.SpiFile != null ? this.context.ServiceProvider.GetService<IConvertedResultService>()[this.prog.SpiFile] : null;
            var components = this.prog.Context.ServiceProvider.GetService<IMelodyDatabaseService>();
            var convertService = this.prog.Context.ServiceProvider.GetService<IConvertedResultService>();
            var timerUsed = false;
            // Each timer path that exists writes 1 for its period alias and marks the timer as
            // used. Timer or counter configuration also sets the TIMER flag without any path.
            if (this.prog.Paths.ContainsKey("8ms"))
            {
                timerUsed = true;
                this.brg.OutputAlias("TMR_8192us", 1);
            }
            else
            {
                this.brg.OutputAlias("TMR_8192us", 0);
            }

            if (this.prog.Paths.ContainsKey("4ms"))
            {
                timerUsed = true;
                this.brg.OutputAlias("TMR_4096us", 1);
            }
            else
            {
                this.brg.OutputAlias("TMR_4096us", 0);
            }

            if (this.prog.Paths.ContainsKey("2ms"))
            {
                timerUsed = true;
                this.brg.OutputAlias("TMR_2048us", 1);
            }
            else
            {
                this.brg.OutputAlias("TMR_2048us", 0);
            }

            if (this.prog.Paths.ContainsKey("1ms"))
            {
                timerUsed = true;
                this.brg.OutputAlias("TMR_1024us", 1);
            }
            else
            {
                this.brg.OutputAlias("TMR_1024us", 0);
            }

            if (this.prog.Paths.ContainsKey("512us"))
            {
                timerUsed = true;
                this.brg.OutputAlias("TMR_512us", 1);
            }
            else
            {
                this.brg.OutputAlias("TMR_512us", 0);
            }

            if (this.prog.Config.IsAnySet(ConfigId.TIMER, ConfigId.COUNTER))
            {
                timerUsed = true;
            }

            this.brg.OutputAlias("TIMER", timerUsed ? 1 : 0);

            // The comparator flag follows the option value, while the interrupt flags below follow
            // which paths exist; QC_IntSPIUsed is written as a fixed 0.
            this.brg.OutputAlias("QC_CMPUsed", OptionSwitch.On.Equals(this.prog.Option.GetValue(OptionId.COMPARATOR)) ? 1 : 0);
            this.brg.OutputAlias("QC_CAPUsed", this.prog.Config.IsAnySet(ConfigId.COMPARATOR_CAPTURE) ? 1 : 0);
            this.brg.OutputAlias("QC_CNTUsed", this.prog.Config.IsAnySet(ConfigId.COUNTER) ? 1 : 0);
            this.brg.OutputAlias("QC_Int256usUsed", this.prog.Paths.ContainsKey("Int_256us") ? 1 : 0);
            this.brg.OutputAlias("QC_Int512usUsed", this.prog.Paths.ContainsKey("Int_512us") ? 1 : 0);
            this.brg.OutputAlias("QC_Int1msUsed", this.prog.Paths.ContainsKey("Int_1ms") ? 1 : 0);
            this.brg.OutputAlias("QC_Int16msUsed", this.prog.Paths.ContainsKey("Int_16ms") ? 1 : 0);
            this.brg.OutputAlias("QC_IntTMRUsed", this.prog.Paths.ContainsKey("Int_Tmr") ? 1 : 0);
            this.brg.OutputAlias("QC_IntSPIUsed", 0);
            this.brg.OutputAlias("QC_IntCMPUsed", this.prog.Paths.ContainsKey("Int_CMP") ? 1 : 0);
            this.brg.OutputAlias("QC_TMRUsed", this.prog.Config.IsAnySet(ConfigId.TIMER, ConfigId.COUNTER) ? 1 : 0);
            // Each background player is enabled when its path collection holds at least one path.
            this.brg.OutputAlias("BG1_Enable", this.prog.Bg1Paths.Count > 0 ? 1 : 0);
            this.brg.OutputAlias("BG2_Enable", this.prog.Bg2Paths.Count > 0 ? 1 : 0);
            this.brg.OutputAlias("QC_SleepUsed", this.prog.Paths.ContainsKey("Sleep") ? 1 : 0);
            this.brg.OutputAlias("QC_WakeupUsed", this.prog.Paths.ContainsKey("Wakeup") ? 1 : 0);
            this.brg.OutputAlias("QC_MainUsed", this.prog.Paths.ContainsKey("Main") ? 1 : 0);
            this.brg.OutputAlias("QC_IntUsed", this.prog.Paths.ContainsKey("Interrupt") ? 1 : 0);

            // Playback Voice----------------------------------------
            this.brg.OutputAlias("Speech", this.prog.Config.IsAnySet(ConfigId.FG_PLAYV, ConfigId.BG1_PLAYV, ConfigId.BG2_PLAYV, ConfigId.FG_PLAYVS, ConfigId.BG1_PLAYVS, ConfigId.BG2_PLAYVS, ConfigId.FG_PLAYV_R1, ConfigId.FG_PLAYV_R2, ConfigId.FG_PLAYV_R3, ConfigId.FG_PLAYVS_R1, ConfigId.FG_PLAYVS_R2, ConfigId.FG_PLAYVS_R3, ConfigId.BG1_PLAYV_R1, ConfigId.BG1_PLAYV_R2, ConfigId.BG1_PLAYV_R3, ConfigId.BG1_PLAYVS_R1, ConfigId.BG1_PLAYVS_R2, ConfigId.BG1_PLAYVS_R3, ConfigId.BG2_PLAYV_R1, ConfigId.BG2_PLAYV_R2, ConfigId.BG2_PLAYV_R3, ConfigId.BG2_PLAYVS_R1, ConfigId.BG2_PLAYVS_R2, ConfigId.BG2_PLAYVS_R3, ConfigId.STOPV, ConfigId.STOPV_CH0, ConfigId.STOPV_CH1, ConfigId.STOPV_CH2, ConfigId.STOPV_CH3, ConfigId.STOPV_CH4, ConfigId.STOPV_CH5, ConfigId.PAUSEV, ConfigId.PAUSEV_CH0, ConfigId.PAUSEV_CH1, ConfigId.PAUSEV_CH2, ConfigId.PAUSEV_CH3, ConfigId.PAUSEV_CH4, ConfigId.PAUSEV_CH5, ConfigId.RESUMEV, ConfigId.RESUMEV_CH0, ConfigId.RESUMEV_CH1, ConfigId.RESUMEV_CH2, ConfigId.RESUMEV_CH3, ConfigId.RESUMEV_CH4, ConfigId.RESUMEV_CH5, ConfigId.FG_WAITV_N, ConfigId.BG1_WAITV_N, ConfigId.BG2_WAITV_N, ConfigId.ALL_WAITV_N, ConfigId.VOICE_CH0, ConfigId.VOICE_CH1, ConfigId.VOICE_CH2, ConfigId.VOICE_CH3, ConfigId.VOICE_CH4, ConfigId.VOICE_CH5) ? 1 : 0);
            // Each per-player flag covers that player's plain and sentence voice plays, including
            // their R1 to R3 variants.
            this.brg.OutputAlias("FG_PlaySPH", this.prog.Config.IsAnySet(ConfigId.FG_PLAYV, ConfigId.FG_PLAYVS, ConfigId.FG_PLAYV_R1, ConfigId.FG_PLAYV_R2, ConfigId.FG_PLAYV_R3, ConfigId.FG_PLAYVS_R1, ConfigId.FG_PLAYVS_R2, ConfigId.FG_PLAYVS_R3) ? 1 : 0);
            this.brg.OutputAlias("BG1_PlaySPH", this.prog.Config.IsAnySet(ConfigId.BG1_PLAYV, ConfigId.BG1_PLAYVS, ConfigId.BG1_PLAYV_R1, ConfigId.BG1_PLAYV_R2, ConfigId.BG1_PLAYV_R3, ConfigId.BG1_PLAYVS_R1, ConfigId.BG1_PLAYVS_R2, ConfigId.BG1_PLAYVS_R3) ? 1 : 0);
            this.brg.OutputAlias("BG2_PlaySPH", this.prog.Config.IsAnySet(ConfigId.BG2_PLAYV, ConfigId.BG2_PLAYVS, ConfigId.BG2_PLAYV_R1, ConfigId.BG2_PLAYV_R2, ConfigId.BG2_PLAYV_R3, ConfigId.BG2_PLAYVS_R1, ConfigId.BG2_PLAYVS_R2, ConfigId.BG2_PLAYVS_R3) ? 1 : 0);
            // SPH_PlayByIdx covers the R2 and R3 variants and SPH_SRBYIDX the R1 and R3 variants,
            // so an R3 play sets both.
            this.brg.OutputAlias("SPH_PlayByIdx", this.prog.Config.IsAnySet(ConfigId.FG_PLAYV_R2, ConfigId.FG_PLAYV_R3, ConfigId.FG_PLAYVS_R2, ConfigId.FG_PLAYVS_R3, ConfigId.BG1_PLAYV_R2, ConfigId.BG1_PLAYV_R3, ConfigId.BG1_PLAYVS_R2, ConfigId.BG1_PLAYVS_R3, ConfigId.BG2_PLAYV_R2, ConfigId.BG2_PLAYV_R3, ConfigId.BG2_PLAYVS_R2, ConfigId.BG2_PLAYVS_R3) ? 1 : 0);
            this.brg.OutputAlias("SPH_SRBYIDX", this.prog.Config.IsAnySet(ConfigId.FG_PLAYV_R1, ConfigId.FG_PLAYV_R3, ConfigId.FG_PLAYVS_R1, ConfigId.FG_PLAYVS_R3, ConfigId.BG1_PLAYV_R1, ConfigId.BG1_PLAYV_R3, ConfigId.BG1_PLAYVS_R1, ConfigId.BG1_PLAYVS_R3, ConfigId.BG2_PLAYV_R1, ConfigId.BG2_PLAYV_R3, ConfigId.BG2_PLAYVS_R1, ConfigId.BG2_PLAYVS_R3) ? 1 : 0);
            // Voice file count; the sample-rate count that follows is fixed at 48.
            this.brg.OutputAlias("D_QC_SphCnt", this.prog.VoiceFiles.Count);
            this.brg.OutputAlias("D_QC_SphSrCnt", 48);
            // The block is entered when any of four cases holds: a per-channel voice pause, a
            // voice play with a player pause, a SPI pause, or a sentence voice play with a
            // sentence pause. Because && binds tighter than ||, each pair forms one case.
            if (this.prog.Config.IsAnySet(ConfigId.PAUSEV_CH0, ConfigId.PAUSEV_CH1, ConfigId.PAUSEV_CH2, ConfigId.PAUSEV_CH3, ConfigId.PAUSEV_CH4, ConfigId.PAUSEV_CH5) || this.prog.Config.IsAnySet(CompositeConfigId.PLAYV) && this.prog.Config.IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2) || this.prog.Config.IsAnySet(ConfigId.SPI_PAUSE) || this.prog.Config.IsAnySet(ConfigId.SENTENCE_PLAYV) && this.prog.Config.IsAnySet(ConfigId.PAUSES))
            {
                // SPH_Pause follows three of those cases. When only SPI_PAUSE caused entry it
                // stays 0, although bit 0 of the channel mask is still set further down.
                var spi_pause = this.prog.Config.IsAnySet(ConfigId.PAUSEV_CH0, ConfigId.PAUSEV_CH1, ConfigId.PAUSEV_CH2, ConfigId.PAUSEV_CH3, ConfigId.PAUSEV_CH4, ConfigId.PAUSEV_CH5);
                if (this.prog.Config.IsAnySet(CompositeConfigId.PLAYV) && this.prog.Config.IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2))
                {
                    spi_pause = true;
                }

                if (this.prog.Config.IsAnySet(ConfigId.SENTENCE_PLAYV) && this.prog.Config.IsAnySet(ConfigId.PAUSES))
                {
                    spi_pause = true;
                }

                this.brg.OutputAlias("SPH_Pause", spi_pause ? 1 : 0);
                // Channel mask with bit n for channel n, 0x01 to 0x20 for channels 0 to 5; the
                // per-channel pauses set their bits first.
                var audioPauseCh = 0;
                if (this.prog.Config.IsAnySet(ConfigId.PAUSEV_CH0))
                {
                    audioPauseCh |= 1;
                }

                if (this.prog.Config.IsAnySet(ConfigId.PAUSEV_CH1))
                {
                    audioPauseCh |= 2;
                }

                if (this.prog.Config.IsAnySet(ConfigId.PAUSEV_CH2))
                {
                    audioPauseCh |= 4;
                }

                if (this.prog.Config.IsAnySet(ConfigId.PAUSEV_CH3))
                {
                    audioPauseCh |= 8;
                }

                if (this.prog.Config.IsAnySet(ConfigId.PAUSEV_CH4))
                {
                    audioPauseCh |= 0x10;
                }

                if (this.prog.Config.IsAnySet(ConfigId.PAUSEV_CH5))
                {
                    audioPauseCh |= 0x20;
                }

                // A player pause combined with a voice channel, or a sentence pause with a
                // sentence voice channel, also sets that channel's bit; SPI_VOICE sets bit 0 as
                // well.
                if (this.prog.Config.IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2) && this.prog.Config.IsAnySet(ConfigId.VOICE_CH0) || this.prog.Config.IsAnySet(ConfigId.PAUSES) && this.prog.Config.IsAnySet(ConfigId.SENTENCE_VOICE_CH0) || this.prog.Config.IsAnySet(ConfigId.SPI_VOICE))
                {
                    audioPauseCh |= 1;
                }

                if (this.prog.Config.IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2) && this.prog.Config.IsAnySet(ConfigId.VOICE_CH1) || (this.prog.Config.IsAnySet(ConfigId.PAUSES) && this.prog.Config.IsAnySet(ConfigId.SENTENCE_VOICE_CH1)))
                {
                    audioPauseCh |= 2;
                }

                if (this.prog.Config.IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2) && this.prog.Config.IsAnySet(ConfigId.VOICE_CH2) || (this.prog.Config.IsAnySet(ConfigId.PAUSES) && this.prog.Config.IsAnySet(ConfigId.SENTENCE_VOICE_CH2)))
                {
                    audioPauseCh |= 4;
                }

                if (this.prog.Config.IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2) && this.prog.Config.IsAnySet(ConfigId.VOICE_CH3) || (this.prog.Config.IsAnySet(ConfigId.PAUSES) && this.prog.Config.IsAnySet(ConfigId.SENTENCE_VOICE_CH3)))
                {
                    audioPauseCh |= 8;
                }

                if (this.prog.Config.IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2) && this.prog.Config.IsAnySet(ConfigId.VOICE_CH4) || (this.prog.Config.IsAnySet(ConfigId.PAUSES) && this.prog.Config.IsAnySet(ConfigId.SENTENCE_VOICE_CH4)))
                {
                    audioPauseCh |= 0x10;
                }

                if (this.prog.Config.IsAnySet(ConfigId.PAUSE_FG, ConfigId.PAUSE_BG1, ConfigId.PAUSE_BG2) && this.prog.Config.IsAnySet(ConfigId.VOICE_CH5) || (this.prog.Config.IsAnySet(ConfigId.PAUSES) && this.prog.Config.IsAnySet(ConfigId.SENTENCE_VOICE_CH5)))
                {
                    audioPauseCh |= 0x20;
                }

                // Bits for channels without a VOICE_CHn flag are then cleared, whatever set them.
                // PAUSEV_CH2 without VOICE_CH2 leaves bit 2 at 0.
                if (!this.prog.Config.IsAnySet(ConfigId.VOICE_CH0))
                {
                    audioPauseCh &= ~0x01; 
                }

                if (!this.prog.Config.IsAnySet(ConfigId.VOICE_CH1))
                {
                    audioPauseCh &= ~0x02; 
                }

                if (!this.prog.Config.IsAnySet(ConfigId.VOICE_CH2))
                {
                    audioPauseCh &= ~0x04; 
                }

                if (!this.prog.Config.IsAnySet(ConfigId.VOICE_CH3))
                {
                    audioPauseCh &= ~0x08; 
                }

                if (!this.prog.Config.IsAnySet(ConfigId.VOICE_CH4))
                {
                    audioPauseCh &= ~0x10; 
                }

                if (!this.prog.Config.IsAnySet(ConfigId.VOICE_CH5))
                {
                    audioPauseCh &= ~0x20; 
                }

                // This comes after the clearing step, so a SPI pause keeps bit 0 set even without
                // VOICE_CH0.
                if (this.prog.Config.IsAnySet(ConfigId.SPI_PAUSE))
                {
                    audioPauseCh |= 1;
                }

                this.brg.OutputAlias("D_SPH_PauseCh", audioPauseCh);
            }
            else
            {
                // Without any pause case, both the flag and the channel mask are 0.
                this.brg.OutputAlias("SPH_Pause", 0);
                this.brg.OutputAlias("D_SPH_PauseCh", 0);
            }

            // The default sample rate is passed through a utility conversion before output.
            this.brg.OutputAlias("D_QC_SphDefSr", Quaneno.QCode.Compiler.Util.Utility.convertNY6Ph(8000));
            // Mixed-play mask: each VOICE_MIXED_CHn that is set contributes bit n through its
            // array index, so channels 1 and 3 give 0x0A. Any SPI play configuration also sets bit
            // 0.
            var mixAutioCh = 0;
            foreach (var config in new[] { ConfigId.VOICE_MIXED_CH0, ConfigId.VOICE_MIXED_CH1, ConfigId.VOICE_MIXED_CH2, ConfigId.VOICE_MIXED_CH3, ConfigId.VOICE_MIXED_CH4, ConfigId.VOICE_MIXED_CH5 }.Select((o, i) => new KeyValuePair<int, ConfigId>(i, o)).Where(o => this.prog.Config.IsAnySet(o.Value)))
            {
                mixAutioCh |= (1 << config.Key);
            }

            if (this.prog.Config.IsAnySet(CompositeConfigId.SPIPLAY))
            {
                mixAutioCh |= 1;
            }

            this.brg.OutputAlias("D_SPH_MixPlayCh", mixAutioCh);
            this.brg.OutputAlias("FG_PlayDly", this.prog.Config.IsAnySet(ConfigId.FG_DELAY) ? 1 : 0);
            this.brg.OutputAlias("BG1_PlayDly", this.prog.Config.IsAnySet(ConfigId.BG1_DELAY) ? 1 : 0);
            this.brg.OutputAlias("BG2_PlayDly", this.prog.Config.IsAnySet(ConfigId.BG2_DELAY) ? 1 : 0);
            // MIDI support is switched on by any melody play, pause, stop, resume, note, wait or
            // channel volume configuration listed here.
            this.brg.OutputAlias("MIDI", this.prog.Config.IsAnySet(ConfigId.FG_PLAYM, ConfigId.FG_PLAYMS, ConfigId.BG1_PLAYM, ConfigId.BG1_PLAYMS, ConfigId.BG2_PLAYM, ConfigId.BG2_PLAYMS, ConfigId.PAUSEM, ConfigId.STOPM, ConfigId.RESUMEM, ConfigId.FG_PLAYM_R, ConfigId.BG1_PLAYM_R, ConfigId.BG2_PLAYM_R, ConfigId.FG_PLAYMS_R, ConfigId.BG1_PLAYMS_R, ConfigId.BG2_PLAYMS_R, ConfigId.FG_ONEKEY_ONENOTE, ConfigId.BG1_ONEKEY_ONENOTE, ConfigId.BG2_ONEKEY_ONENOTE, ConfigId.NOTEON_CH0, ConfigId.NOTEON_CH1, ConfigId.NOTEON_CH2, ConfigId.NOTEON_CH3, ConfigId.NOTEON_CH4, ConfigId.NOTEON_CH5, ConfigId.NOTEON_CH6, ConfigId.NOTEON_CH7, ConfigId.FG_WAITM_N, ConfigId.BG1_WAITM_N, ConfigId.BG2_WAITM_N, ConfigId.M_CH1_VOL, ConfigId.M_CH2_VOL, ConfigId.M_CH3_VOL, ConfigId.M_CH4_VOL, ConfigId.M_CH5_VOL, ConfigId.M_CH6_VOL, ConfigId.M_CH10_VOL, ConfigId.FG_SINGLE_NOTE, ConfigId.BG1_SINGLE_NOTE, ConfigId.BG2_SINGLE_NOTE) ? 1 : 0);
            this.brg.OutputAlias("FG_PlayMid", this.prog.Config.IsAnySet(ConfigId.FG_PLAYM, ConfigId.FG_PLAYM_R, ConfigId.FG_PLAYMS, ConfigId.FG_PLAYMS_R) ? 1 : 0);
            this.brg.OutputAlias("BG1_PlayMid", this.prog.Config.IsAnySet(ConfigId.BG1_PLAYM, ConfigId.BG1_PLAYM_R, ConfigId.BG1_PLAYMS, ConfigId.BG1_PLAYMS_R) ? 1 : 0);
            this.brg.OutputAlias("BG2_PlayMid", this.prog.Config.IsAnySet(ConfigId.BG2_PLAYM, ConfigId.BG2_PLAYM_R, ConfigId.BG2_PLAYMS, ConfigId.BG2_PLAYMS_R) ? 1 : 0);
            // Play-by-index follows the R variants of the melody plays for all three players.
            this.brg.OutputAlias("MID_PLAYBYIDX", this.prog.Config.IsAnySet(ConfigId.FG_PLAYM_R, ConfigId.BG1_PLAYM_R, ConfigId.BG2_PLAYM_R, ConfigId.FG_PLAYMS_R, ConfigId.BG1_PLAYMS_R, ConfigId.BG2_PLAYMS_R) ? 1 : 0);
            this.brg.OutputAlias("FG_NOTEON",  this.prog.Config.IsAnySet(ConfigId.FG_SINGLE_NOTE) ? 1 : 0);
            this.brg.OutputAlias("BG1_NOTEON",  this.prog.Config.IsAnySet(ConfigId.BG1_SINGLE_NOTE) ? 1 : 0);
            this.brg.OutputAlias("BG2_NOTEON",  this.prog.Config.IsAnySet(ConfigId.BG2_SINGLE_NOTE) ? 1 : 0);
              this.brg.OutputAlias("QC_InstRegTbr", this.prog.Config.IsAnySet(ConfigId.INSTRUMENT_BY_REGISTER) ? 1 : 0);
            this.brg.OutputAlias("QC_DrumRegTbr", this.prog.Config.IsAnySet(ConfigId.DRUM_BY_REGISTER) ? 1 : 0);
            // The instrument range comes from the melody database result obtained through AsMd3:
            // the lowest and highest GmIndex, or 0 and 0 when there are no instruments. These
            // aliases appear only when instrument-by-register is configured.
            if (this.prog.Config.IsAnySet(ConfigId.INSTRUMENT_BY_REGISTER))
            {
                int instMin = 0, instMax = 0;
                if (convertService[components.AsMd3()].Instruments.Any())
                {
                    instMin = convertService[components.AsMd3()].Instruments.Min(inst => inst.GmIndex);
                    instMax = convertService[components.AsMd3()].Instruments.Max(inst => inst.GmIndex);
                }

                this.brg.OutputAlias("D_QC_InstMinNum", instMin);
                this.brg.OutputAlias("D_QC_InstMaxNum", instMax);
            }

            // Drum numbers work the same way, using the min and max of the drum list, or 0 and 0
            // when it is empty.
            if (this.prog.Config.IsAnySet(ConfigId.DRUM_BY_REGISTER))
            {
                int drumMin = 0, drumMax = 0;
                if (convertService[components.AsMd3()].Drums.Any())
                {
                    drumMin = convertService[components.AsMd3()].Drums.Min();
                    drumMax = convertService[components.AsMd3()].Drums.Max();
                }

                this.brg.OutputAlias("D_QC_DrumMinNum", drumMin);
                this.brg.OutputAlias("D_QC_DrumMaxNum", drumMax);
            }

            this.brg.OutputAlias("MID_ChMute", this.prog.Config.IsAnySet(ConfigId.MUTE) ? 1 : 0);
            this.brg.OutputAlias("MID_ChVolCtrl", this.prog.Config.IsAnySet(ConfigId.M_CH1_VOL, ConfigId.M_CH2_VOL, ConfigId.M_CH3_VOL, ConfigId.M_CH4_VOL, ConfigId.M_CH5_VOL, ConfigId.M_CH6_VOL, ConfigId.M_CH10_VOL) ? 1 : 0);
            this.brg.OutputAlias("MID_TempoCtrl", this.prog.Config.IsAnySet(ConfigId.TEMPO) ? 1 : 0);
            this.brg.OutputAlias("MID_KeyNote", this.prog.Config.IsAnySet(ConfigId.FG_ONEKEY_ONENOTE, ConfigId.BG1_ONEKEY_ONENOTE, ConfigId.BG2_ONEKEY_ONENOTE) ? 1 : 0);
            this.brg.OutputAlias("D_MID_KeyNoteCh", 1);
            this.brg.OutputAlias("MID_TimbreChg", this.prog.Config.IsAnySet(ConfigId.INSTRUMENT) ? 1 : 0);
            this.brg.OutputAlias("MID_Glissando", this.prog.Config.IsAnySet(ConfigId.GLISS) ? 1 : 0);
            // Several MIDI values, here and in the rapid options below, are written as the raw
            // option value without conversion.
            this.brg.OutputAlias("D_MID_MaxSgleNote", this.prog.Option.GetValue(OptionId.MIDI_SINGLE_NOTE_RELEASE_CHANNEL));
            // Mark channels are 1-based path indexes. Across all melody mark states, the smallest
            // and largest index with a real path are taken and one is added. A state with paths
            // only at indices 0 and 2 gives min 1 and max 3; with no paths at all, both sentinels
            // turn into 0.
            var maxMark = -1;
            var minMark = int.MaxValue;
            foreach (var item in this.prog.MelodyMarkStates)
            {
                for (var i = 0; i < item.Value.Paths.Count; i++)
                {
                    if (!item.Value.Paths[i].IsNoPath)
                    {
                        var ch = i + 1;
                        if (ch > maxMark)
                        {
                            maxMark = ch;
                        }

                        if (ch < minMark)
                        {
                            minMark = ch;
                        }
                    }
                }
            }

            this.brg.OutputAlias("D_QC_MidMarkState", this.prog.MelodyMarkStates.Count);
            this.brg.OutputAlias("D_QC_MidMaxMark", maxMark == -1 ? 0 : maxMark);
            this.brg.OutputAlias("D_QC_MidMinMark", minMark == int.MaxValue ? 0 : minMark);
            this.brg.OutputAlias("D_QC_MidNoteState", this.prog.NoteOnStates.Count);
            // Note-on channel mask: each path index with a real path sets bit i, except index 6,
            // which sets 0x200 instead. Indices 0 and 6 together give 0x201.
            var noteMark = 0;
            foreach (var item in this.prog.NoteOnStates)
            {
                for (var i = 0; i < item.Value.Paths.Count; i++)
                {
                    if (!item.Value.Paths[i].IsNoPath)
                    {
                        if (i != 6)
                        {
                            noteMark |= 1 << i;
                        }
                        else
                        {
                            noteMark |= 0x200;
                        }
                    }
                }
            }

            this.brg.OutputAlias("D_QC_MidNoteStateCh", noteMark);
            this.brg.OutputAlias("MID_RapidOff", OptionSwitch.On.Equals(this.prog.Option.GetValue(OptionId.MIDI_RAPID)) ? 1 : 0);
            this.brg.OutputAlias("D_MID_RapidTime", this.prog.Option.GetValue(OptionId.MIDI_RAPID_TIME));
            this.brg.OutputAlias("D_MID_RapidLev", this.prog.Option.GetValue(OptionId.MIDI_RAPID_VELOCITY));
            this.brg.OutputAlias("MID_Repeat", this.prog.Config.IsAnySet(ConfigId.PLAYM_REPEAT) ? 1 : 0);
            // VISIO is 0 only when none of the listed action, VDX and VIO play configurations is
            // set and there is no SPI VIO content; otherwise it is 1. The ! applies to the
            // IsAnySet result before the &&.
            this.brg.OutputAlias("VISIO", !this.prog.Config.IsAnySet(ConfigId.FG_PLAYA, ConfigId.BG1_PLAYA, ConfigId.BG2_PLAYA, ConfigId.FG_PLAYAS, ConfigId.BG1_PLAYAS, ConfigId.BG2_PLAYAS, ConfigId.FG_PLAYA_VIO, ConfigId.BG1_PLAYA_VIO, ConfigId.BG2_PLAYA_VIO, ConfigId.FG_PLAYAS_VIO, ConfigId.BG1_PLAYAS_VIO, ConfigId.BG2_PLAYAS_VIO, ConfigId.ACTION_CH1, ConfigId.ACTION_CH2, ConfigId.ACTION_CH3, ConfigId.ACTION_CH4, ConfigId.ACTION_CH5, ConfigId.ACTION_CH6, ConfigId.ACTION_CH7, ConfigId.ACTION_CH8, ConfigId.ACTION_TYPE_VDX_CH1, ConfigId.ACTION_TYPE_VDX_CH2, ConfigId.ACTION_TYPE_VDX_CH3, ConfigId.ACTION_TYPE_VDX_CH4, ConfigId.ACTION_TYPE_VDX_CH5, ConfigId.ACTION_TYPE_VDX_CH6, ConfigId.ACTION_TYPE_VDX_CH7, ConfigId.ACTION_TYPE_VDX_CH8, ConfigId.ACTION_TYPE_VIX_CH1, ConfigId.ACTION_TYPE_VIX_CH2, ConfigId.ACTION_TYPE_VIX_CH3, ConfigId.ACTION_TYPE_VIX_CH4, ConfigId.ACTION_TYPE_VIX_CH5, ConfigId.ACTION_TYPE_VIX_CH6, ConfigId.ACTION_TYPE_VIX_CH7, ConfigId.ACTION_TYPE_VIX_CH8, ConfigId.ACTION_MARK, ConfigId.ACTION_MARK_CH1, ConfigId.ACTION_MARK_CH2, ConfigId.ACTION_MARK_CH3, ConfigId.ACTION_MARK_CH4, ConfigId.ACTION_MARK_CH5, ConfigId.ACTION_MARK_CH6, ConfigId.ACTION_MARK_CH7, ConfigId.ACTION_MARK_CH8, ConfigId.FG_WAITA_N, ConfigId.BG1_WAITA_N, ConfigId.BG2_WAITA_N, ConfigId.ALL_WAITA_N, ConfigId.STOPA, ConfigId.RESUMEA, ConfigId.PAUSEA, ConfigId.OUTPUT_VDX) && (spiInfo == null || !spiInfo.ContainsVIO) ? 0 : 1);
            this.brg.OutputAlias("FG_PLAYVIO", this.prog.Config.IsAnySet(ConfigId.FG_PLAYA, ConfigId.FG_PLAYA_VIO, ConfigId.FG_PLAYAS, ConfigId.FG_PLAYAS_VIO) ? 1 : 0);
            this.brg.OutputAlias("BG1_PLAYVIO", this.prog.Config.IsAnySet(ConfigId.BG1_PLAYA, ConfigId.BG1_PLAYA_VIO, ConfigId.BG1_PLAYAS, ConfigId.BG1_PLAYAS_VIO) ? 1 : 0);
            this.brg.OutputAlias("BG2_PLAYVIO", this.prog.Config.IsAnySet(ConfigId.BG2_PLAYA, ConfigId.BG2_PLAYA_VIO, ConfigId.BG2_PLAYAS, ConfigId.BG2_PLAYAS_VIO) ? 1 : 0);
            // VIO_Count is the highest action channel configured, checked from 8 down. With
            // ACTION_CH2 and ACTION_CH5 set it is 5; with none it is 0.
            var viocnt = 0;
            if (this.prog.Config.IsAnySet(ConfigId.ACTION_CH8))
            {
                viocnt = 8;
            }
            else if (this.prog.Config.IsAnySet(ConfigId.ACTION_CH7))
            {
                viocnt = 7;
            }
            else if (this.prog.Config.IsAnySet(ConfigId.ACTION_CH6))
            {
                viocnt = 6;
            }
            else if (this.prog.Config.IsAnySet(ConfigId.ACTION_CH5))
            {
                viocnt = 5;
            }
            else if (this.prog.Config.IsAnySet(ConfigId.ACTION_CH4))
            {
                viocnt = 4;
            }
            else if (this.prog.Config.IsAnySet(ConfigId.ACTION_CH3))
            {
                viocnt = 3;
            }
            else if (this.prog.Config.IsAnySet(ConfigId.ACTION_CH2))
            {
                viocnt = 2;
            }
            else if (this.prog.Config.IsAnySet(ConfigId.ACTION_CH1))
            {
                viocnt = 1;
            }

            this.brg.OutputAlias("VIO_Count", viocnt);
            // VDX control is switched on by any VDX action type or VDX output configuration.
            this.brg.OutputAlias("vio_vdxctrl", this.prog.Config.IsAnySet(ConfigId.ACTION_TYPE_VDX_CH1, ConfigId.ACTION_TYPE_VDX_CH2, ConfigId.ACTION_TYPE_VDX_CH3, ConfigId.ACTION_TYPE_VDX_CH4, ConfigId.ACTION_TYPE_VDX_CH5, ConfigId.ACTION_TYPE_VDX_CH6, ConfigId.ACTION_TYPE_VDX_CH7, ConfigId.ACTION_TYPE_VDX_CH8, ConfigId.OUTPUT_VDX) ? 1 : 0);
            // Collects every port used by VDX pins or action pins in first-seen order, plus a
            // per-port mask of the feet used. A pin listed twice sets the same bit again, so the
            // mask is unchanged.
            var vioPortCfm = new List<MicronPort>();
            var vioPortMask = new Dictionary<MicronPort, int>();
            var drums = this.context.ServiceProvider.GetService<IVdxService>();
            var action = this.context.ServiceProvider.GetService<IActionService>();
            foreach (var port in drums.VdxPins.Concat(action.Pins.Select(p => p.Name)))
            {
                if (!vioPortCfm.Contains(port.Port))
                {
                    vioPortCfm.Add(port.Port);
                }

                var cfg = 0;
                if (vioPortMask.ContainsKey(port.Port))
                {
                    cfg = vioPortMask[port.Port];
                }

                cfg |= 1 << (int)port.Feet;
                vioPortMask[port.Port] = cfg;
            }

            // Sorting by the port enum value fixes which slot each port takes.
            vioPortCfm.Sort();
            // Six slots are always written, with 0 for both port and mask when no port fills a
            // slot. Only the first six sorted ports get a slot, while D_VIO_VdxActNum below counts
            // every port, four per port.
            for (var i = 0; i < 6; i++)
            {
                if (i < vioPortCfm.Count)
                {
                    // The port alias is 20 plus twice the port's enum value, so a port with value
                    // 2 gives 24. Unlike the serial-control aliases, this uses the raw enum value
                    // rather than the offset from A.
                    this.brg.OutputAlias("P_VIO_VdxPort" + i, 20 + ((int)vioPortCfm[i] * 2));
                    this.brg.OutputAlias("C_VIO_VdxMask" + i, vioPortMask[vioPortCfm[i]]);
                }
                else
                {
                    this.brg.OutputAlias("P_VIO_VdxPort" + i, 0);
                    this.brg.OutputAlias("C_VIO_VdxMask" + i, 0);
                }
            }

            this.brg.OutputAlias("D_VIO_VdxActNum", vioPortCfm.Count * 4);
            this.brg.OutputAlias("FG_SecRpt", this.prog.Config.IsAnySet(ConfigId.FG_LOOP) ? 1 : 0);
            this.brg.OutputAlias("BG1_SecRpt", this.prog.Config.IsAnySet(ConfigId.BG1_LOOP) ? 1 : 0);
            this.brg.OutputAlias("BG2_SecRpt", this.prog.Config.IsAnySet(ConfigId.BG2_LOOP) ? 1 : 0);
            this.brg.OutputAlias("FG_PlayRpt", this.prog.Config.IsAnySet(ConfigId.FG_PLAY_REPEAT) ? 1 : 0);
            this.brg.OutputAlias("BG1_PlayRpt", this.prog.Config.IsAnySet(ConfigId.BG1_PLAY_REPEAT) ? 1 : 0);
            this.brg.OutputAlias("BG2_PlayRpt", this.prog.Config.IsAnySet(ConfigId.BG2_PLAY_REPEAT) ? 1 : 0);
            this.brg.OutputAlias("SENTENCE", this.prog.Config.IsAnySet(ConfigId.FG_PLAYS, ConfigId.BG1_PLAYS, ConfigId.BG2_PLAYS) ? 1 : 0);
            // Table use follows the program's table count, not a configuration flag.
            this.brg.OutputAlias("QC_TabUsed", this.prog.Tables.Count > 0 ? 1 : 0);
            this.brg.OutputAlias("FG_PLAYSTC", this.prog.Config.IsAnySet(ConfigId.FG_PLAYS) ? 1 : 0);
            this.brg.OutputAlias("BG1_PLAYSTC", this.prog.Config.IsAnySet(ConfigId.BG1_PLAYS) ? 1 : 0);
            this.brg.OutputAlias("BG2_PLAYSTC", this.prog.Config.IsAnySet(ConfigId.BG2_PLAYS) ? 1 : 0);
            // A general STOP switches on the stop flag for all three players; STOP_BG switches it
            // on for both background players.
            this.brg.OutputAlias("FG_StopUsed", this.prog.Config.IsAnySet(ConfigId.STOP, ConfigId.STOPD_FG) ? 1 : 0);
            this.brg.OutputAlias("BG1_StopUsed", this.prog.Config.IsAnySet(ConfigId.STOP, ConfigId.STOP_BG, ConfigId.STOP_BG1) ? 1 : 0);
            this.brg.OutputAlias("BG2_StopUsed", this.prog.Config.IsAnySet(ConfigId.STOP, ConfigId.STOP_BG, ConfigId.STOP_BG2) ? 1 : 0);
            this.brg.OutputAlias("FG_PauseUsed", this.prog.Config.IsAnySet(ConfigId.PAUSE_FG) ? 1 : 0);
            this.brg.OutputAlias("BG1_PauseUsed", this.prog.Config.IsAnySet(ConfigId.PAUSE_BG1) ? 1 : 0);
            this.brg.OutputAlias("BG2_PauseUsed", this.prog.Config.IsAnySet(ConfigId.PAUSE_BG2) ? 1 : 0);
            this.brg.OutputAlias("SYS_Mult", this.prog.Config.IsAnySet(ConfigId.VAROP_MULTIPLY) ? 1 : 0);
            this.brg.OutputAlias("QC_DivUsed", this.prog.Config.IsAnySet(ConfigId.VAROP_DIVIDE) ? 1 : 0);
            // Counts the players that have sentence play configured, from 0 to 3.
            var stcCount = 0;
            if (this.prog.Config.IsAnySet(ConfigId.FG_PLAYS))
            {
                stcCount++;
            }

            if (this.prog.Config.IsAnySet(ConfigId.BG1_PLAYS))
            {
                stcCount++;
            }

            if (this.prog.Config.IsAnySet(ConfigId.BG2_PLAYS))
            {
                stcCount++;
            }

            this.brg.OutputAlias("STC_Count", stcCount);
            // Serial control is 1 only in host mode; the data bit count is fixed at 16.
            this.brg.OutputAlias("SC", SerialControlMode.Host.Equals(this.prog.Option.GetValue(OptionId.SERIAL_CONTROL)) ? 1 : 0);
            this.brg.OutputAlias("SC_DataLatch", SerialControlSpiClockTrigger.Rise.Equals(this.prog.Option.GetValue(OptionId.SERIAL_CONTROL_SPI_CLOCK_TRIGGER)) ? 1 : 0);
            this.brg.OutputAlias("D_SC_DataBit", 16);
            // int.MaxValue cast to the port enum marks that no clock pin is set. Only the clock
            // pin decides the port behind P_SC_Ctrl and P_SC_Data.
            MicronPort scPort = (MicronPort)int.MaxValue;
            if (this.prog.Option.IsOptionSet(OptionId.SERIAL_CONTROL_PIN_CLOCK))
            {
                var pin = (PinName)this.prog.Option.GetValue(OptionId.SERIAL_CONTROL_PIN_CLOCK);
                scPort = pin.Port;
                // The clock mask is written whenever the clock pin option is set, in any serial
                // mode, while the data mask below also requires host mode.
                this.brg.OutputAlias("C_SC_Clk", (1 << (int)pin.Feet));
            }
            else
            {
                this.brg.OutputAlias("C_SC_Clk", 0);
            }

            if (SerialControlMode.Host.Equals(this.prog.Option.GetValue(OptionId.SERIAL_CONTROL)) && this.prog.Option.IsOptionSet(OptionId.SERIAL_CONTROL_PIN_DATA))
            {
                var pin = (PinName)this.prog.Option.GetValue(OptionId.SERIAL_CONTROL_PIN_DATA);
                this.brg.OutputAlias("C_SC_Dat", 1 << (int)pin.Feet);
            }
            else
            {
                this.brg.OutputAlias("C_SC_Dat", 0);
            }

            if (scPort == (MicronPort)int.MaxValue)
            {
                // Without a clock pin, both port aliases are 0, even when a data pin exists.
                this.brg.OutputAlias("P_SC_Ctrl", 0);
                this.brg.OutputAlias("P_SC_Data", 0);
            }
            else
            {
                // For a port two places after A, this gives 25 for control and 24 for data.
                this.brg.OutputAlias("P_SC_Ctrl", 21 + (((int)scPort - (int)MicronPort.A) * 2));
                this.brg.OutputAlias("P_SC_Data", 20 + (((int)scPort - (int)MicronPort.A) * 2));
            }

            // Set to 1 only when an sc_rx path exists and serial control is in host mode.
            if (this.prog.Paths.ContainsKey("sc_rx"))
            {
                if (SerialControlMode.Host.Equals(this.prog.Option.GetValue(OptionId.SERIAL_CONTROL)))
                {
                    this.brg.OutputAlias("QC_ScRxUsed", 1);
                }
                else
                {
                    this.brg.OutputAlias("QC_ScRxUsed", 0);
                }
            }
            else
            {
                this.brg.OutputAlias("QC_ScRxUsed", 0);
            }

            this.brg.OutputBlankLine();
            // The power-on label is always defined. The other labels appear only for paths the
            // program has, in step with the used flags above.
            this.brg.OutputAlias("L_QCP_PowerOn", RenderFormat.FormatPathLabel("poweron"));
            if (this.prog.Paths.ContainsKey("Sleep"))
            {
                this.brg.OutputAlias("L_QCP_Sleep", RenderFormat.FormatPathLabel("Sleep"));
            }

            if (this.prog.Paths.ContainsKey("Wakeup"))
            {
                this.brg.OutputAlias("L_QCP_Wakeup", RenderFormat.FormatPathLabel("Wakeup"));
            }

            if (this.prog.Paths.ContainsKey("Main"))
            {
                this.brg.OutputAlias("L_QCP_Main", RenderFormat.FormatPathLabel("Main"));
            }

            if (this.prog.Paths.ContainsKey("512us"))
            {
                this.brg.OutputAlias("L_QCP_512us", RenderFormat.FormatPathLabel("512us"));
            }

            if (this.prog.Paths.ContainsKey("1ms"))
            {
                this.brg.OutputAlias("L_QCP_1ms", RenderFormat.FormatPathLabel("1ms"));
            }

            if (this.prog.Paths.ContainsKey("2ms"))
            {
                this.brg.OutputAlias("L_QCP_2ms", RenderFormat.FormatPathLabel("2ms"));
            }

            if (this.prog.Paths.ContainsKey("4ms"))
            {
                this.brg.OutputAlias("L_QCP_4ms", RenderFormat.FormatPathLabel("4ms"));
            }

            if (this.prog.Paths.ContainsKey("8ms"))
            {
                this.brg.OutputAlias("L_QCP_8ms", RenderFormat.FormatPathLabel("8ms"));
            }

            if (this.prog.Paths.ContainsKey("Int_256us"))
            {
                this.brg.OutputAlias("L_QCP_Int256us", RenderFormat.FormatPathLabel("Int_256us"));
            }

            if (this.prog.Paths.ContainsKey("Int_512us"))
            {
                this.brg.OutputAlias("L_QCP_Int512us", RenderFormat.FormatPathLabel("Int_512us"));
            }

            if (this.prog.Paths.ContainsKey("Int_1ms"))
            {
                this.brg.OutputAlias("L_QCP_Int1ms", RenderFormat.FormatPathLabel("Int_1ms"));
            }

            if (this.prog.Paths.ContainsKey("Int_16ms"))
            {
                this.brg.OutputAlias("L_QCP_Int16ms", RenderFormat.FormatPathLabel("Int_16ms"));
            }

            if (this.prog.Paths.ContainsKey("int_spi"))
            {
                this.brg.OutputAlias("L_QCP_IntSPI", RenderFormat.FormatPathLabel("int_spi"));
            }

            if (this.prog.Paths.ContainsKey("Interrupt"))
            {
                this.brg.OutputAlias("l_qcp_interrupt", RenderFormat.FormatPathLabel("Interrupt"));
            }

            // The comparator interrupt label requires the option to be both set and On.
            if (this.prog.Option.IsOptionSet(OptionId.COMPARATOR))
            {
                if (OptionSwitch.On.Equals(this.prog.Option.GetValue(OptionId.COMPARATOR)))
                {
                    this.brg.OutputAlias("l_qcp_intcmp", RenderFormat.FormatPathLabel("Int_CMP"));
                }
            }

            // The timer interrupt label is also defined when timer, counter or capture
            // configuration exists, even without an Int_Tmr path.
            if (this.prog.Config.IsAnySet(ConfigId.COMPARATOR_CAPTURE, ConfigId.TIMER, ConfigId.COUNTER) || this.prog.Paths.ContainsKey("Int_Tmr"))
            {
                this.brg.OutputAlias("l_qcp_inttmr", RenderFormat.FormatPathLabel("Int_Tmr"));
            }

            // Provider definitions follow all built-in aliases and labels.
            foreach (var line in this.collectors.OfType<INyasmDefinitionProvider>().SelectMany(o => o.Definitions).SelectMany(o => this.formatterProvider.Format(o)))
            {
                this.brg.Output(line);
            }

            // Without reserved registers the method returns here, so the register listing, the
            // register page aliases, the user RAM header and its include are all skipped.
            if (this.prog.Registers.Count == 0)
            {
                return;
            }

            this.brg.OutputBlockComment("Reserved Registers");
            // A page heading is written whenever the page differs from the previous register's.
            // Registers sorted by page therefore get one heading per page, while out-of-order
            // pages repeat their headings.
            var previousPage = -1;
            foreach (var register in this.prog.Registers)
            {
                if (register.Page != previousPage)
                {
                    this.brg.OutputBlockComment(string.Format("Page {0}", register.Page));
                    previousPage = register.Page;
                }

                // Addresses are written as upper-case hex with a 0x prefix, so 26 becomes 0x1A.
                this.brg.OutputAlias(register.Name, "0x" + register.Address.ToString("X"));
            }

            this.brg.OutputBlankLine();
            this.brg.OutputBlockComment("Reserved Register Pages");
            // Only non-user register pages are listed, using the ToString form of each key and
            // value.
            foreach (var pair in this.prog.RegisterPages.Where(o => !o.Key.IsUser))
            {
                this.brg.OutputAlias(pair.Key.ToString(), pair.Value.ToString());
            }

            this.brg.OutputBlankLine();
            // The user RAM header goes to a separate output opened from the build environment. The
            // using block closes it before the include directive below refers to the file.
            using (var writer = this.context.UserRamHeaderOutput.Open())
            {
                // Steps through 0x1C0 (448) bytes two at a time, giving 224 word names, X0 to
                // X223. Each word and its low half name the even byte and the high half names the
                // odd one, so i = 4 gives X2 and X2L as R4 and X2H as R5.
                for (var i = 0; i < 0x1C0; i += 2)
                {
                    writer.WriteLine("#define X{0} R{1}", i / 2, i);
                    writer.WriteLine("#define X{0}L R{1}", i / 2, i);
                    writer.WriteLine("#define X{0}H R{1}", i / 2, i + 1);
                    writer.WriteLine();
                }

                // Each temporary word alias points at its low register and is written only when
                // both its high and low halves are configured.
                if (this.prog.Config.IsAnySet(ConfigId.VAROP_TEMP1H) && this.prog.Config.IsAnySet(ConfigId.VAROP_TEMP1L))
                {
                    writer.WriteLine(string.Format("#define {0} {1}", RegisterName.VAROP_TEMP1, RegisterName.VAROP_TEMP1L));
                }

                if (this.prog.Config.IsAnySet(ConfigId.VAROP_TEMP2H) && this.prog.Config.IsAnySet(ConfigId.VAROP_TEMP2L))
                {
                    writer.WriteLine(string.Format("#define {0} {1}", RegisterName.VAROP_TEMP2, RegisterName.VAROP_TEMP2L));
                }

                if (this.prog.Config.IsAnySet(ConfigId.VAROP_TEMP3H) && this.prog.Config.IsAnySet(ConfigId.VAROP_TEMP3L))
                {
                    writer.WriteLine(string.Format("#define {0} {1}", RegisterName.VAROP_TEMP3, RegisterName.VAROP_TEMP3L));
                }
            }

            // Included at this point so the word names defined in the file follow the reserved
            // register aliases in the listing.
            this.brg.OutputDirective(string.Format(@"#include ""{0}""", "UserRam.h"));
            this.brg.OutputBlankLine();
        }

        /// <summary>
        /// Writes the optional rolling-code words into the listing. It then generates the option
        /// data through the program profile and writes it, with extra settings, to the option file
        /// through the ICbFileWriter service.
        /// </summary>
        protected void renderConfigBlock()
        {
            if (this.prog.Config.IsAnySet(ConfigId.ROLLING_CODE))
            {
                // With rolling code configured, one zero word is placed at 0x0E and another at
                // 0x0F.
                this.brg.OutputDirective("org 0x0E");
                this.brg.OutputCommand("dw", 0);
                this.brg.OutputDirective("org 0x0F");
                this.brg.OutputCommand("dw", 0);
                this.brg.OutputBlankLine();
            }

            // The profile builds the option data from the whole program; it is passed unchanged to
            // the writer below.
            var opROM = this.prog.Profile.GenerateOption(this.prog);

            var writer = context.ServiceProvider.GetService<ICbFileWriter>();
            var optionService = this.context.ServiceProvider.GetService<IOptionService>();
            var cbFileAdditional = new CbFileAdditionalInfo();
            // An unset SPI PB supply option is recorded as None.
            if (this.prog.Option.IsOptionSet(OptionId.SPI_PB_VDD))
            {
                cbFileAdditional.PB_Vdd = (SpiPbVdd)this.prog.Option.GetValue(OptionId.SPI_PB_VDD);
            }
            else
            {
                cbFileAdditional.PB_Vdd = SpiPbVdd.None;
            }

            // The package test flag and the input and output pins are filled in only in package
            // test mode; otherwise they keep the defaults of a new CbFileAdditionalInfo.
            if (optionService.PackageTestMode)
            {
                cbFileAdditional.PackageTestEnable = optionService.PackageTestMode;
                cbFileAdditional.PackageTestInput = Info.PackageTestInputPin;
                cbFileAdditional.PackageTestOutput = Info.PackageTestOutputPin;
            }

            // The file is written for the program body's id together with the generated options
            // and the extra settings.
            writer.Write(this.prog.Body.Id, opROM, cbFileAdditional);
            // The option file name is added to the program's garbage file list.
            this.prog.Context.GarbageFiles.Add(this.context.CbFilename);
        }

        #endregion
    }
}
