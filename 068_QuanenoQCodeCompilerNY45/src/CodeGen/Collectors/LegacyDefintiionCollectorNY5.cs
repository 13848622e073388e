/*
 * Turns the program configuration, compiler options and several compiler services into a flat list
 * of named NYASM definitions: numeric constants, symbol aliases and literal expression strings.
 * Collect fetches the services from the provider, then calls a fixed sequence of private iterator
 * helpers and appends each one's output to the shared defs collection, in the order of the calls.
 * Each helper handles one command, option, path or internal routine and returns zero or more
 * definitions. Many helpers pick between value variants using the hardware version, the feature
 * set or port-map flags. Definitions hands out that same defs collection once it has been filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    internal partial class LegacyDefintiionCollectorNY5 : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// Returns this.defs itself, so a caller sees every definition Collect has appended, in the
        /// order it was appended.
        /// </summary>
        public IEnumerable<INyasmDefinition> Definitions
        {
            get
            {
                return this.defs;
            }
        }

        /// <summary>
        /// Every helper called here is a lazy iterator; AddRange enumerates it at once, so each
        /// lookup and computed value is evaluated during this call, against the service state at
        /// that moment. The sequence of calls fixes the order of entries in defs. Collect only adds
        /// and never clears defs, so a second call appends the whole set again, duplicates
        /// included.
        /// </summary>
        public void Collect(IServiceProvider provider)
        {
            IProgramConfig config = provider.GetService<IProgramConfig>();
            IOptionService options = provider.GetService<IOptionService>();
            IOutputStateService outputStates = provider.GetService<IOutputStateService>();
            ITableService tables = provider.GetService<ITableService>();
            IPathService paths = provider.GetService<IPathService>();
            IWavMarkService wavemarkStates = provider.GetService<IWavMarkService>();
            ISubroutineService subroutines = provider.GetService<ISubroutineService>();
            IAsmService asmServices = provider.GetService<IAsmService>();
            IMelodyMarkService melodymarkStates = provider.GetService<IMelodyMarkService>();
            Quaneno.QCode.Compiler.NY45.IOPinMappings.INY45IoInfo ioinfo = provider.GetService<Quaneno.QCode.Compiler.NY45.IOPinMappings.INY45IoInfo>();
            IVdxService vdxService = provider.GetService<IVdxService>();
            IVoiceFileService bmctr = provider.GetService<IVoiceFileService>();
            IActionService actionService = provider.GetService<IActionService>();
            IQioService qioService = provider.GetService<IQioService>();

            // The parsed program model. Several helpers below walk its Lines, Actions and
            // MelodyTables.
            var _prog = provider.GetService<Quaneno.QCode.Compiler.NY45.Model.QCodeProgramOld>();
            // constant FG:BG0:BG1 ROM Defines 
            defs.Add(new NyasmDefinition { Name = "FG", Value = new NyasmNumberExpression(0, 16, 4) });
            defs.Add(new NyasmDefinition { Name = "BG1", Value = new NyasmNumberExpression(1, 16, 4) });
            defs.Add(new NyasmDefinition { Name = "BG2", Value = new NyasmNumberExpression(2, 16, 4) });
            // options reset
            defs.AddRange(optionReset(provider));
            // option fd
            defs.AddRange(optionFd(options, outputStates, _prog));
            // option vo
            defs.AddRange(optionVoiceOutput(options));
            // option r#
            defs.AddRange(optionRandom(options));
            // option tb
            defs.AddRange(optionTimebase(options));
            // option bc
            defs.AddRange(optionActionCompression(actionService));
            // option pto
            defs.AddRange(optionPowerOnTrigger(options));
            // option isc
            defs.AddRange(optionInterruptService(_prog, options));
            // option ck
            defs.AddRange(optionClock(options));
            // IO pin defines C0--C2 W0--W3 eg
            defs.AddRange(collectIoPinDefinitions(provider));
            // option ramp
            defs.AddRange(optionRamp(options));
            // option dp
            defs.AddRange(optionShortDebouncePins(options));
            // call 1
            defs.AddRange(functionCall1(config));
            // call 2, BG1
            defs.AddRange(functionBG1_Call2(config, provider.GetService<IPathService>()));
            // call 3, BG2
            defs.AddRange(functionBG2_Call3(config, provider.GetService<IPathService>()));
            // call 6
            defs.AddRange(functionCall6(config, options));
            // call 7/8/9
            defs.AddRange(functionCall789(config));
            // play v/vs-x
            defs.AddRange(functionPlayV(config));
            defs.AddRange(functionPlayVS(config));
            // pause v
            defs.AddRange(functionPauseV(config));
            defs.AddRange(functionResumeV(config));
            // stop v/vs
            defs.AddRange(functionStopV(config, options));
            // wait v/n
            defs.AddRange(functionWaitVN(config, options));
            // play m/ms-x
            defs.AddRange(functionPlayM(config));
            defs.AddRange(functionPlayMS(config));
            // pause m
            defs.AddRange(functionPauseM(config));
            defs.AddRange(functionResumeM(config));
            // stop m
            defs.AddRange(functionStopM(config));
            //wait m/n
            defs.AddRange(functionWaitMN(config));
            // melody erase
            defs.AddRange(functionMelodyMisc(_prog));
            // play t/ts-x
            defs.AddRange(functionPlayT(config));
            defs.AddRange(functionPlayTS(config));
            // pause t
            defs.AddRange(functionPauseT(config));
            // stop t
            defs.AddRange(functionStopT(config));
            // resume t
            defs.AddRange(functionResumeT(config));
            // wait t/n/?
            defs.AddRange(functionWaitTN(config));
            // dl
            defs.AddRange(functionDelay(provider));
            // pause d
            defs.AddRange(functionPauseD(config));
            // resume d
            defs.AddRange(functionResumeD(config));
            // stop d
            defs.AddRange(functionStopD(config));
            // wait d/n
            defs.AddRange(functionWaitDN(config));
            // play a
            defs.AddRange(functionPlayA(config));
            // wait a/n
            defs.AddRange(functionWaitAN(config));
            // wait
            defs.AddRange(functionWait(config));
            // stop
            defs.AddRange(functionStop(config));
            // stop bg/bg1/bg2
            defs.AddRange(functionStopBg(config, options));
            // wm/wm-*
            defs.AddRange(functionWavemark(wavemarkStates));
            // am/am-x
            defs.AddRange(functionActionMark(_prog));
            // mt-x
            defs.AddRange(functionMelodyMarkState(_prog, melodymarkStates));
            //tmp
            defs.AddRange(functionTempo(config));
            //1kHz
            defs.AddRange(function1kHz(config));
            // sdl
            defs.AddRange(functionSDelay(config));
            // rhs
            defs.AddRange(functionRightShift(config));
            // lfs
            defs.AddRange(functionLeftShift(config));
            // chk
            defs.AddRange(functionChecksum(config));
            // qio
            defs.AddRange(functionQio(config, wavemarkStates));
            // tb/tb-x
            defs.AddRange(functionTable(tables));
            // ramp
            defs.AddRange(functionRamp(config));
            // sr
            defs.AddRange(functionSingleNote(config));
            // mute
            defs.AddRange(functionMute(config));
            // pause &/const
            defs.AddRange(functionPauseResume(config));
            // led
            defs.AddRange(functionFd(config));
            // qio /action definitions
            defs.AddRange(functionQioCustom(_prog));
            // paths
            defs.AddRange(pathInterrupt(paths));
            defs.AddRange(pathMain(paths));
            defs.AddRange(pathWakeup(paths));
            defs.AddRange(pathSleep(paths));
            // sp
            defs.AddRange(collectSpecialTimerPath(provider));
            // on ch
            defs.AddRange(collectNoteOnCh(_prog));
            // action ch
            defs.AddRange(collectActionChannels(_prog));
            // qio ports
            defs.AddRange(collectQioPorts(config, wavemarkStates, qioService, _prog));
            // pin actions org
            defs.AddRange(collectActionPorts(ioinfo));
            // vdx org
            defs.AddRange(collectVdxPorts(vdxService, actionService));
            // act flag org
            defs.AddRange(collectActionLoop(_prog));
            // act type org
            defs.AddRange(collectActionType(_prog));
            // serial rx
            defs.AddRange(collectSerialRx(options, paths));

            // internals
            // %off-select-channel
            defs.AddRange(internalOffSelectChannel(config));
            // %stop-delay
            defs.AddRange(internalStopDelay(config));
            // %stop-toneChannels
            defs.AddRange(internalStopToneCh(config));
            // %stop-4ch-after-NOP
            defs.AddRange(internalStop4Ch(config, options));
            // OFF,PCT,CLEAR,PLAY-MF
            defs.AddRange(internalOffPctClearPlayMF(config));
            // %init&nop-delay
            defs.AddRange(internalNopDelay(config, options));
            // %clear-MTF
            defs.AddRange(internalClearMTF(config));
            // %off-channel-function
            defs.AddRange(internalOffChannelFunction(config));
            // %rpt-backup
            defs.AddRange(internalRptBackup(config, paths));
            // %melody-timebase
            defs.AddRange(internalMelodyTimebase(config, _prog));
            // internal qio follow
            defs.AddRange(internalQioWavemark(bmctr));
        }

        /// <summary>
        /// Emits one "%qio-&lt;ID&gt;" constant for each voice file in the QIO state. The constant
        /// packs that file's header bytes (records before FMDataStartAddress) into a single
        /// integer. Files in any other state produce nothing.
        /// </summary>
        private IEnumerable<INyasmDefinition> internalQioWavemark(IVoiceFileService voices)
        {
            foreach (var v in voices.Files)
            {
                if (v.State == VoiceFileStateType.QIO)
                {
                    StringBuilder sb = new StringBuilder();
                    // Each record is inserted at the front, so the byte order is reversed and
                    // record 0 becomes the least significant byte. Example: records 0x12 then 0x34
                    // build "12", then "3412", which is parsed as 0x3412 = 13330. With
                    // FMDataStartAddress 0 the loop adds nothing.
                    for (int j = 0; j < v.Header.FMDataStartAddress; j++)
                    {
                        sb.Insert(0, v.Records[j].Value.ToString("X2").PadLeft(2, '0'));
                    }
                    // The two leading zeros do not change the parsed value. They only keep the
                    // string non-empty when no record was added, so "00" parses to 0 instead of
                    // failing.
                    sb.Insert(0, "0");
                    sb.Insert(0, "0");

                    // The name comes from the header ID, so two QIO files with the same ID yield
                    // two definitions with the same name.
                    yield return new NyasmDefinition
                    {
                        Name = "%qio-" + v.Header.ID,
                        Value = new NyasmNumberExpression(Convert.ToInt32(sb.ToString(), 16))
                    };
                }
            }
        }

        /// <summary>
        /// Gives each action type a "%" prefixed name whose value is the enum's numeric value, e.g.
        /// "%Loop" for a member named Loop. Actions that share a type produce repeated entries.
        /// </summary>
        private IEnumerable<INyasmDefinition> collectActionType(QCodeProgramOld _prog)
        {
            foreach (var loop in _prog.Actions)
            {
                var _lool = "%" + loop.Type;
                yield return new NyasmDefinition
                {
                    Name = _lool,
                    Value = new NyasmNumberExpression((int)loop.Type, 16, 2)
                };
            }
        }

        /// <summary>
        /// Scans every program line for the action-mark message and yields one "%am-&lt;arg1&gt;"
        /// definition per match. The arg1 metadata value becomes the name suffix.
        /// </summary>
        private IEnumerable<INyasmDefinition> functionActionMark(QCodeProgramOld _prog)
        {
            bool is_action_mark = false;
            foreach (var line in _prog.Lines)
            {
                // Lines are matched by the resource message id, not by any text on the line.
                if (line.Key.MessageId == StringResourceProvider.Get.S_150)
                {
                    is_action_mark = true;
                    // The flag is set before the value is built, so every yielded value is
                    // PositionUpper plus 20. A mark at upper position 5 gets the value 25.
                    yield return new NyasmDefinition
                    {
                        Name = "%am-" + line.Metadata.GetValue("arg1"),
                        Value = new NyasmNumberExpression((int)(line.Point.PositionUpper + (is_action_mark ? 20 : 0)))
                    };
                }
            }
        }

        /// <summary>
        /// For each action, emits seven aliases V0 to V6 per track and per VDX file path. All seven
        /// aliases carry the same ID value, and only the leading digit of the name differs.
        /// </summary>
        private IEnumerable<INyasmDefinition> collectVdxPorts(IVdxService vdxService, IActionService actionService)
        {
            foreach (var action in actionService.Actions)
            {
                foreach (var vs in action.Tracks)
                {
                    for (int i = 0; i < 7; i++)
                    {
                        var _key = "V" + i + "-" + action.Name + "-" + vs.LongID.ToString("X4");
                        // Names are capped at 16 characters. Example: action "walk" with LongID
                        // 0x1A gives "V3-walk-001A" (12 characters, kept whole). With a long
                        // action name the cut can drop the hex suffix, and then two tracks of one
                        // action produce the same name.
                        yield return new NyasmDefinition
                        {
                            Name = _key.Length > 16 ? _key.Substring(0, 16) : _key,
                            Value = new NyasmNumberExpression((int)vs.LongID)
                        };
                    }
                }
                foreach (var vs in action.VdxFilePaths.Values)
                {
                    for (int i = 0; i < 7; i++)
                    {
                        var _key = "V" + i + "-" + action.Name + "-" + vs.ID.ToString("X4");
                        yield return new NyasmDefinition
                        {
                            Name = _key.Length > 16 ? _key.Substring(0, 16) : _key,
                            Value = new NyasmNumberExpression(vs.ID)
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Maps each sensor pin to a bank and pin alias that points at the pin's own symbol. The
        /// last character of the pin name is dropped, and the 0-based bank and pin ids are shifted
        /// to 1-based.
        /// </summary>
        private IEnumerable<INyasmDefinition> collectActionPorts(Quaneno.QCode.Compiler.NY45.IOPinMappings.INY45IoInfo ioinfo)
        {
            foreach (var pin in ioinfo.GetSensorPins())
            {
                // Example: pin "C0" with BankID 0 and PinID 2 becomes "C:1:3", aliased to symbol
                // C0. A pin with an empty name would make Substring throw, because the length
                // passed would be -1.
                yield return new NyasmDefinition
                {
                    Name = pin.Name.Substring(0, pin.Name.Length - 1) + ":" + (pin.BankID + 1) + ":" + (pin.PinID + 1),
                    Value = new NyasmSymbolExpression(pin.Name)
                };
            }
        }

        /// <summary>
        /// Defines one "action-&lt;name&gt;-&lt;path&gt;" string for every combination of action
        /// and PathType member. Every path of the same action shares one value, " $" plus the hex
        /// of 0xFC plus the action's index.
        /// </summary>
        private IEnumerable<INyasmDefinition> functionQioCustom(QCodeProgramOld _prog)
        {
            int i = 0;
            foreach (var loop in _prog.Actions)
            {
                // paths
                foreach (var pathType in Enum.GetNames(typeof(PathType)))
                {
                    yield return new NyasmDefinition
                    { Name = "action-" + loop.Name + "-" + pathType, Value = new NyasmStringExpression(" $" + (0xfc + i).ToString("X")) };
                }
                // The index advances once per action, not once per path. The first action gets
                // "$FC", the fourth "$FF", and the fifth "$100", which grows to three hex digits.
                i++;
            }
        }

        /// <summary>
        /// Builds the Qio timer constant, three alias sets over the wave-mark Qio ports, and one
        /// name per active extension-interface state. Each port set walks wavemarkStates.Qios in
        /// the same order. The timer constant is 0xFF minus the default timer speed, so a speed of
        /// 0x20 gives 0xDF = 223.
        /// </summary>
        private IEnumerable<INyasmDefinition> collectQioPorts(IProgramConfig config, IWavMarkService wavemarkStates, IQioService qio, QCodeProgramOld _prog)
        {
            // Qio default timer
            yield return new NyasmDefinition { Name = "q-tmp", Value = new NyasmNumberExpression((int)(0xff - qio.DefaultTimerSpeed)) };

            // Qio states linked structs
            int i = 0;
            // With i left at 0, each name is "qio-" plus the port name, cut to its first 16
            // characters when it is 16 or longer. The value is the port's LongRef joined to its
            // name.
            foreach (var qio_port in wavemarkStates.Qios)
            {
                var _qio_port = "qio-" + qio_port.Name;

                yield return new NyasmDefinition
                {
                    Name = _qio_port.Length >= i + 16 ? _qio_port.Substring(i, 16) : _qio_port.Substring(i),
                    Value = new NyasmSymbolExpression(qio_port.LongRef + qio_port.Name)
                };
            }
            // qio struct
            i = 0;
            string _qio = "";
            // Reuses the same capped "qio-" names as the loop above but aliases them to
            // "qio-<Index>". The same names are therefore defined twice, with different values.
            // After this loop, _qio holds the last port's name, and the extension-state
            // definitions below rely on that.
            foreach (var qio_port in wavemarkStates.Qios)
            {
                _qio = "qio-" + qio_port.Name;
                yield return new NyasmDefinition
                {
                    Name = _qio.Length >= i + 16 ? _qio.Substring(i, 16) : _qio.Substring(i),
                    Value = new NyasmSymbolExpression("qio-" + qio_port.Index)
                };
            }
            // debounceTo struct
            i = 0;
            _qio = "";
            var dbc = 1;
            // The debounce aliases are numbered from 1 in port order. The second port named "sw"
            // gives "qio-2-dbTo-sw", aliased to "qio-<Index>".
            foreach (var qio_port in wavemarkStates.Qios)
            {
                _qio = "qio-" + qio_port.Name;
                yield return new NyasmDefinition
                {
                    Name = "qio-" + dbc + "-dbTo-" + qio_port.Name,
                    Value = new NyasmSymbolExpression("qio-" + qio_port.Index)
                };
                dbc++;
            }

            // Skipped states yield nothing. For each remaining state, a name is spelled from every
            // ExtensionChannelID member in the enum's declared order, then the state's suffix is
            // added.
            foreach (var state in qio.ExtensionInterfaceStates)
            {
                if (state.Name == ExtensionStateType.NONE || state.Count == 0) continue;
                bool is_special_hook = false;
                string mixin_name = "";
                string mixin_misc_name = "";

                // Every channel member contributes text whether or not the state uses it. Present
                // channels append an upper-case tag and absent ones a lower-case tag. The name
                // therefore records which channels are present, position by position.
                foreach (var v in Enum.GetValues(typeof(ExtensionChannelID)))
                {
                    // Only the present Pio, VData and VLatch channels also extend mixin_misc_name.
                    // The absent branch below never touches it.
                    if (state.HasInterface((ExtensionChannelID)v))
                    {
                        switch ((ExtensionChannelID)v)
                        {
                            case ExtensionChannelID.Fd1:
                                mixin_name += "FD1";
                                break;
                            case ExtensionChannelID.Fd2:
                                mixin_name += "FD2";
                                break;
                            case ExtensionChannelID.Pio:
                                {
                                    mixin_name += "PIO";
                                    mixin_misc_name += "PIO";
                                    break;
                                }

                            case ExtensionChannelID.Irq:
                                mixin_name += "IRQ";
                                break;
                            case ExtensionChannelID.Rts:
                                mixin_name += "RTS";
                                break;
                            case ExtensionChannelID.VData:
                                {
                                    mixin_name += "VD";
                                    mixin_misc_name += "VD";
                                    break;
                                }
                            case ExtensionChannelID.VLatch:
                                {
                                    mixin_name += "VL";
                                    mixin_misc_name += "VL";
                                    break;
                                }
                            case ExtensionChannelID.NegSel:
                                mixin_name += "NEGSEL";
                                break;
                            case ExtensionChannelID.PosSel:
                                mixin_name += "POSSEL";
                                break;
                            case ExtensionChannelID.VAddress:
                                mixin_name += "VAD";
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // Enum members outside the listed cases fall to default and add nothing,
                        // so they leave no trace in the name.
                        switch ((ExtensionChannelID)v)
                        {
                            case ExtensionChannelID.Fd1:
                                mixin_name += "fd1";
                                break;
                            case ExtensionChannelID.Fd2:
                                mixin_name += "fd2";
                                break;
                            case ExtensionChannelID.Pio:
                                mixin_name += "pio";
                                break;
                            case ExtensionChannelID.Irq:
                                mixin_name += "irq";
                                break;
                            case ExtensionChannelID.Rts:
                                mixin_name += "rts";
                                break;
                            case ExtensionChannelID.VData:
                                mixin_name += "vd";
                                break;
                            case ExtensionChannelID.VLatch:
                                mixin_name += "vl";
                                break;
                            case ExtensionChannelID.NegSel:
                                mixin_name += "negsel";
                                break;
                            case ExtensionChannelID.PosSel:
                                mixin_name += "possel";
                                break;
                            case ExtensionChannelID.VAddress:
                                mixin_name += "vad";
                                break;
                            default:
                                break;
                        }
                    }

                }

                    // The state suffix is appended once, after every channel has been spelled.
                    switch ((ExtensionStateType)state.Name)
                    {
                        case ExtensionStateType.XBxGPIO:
                            {
                                mixin_name += "xbxGpio";
                                mixin_misc_name += "xbxGpio";

                                is_special_hook = true;
                                break;
                            }

                        case ExtensionStateType.ActionTrigger:
                            mixin_name += "actionTrigger";

                            mixin_misc_name += "actionTrigger";
                            break;

                        case ExtensionStateType.Hook:
                            mixin_name += "hook";
                            mixin_misc_name += "hook";
                            break;
                        case ExtensionStateType.PhraseMerge:
                            mixin_name += "phraseMerge";
                            mixin_misc_name += "phraseMerge";
                            break;

                        case ExtensionStateType.MemEx:
                            mixin_name += "memEx";
                            mixin_misc_name += "memEx";
                            break;

                        case ExtensionStateType.PsramWrite:
                            mixin_name += "psramWrite";
                            mixin_misc_name += "psramWrite";
                            break;
                        default:
                            break;
                    }
                    // One definition is yielded per state, holding the complete name. _qio is the
                    // last port name from the loop above, or "" if there were no Qios.
                    yield return new NyasmDefinition { Name = (mixin_name.Length < 16 ? mixin_name.Substring(0) : mixin_name.Substring(0, 16)), Value = new NyasmSymbolExpression(_qio) };
                    // Only the XBxGPIO state sets the flag. It gets a second, upper-cased copy of
                    // the capped name, pointing at the last Qio port name plus "-xbxGpio".
                    if (is_special_hook)
                    {
                        yield return new NyasmDefinition { Name = (mixin_name.Length < 16 ? mixin_name.Substring(0) : mixin_name.Substring(0, 16)).ToUpper(), Value = new NyasmSymbolExpression(_qio + "-xbxGpio") };
                    }
            }
        }

        /// <summary>
        /// Yields two sets of channel definitions. The first gives each action a positional alias
        /// a0, a1, and so on, pointing at its "vs-x-available-&lt;name&gt;" symbol. The second
        /// gives each melody table a single-bit mask.
        /// </summary>
        private IEnumerable<INyasmDefinition> collectActionChannels(QCodeProgramOld _prog)
        {
            var lloogg = 1;
            foreach (var loop in _prog.Actions)
            {
                var _lool = "vs-x-available-" + loop.Name;
                yield return new NyasmDefinition
                {
                    Name = "a" + (lloogg - 1),
                    Value = new NyasmSymbolExpression(_lool)
                };
                lloogg++;
            }

            lloogg = 1;
            foreach (var loop in _prog.MelodyTables)
            {
                // A table with volume sweep is named "m-<n>a", and one without is named
                // "m-<n>a-n".
                var _vs_n = "a" + (!loop.VolumeSweep ? "-n" : "");
                // The mask doubles per table: table 1 is 1, table 2 is 2, table 3 is 4. C# masks
                // int shift counts to five bits, so table 32 gets 1 << 31 (negative) and table 33
                // wraps back to 1.
                yield return new NyasmDefinition
                {
                    Name = "m-" + lloogg + _vs_n,
                    Value = new NyasmNumberExpression(1 << (lloogg - 1))
                };
                lloogg++;
            }
        }

        /// <summary>
        /// Defines the timebase of each melody table as "melody-&lt;name&gt;-tb", plus "-vs" when
        /// the table sweeps volume.
        /// </summary>
        private IEnumerable<INyasmDefinition> internalMelodyTimebase(IProgramConfig config, QCodeProgramOld _prog)
        {
            // The default is 256 when SystemSpeed is 0 and 228 otherwise. Any table whose own
            // Timebase is 0 takes this default.
            var _tb = config.General.SystemSpeed == 0 ? 256 : 228;
            foreach (var loop in _prog.MelodyTables)
            {
                var _vs_n = (loop.VolumeSweep ? "-vs" : "");
                yield return new NyasmDefinition
                {
                    Name = "melody-" + loop.Name + "-tb" + _vs_n,
                    Value = new NyasmNumberExpression(loop.Timebase == 0 ? _tb : loop.Timebase)
                };
            }
        }

        /// <summary>
        /// Turns the "dp" options into debounce definitions. Modes 0 and 1 emit fixed global pairs,
        /// and mode 2 switches to per-port entries taken from the options' variants.
        /// </summary>
        private IEnumerable<INyasmDefinition> optionShortDebouncePins(IOptionService options)
        {
            // debouncePin short
            var dbCount = 1;
            var sw1 = false;
            // Each "dp" option is handled in order. A repeated mode 0 or 1 option repeats its
            // pair, and the last option with mode 0, 1 or 2 decides whether the per-port pass
            // runs.
            foreach (var ppin in options.All.Where(x => x.Name == "dp"))
            {
                // Values other than 0, 1 and 2 match no case and change neither dbCount nor sw1.
                switch (ppin.Value)
                {
                    // none
                    case 0x0:
                        {
                            yield return new NyasmDefinition { Name = "dbp0-1", Value = new NyasmNumberExpression(1) };
                            yield return new NyasmDefinition { Name = "dbp0-2", Value = new NyasmNumberExpression(1) };
                            dbCount = 3;
                            sw1 = false;
                            break;
                        }

                    // global debounce(16times) for all ports
                    case 0x1:
                        {
                            yield return new NyasmDefinition { Name = "dbp1-1", Value = new NyasmNumberExpression(16) };
                            yield return new NyasmDefinition { Name = "dbp1-2", Value = new NyasmNumberExpression(16) };
                            dbCount = 3;
                            sw1 = false;
                            break;
                        }

                    // port specific, non-standard port names will be overwritten
                    case 0x2:
                        // dbCount is not reset here, so it stays at 1 unless an earlier mode 0 or
                        // 1 option set it to 3.
                        sw1 = true;
                        break;
                }
            }
            if (sw1)
            {
                // Every "dp" option with a non-empty variant and a nonzero Value1 qualifies,
                // including mode 0 or 1 options that carry them. Each one yields a port alias and
                // a debounce value under the same running count.
                foreach (var ppin in options.All.Where(x => x.Name == "dp" && x.Variant != "" && x.Value1 != 0))
                {
                    yield return new NyasmDefinition { Name = "dbp3-" + dbCount, Value = new NyasmSymbolExpression(ppin.Variant) };
                    // The time name is offset by 4 from the count. Starting at 3, the first port
                    // gives "dbp3-3" and "dbt-d-1". Starting at 1, the first port gives "dbp3-1"
                    // and "dbt-d-3", because the negative number brings its own minus sign.
                    yield return new NyasmDefinition { Name = "dbt-d" + (dbCount - 4), Value = new NyasmNumberExpression(ppin.Value1) };
                    dbCount++;
                }
            }
        }

        /// <summary>
        /// Each action name becomes an alias for the q-loop symbol, which functionQio defines as
        /// "$FF". A "&lt;name&gt;-name" entry holds the name in double quotes as a literal string.
        /// </summary>
        private IEnumerable<INyasmDefinition> collectActionLoop(QCodeProgramOld prog)
        {
            foreach (var loop in prog.Actions)
            {
                var _lool = loop.Name;
                yield return new NyasmDefinition
                {
                    Name = _lool,
                    Value = new NyasmSymbolExpression("q-loop")
                };
                yield return new NyasmDefinition
                {
                    Name = _lool + "-name",
                    Value = new NyasmStringExpression("\"" + loop.Name + "\"")
                };
            }
        }

        /// <summary>
        /// Each wave-mark state name, cut to 16 characters when it is 16 or longer, aliases that
        /// state's Ref2 symbol.
        /// </summary>
        private IEnumerable<INyasmDefinition> functionWavemark(IWavMarkService wavemarkStates)
        {
            // wm
            foreach (var s in wavemarkStates.States)
            {
                yield return new NyasmDefinition
                {
                    Name = (s.Name.Length >= 16 ? s.Name.Substring(0, 16) : s.Name),
                    Value = new NyasmSymbolExpression(s.Ref2)
                };
            }
        }

        /// <summary>
        /// Emits a single repeat-backup alias. Its name depends on the QCode speed, and its value
        /// is the level-0 label of the path node named "rpt-si-".
        /// </summary>
        private IEnumerable<INyasmDefinition> internalRptBackup(IProgramConfig config, IPathService paths)
        {
            // Speed 250 selects "rpts0" and speed 500 selects "rpts1". Any other speed falls back
            // to "rpts".
            string BozukBasedSpeed()
            {
                switch (config.General.QCodeSpeed)
                {
                    case 250: return "rpts0";
                    case 500: return "rpts1";
                    default: return "rpts";
                }
            }
            yield return new NyasmDefinition { Name = BozukBasedSpeed(), Value = new NyasmSymbolExpression(paths.FindNode(new QCPath() { Name = "rpt-si-" }).L0name) };
        }

        private IEnumerable<INyasmDefinition> internalClearMTF(IProgramConfig config)
        {
            // The constant depends only on whether the hardware is NY4. Every other hardware
            // version gets the second value.
            yield return new NyasmDefinition { Name = "%clear-MTF", Value = new NyasmNumberExpression(config.HardwareVersion == QCodeHardwareVersion.NY4 ? 252822043 : 52822043) };
        }

        private IEnumerable<INyasmDefinition> internalNopDelay(IProgramConfig config, IOptionService options)
        {
            // Gives 1 minus the "bc" option when Bozuk_Fixed is 3, and 0 in every other case.
            // Example: bc 0 gives 1 and bc 1 gives 0.
            int BozukBasedSpace()
            {
                if (config.Address.Bozuk_Fixed == 3)
                    return 0 + 1 - (int)options.GetValue("bc");
                return 0;
            }
            // Outside the ElectroMusic feature set this helper yields nothing, so neither "ns" nor
            // "space" is defined.
            if (config.FeatureSet == QCompilerFeatureSet.ElectroMusic)
            {
                yield return new NyasmDefinition { Name = "ns", Value = new NyasmNumberExpression(180) };
                yield return new NyasmDefinition { Name = "space", Value = new NyasmNumberExpression(BozukBasedSpace()) };
            }
        }

        /// <summary>
        /// The four command codes sit in 252 to 255 on NY4 and in 202 to 205 on every other
        /// version. The two sets differ by exactly 50, and each name keeps its relative position in
        /// both.
        /// </summary>
        private IEnumerable<INyasmDefinition> internalOffPctClearPlayMF(IProgramConfig config)
        {
            // OFF,PCT,CLEAR,PLAY-MF
            yield return new NyasmDefinition { Name = "OFF", Value = new NyasmNumberExpression(config.HardwareVersion == QCodeHardwareVersion.NY4 ? 253 : 203) };
            yield return new NyasmDefinition { Name = "PCT", Value = new NyasmNumberExpression(config.HardwareVersion == QCodeHardwareVersion.NY4 ? 255 : 205) };
            yield return new NyasmDefinition { Name = "CLEAR", Value = new NyasmNumberExpression(config.HardwareVersion == QCodeHardwareVersion.NY4 ? 254 : 204) };
            yield return new NyasmDefinition { Name = "PLAY-MF", Value = new NyasmNumberExpression(config.HardwareVersion == QCodeHardwareVersion.NY4 ? 252 : 202) };
        }

        /// <summary>
        /// Creates "%mt-" names for the melody-mark states without assigning any Value. Only the
        /// names are set here.
        /// </summary>
        private IEnumerable<INyasmDefinition> functionMelodyMarkState(QCodeProgramOld _prog, IMelodyMarkService melodymarkStates)
        {
            foreach (var loop in melodymarkStates.States)
            {
                yield return new NyasmDefinition
                {
                    Name = "%mt-" + loop.Name
                };
            }
            // When the program has no melody tables, a bare "%mt-" name is added. This happens
            // even if states were also listed above.
            if (_prog.MelodyTables.Count() == 0)
            {
                yield return new NyasmDefinition
                {
                    Name = "%mt-"
                };
            }
        }

        private IEnumerable<INyasmDefinition> functionLeftShift(IProgramConfig config)
        {
            // With the WBE port-map flag the three shift placeholders are four-digit zeros, and
            // without it they are two-digit zeros.
            var _zero = config.PortMap.HasFlag(QCodeHardwarePortMap.WBE);
            if (_zero)
            {
                yield return new NyasmDefinition { Name = "lfs-1", Value = new NyasmStringExpression("$0000") };
                yield return new NyasmDefinition { Name = "lfs-2", Value = new NyasmStringExpression("$0000") };
                yield return new NyasmDefinition { Name = "lfs-3", Value = new NyasmStringExpression("$0000") };
            }
            else
            {
                yield return new NyasmDefinition { Name = "lfs-1", Value = new NyasmStringExpression("$00") };
                yield return new NyasmDefinition { Name = "lfs-2", Value = new NyasmStringExpression("$00") };
                yield return new NyasmDefinition { Name = "lfs-3", Value = new NyasmStringExpression("$00") };
            }
        }

        private IEnumerable<INyasmDefinition> functionRightShift(IProgramConfig config)
        {
            // WBE selects the 16-bit scale: factor 256, $80 scaled by 256, and mask $FF0080.
            // Without WBE the factor is 16, $80 is scaled by 16, and the mask is $FF80. The scaled
            // entries are passed as expression text, not as computed numbers.
            var _zero = config.PortMap.HasFlag(QCodeHardwarePortMap.WBE);
            if (_zero)
            {
                yield return new NyasmDefinition { Name = "rhs-1", Value = new NyasmNumberExpression(256) };
                yield return new NyasmDefinition { Name = "rhs-2", Value = new NyasmStringExpression("$80*256") };
                yield return new NyasmDefinition { Name = "rhs-3", Value = new NyasmStringExpression("$FF0080") };
            }
            else
            {
                yield return new NyasmDefinition { Name = "rhs-1", Value = new NyasmNumberExpression(16) };
                yield return new NyasmDefinition { Name = "rhs-2", Value = new NyasmStringExpression("$80*16") };
                yield return new NyasmDefinition { Name = "rhs-3", Value = new NyasmStringExpression("$FF80") };
            }
        }

        /// <summary>
        /// "fk" and "when" are fixed. "pg" and "ks" are chosen from the PS1 port-map flags and the
        /// ElectroMusic feature set.
        /// </summary>
        private IEnumerable<INyasmDefinition> function1kHz(IProgramConfig config)
        {
            yield return new NyasmDefinition { Name = "fk", Value = new NyasmNumberExpression(0x10) };
            yield return new NyasmDefinition { Name = "when", Value = new NyasmNumberExpression(0x9F) };
            var _ovr = config.FeatureSet == QCompilerFeatureSet.ElectroMusic;
            var _t = config.PortMap.HasFlag(QCodeHardwarePortMap.PS1_0);
            var _tv = config.PortMap.HasFlag(QCodeHardwarePortMap.PS1_3);
            var _tf = config.PortMap.HasFlag(QCodeHardwarePortMap.PS1_4);
            var _tfb = config.PortMap.HasFlag(QCodeHardwarePortMap.PS1_7);

            // "pg" becomes 0xF0 only when both PS1_4 and PS1_7 are set. Any other combination
            // gives 0xE7.
            if (_tf && _tfb) yield return new NyasmDefinition { Name = "pg", Value = new NyasmNumberExpression(0xF0) };
            else yield return new NyasmDefinition { Name = "pg", Value = new NyasmNumberExpression(0xE7) };

            // The first match wins: PS1_0 without ElectroMusic gives 9, then PS1_3 gives 8, then
            // PS1_4 gives 6. PS1_0 reaching the fourth test means ElectroMusic is on, and gives 1.
            // ElectroMusic alone gives 4, and nothing gives 0. Example: PS1_0, PS1_3 and
            // ElectroMusic together give 8.
            if (_t && !_ovr) yield return new NyasmDefinition { Name = "ks", Value = new NyasmNumberExpression(0x000009) };
            else if (_tv) yield return new NyasmDefinition { Name = "ks", Value = new NyasmNumberExpression(0x000008) };
            else if (_tf) yield return new NyasmDefinition { Name = "ks", Value = new NyasmNumberExpression(0x000006) };
            else if (_t) yield return new NyasmDefinition { Name = "ks", Value = new NyasmNumberExpression(0x000001) };
            else if (_ovr) yield return new NyasmDefinition { Name = "ks", Value = new NyasmNumberExpression(0x000004) };
            else yield return new NyasmDefinition { Name = "ks", Value = new NyasmNumberExpression(0x000000) };

        }

        /// <summary>
        /// Defines the fixed Qio command bytes and thresholds. "q-loop" here is the symbol that
        /// collectActionLoop aliases each action name to.
        /// </summary>
        private IEnumerable<INyasmDefinition> functionQio(IProgramConfig config, IWavMarkService wavemarkStates)
        {
            yield return new NyasmDefinition { Name = "q-loop", Value = new NyasmStringExpression("$FF") };
            yield return new NyasmDefinition { Name = "qio-if", Value = new NyasmStringExpression("$5F") };
            // qio cleanup byte writes, infers size
            yield return new NyasmDefinition { Name = "qio-cleanup", Value = new NyasmNumberExpression(wavemarkStates.Qios.Count) };
            // The cleanup count is the number of wave-mark Qio ports. The size mask is 0x0F with
            // WBE and 0x07 without it.
            yield return new NyasmDefinition { Name = "qio-size", Value = new NyasmNumberExpression(config.PortMap.HasFlag(QCodeHardwarePortMap.WBE) ? 0x000F : 0x0007) };

            // qio thresholds
            yield return new NyasmDefinition { Name = "qio-SHT", Value = new NyasmNumberExpression(0x40) };
            yield return new NyasmDefinition { Name = "qio-LTH", Value = new NyasmNumberExpression(0x10) };
            yield return new NyasmDefinition { Name = "qio-HTH", Value = new NyasmNumberExpression(0xB0) };
        }

        private IEnumerable<INyasmDefinition> functionTable(ITableService tables)
        {
            foreach (var t in tables.Tables)
            {
                yield return new NyasmDefinition { Name = "table-" + t.Name, Value = new NyasmSymbolExpression(t.LongName) };
            }
        }

        /// <summary>
        /// The ramp constants are fixed. The sums work out to 0x3F = 63 for the main ramp steps,
        /// 0x4F = 79 for the melody ramp steps, and 0x4004 = 16388 for "melody-ramp-fd". Only
        /// "q-ramp-size" depends on the configuration, and it widens to $FFFF with WBE.
        /// </summary>
        private IEnumerable<INyasmDefinition> functionRamp(IProgramConfig config)
        {
            yield return new NyasmDefinition { Name = "ramp-fd", Value = new NyasmNumberExpression(0x8040) };
            yield return new NyasmDefinition { Name = "ramp-up", Value = new NyasmNumberExpression(0x1F + 0x20) };
            yield return new NyasmDefinition { Name = "ramp-down", Value = new NyasmNumberExpression(0x1F + 0x20) };
            yield return new NyasmDefinition { Name = "melody-ramp-fd", Value = new NyasmNumberExpression(0x4000 + 4) };
            yield return new NyasmDefinition { Name = "melody-ramp-up", Value = new NyasmNumberExpression(0xF + 0x40) };
            yield return new NyasmDefinition { Name = "melody-ramp-down", Value = new NyasmNumberExpression(0xF + 0x40) };
            yield return new NyasmDefinition
            {
                Name = "q-ramp-size",
                Value = new NyasmStringExpression(config.PortMap.HasFlag(QCodeHardwarePortMap.WBE) ? "$FFFF" : "$FF")
            };
        }

        private IEnumerable<INyasmDefinition> functionSingleNote(IProgramConfig config)
        {
            yield return new NyasmDefinition { Name = "sss", Value = new NyasmNumberExpression(0x8029) };
            // Same width rule as "q-ramp-size": $FFFF with WBE and $FF without it.
            yield return new NyasmDefinition { Name = "mmm", Value = new NyasmStringExpression(config.PortMap.HasFlag(QCodeHardwarePortMap.WBE) ? "$FFFF" : "$FF") };
        }

        private IEnumerable<INyasmDefinition> functionMute(IProgramConfig config)
        {
            // With WBE, Standard mute gives $8000 and any other mute type gives $8033. Without
            // WBE, Standard gives $80 and any other type still gives $8033.
            yield return new NyasmDefinition
            {
                Name = "mute",
                Value = new NyasmStringExpression(
                config.PortMap.HasFlag(QCodeHardwarePortMap.WBE)
                ? config.General.MuteType == QCodeMuteType.Standard ? "$8000" : "$8033"
                : config.General.MuteType == QCodeMuteType.Standard ? "$80" : "$8033")
            };
            yield return new NyasmDefinition { Name = "mute16", Value = new NyasmStringExpression("$FFFF") };
        }

        /// <summary>
        /// Each "ck" option variant becomes "k-&lt;variant&gt;" holding that option's value.
        /// "ck-cpu" then takes whatever GetValue returns for "ck". Two options with the same
        /// variant produce the same name twice.
        /// </summary>
        private IEnumerable<INyasmDefinition> optionClock(IOptionService options)
        {
            foreach (var option in options.All.Where(x => x.Name == "ck"))
            {
                yield return new NyasmDefinition
                {
                    Name = "k-" + option.Variant,
                    Value = new NyasmNumberExpression(option.Value)
                };
            }
            // This entry is emitted even when no "ck" option exists; its value then depends
            // entirely on GetValue.
            yield return new NyasmDefinition { Name = "ck-cpu", Value = new NyasmNumberExpression(options.GetValue("ck")) };
        }

        /// <summary>
        /// The three stop-background words share one layout. The "p2" option, cut to its low byte,
        /// fills the high byte. The low byte combines 0x02 on NY6 or 0x06 elsewhere, plus 0x10 with
        /// ElectroMusic.
        /// </summary>
        private IEnumerable<INyasmDefinition> functionStopBg(IProgramConfig config, IOptionService options)
        {
            // Example: p2 = 3 on NY4 with ElectroMusic gives 0x0300 | 0x06 | 0x10 = 0x0316 = 790.
            // Because of the byte cast, a p2 of 0x1FF contributes only 0xFF to the high byte.
            yield return new NyasmDefinition
            {
                Name = "sbg-sgl",
                Value = new NyasmNumberExpression(
                ((byte)options.GetValue("p2",0)) << 8
                | (config.HardwareVersion == QCodeHardwareVersion.NY6 ? (byte)0x02 : (byte)0x06)
                | ((byte)(config.FeatureSet == QCompilerFeatureSet.ElectroMusic ? 0x10 : 0x00))) };

            // This variant also sets 0x80 when V7 is enabled. The example above with V7 on gives
            // 0x0396 = 918.
            yield return new NyasmDefinition
            {
                Name = "sbg-ext",
                Value = new NyasmNumberExpression(((byte)options.GetValue("p2",0)) << 8
                | (config.HardwareVersion == QCodeHardwareVersion.NY6 ? (byte)0x02 : (byte)0x06)
                | (config.FeatureSet == QCompilerFeatureSet.ElectroMusic ? (byte)0x10 : (byte)0x00)
                | (config.Address.V7_Enabled ? (byte)0x80 : (byte)0x00))
            };

            // This variant sets 0x80 when the port map includes W0, whatever the V7 setting.
            yield return new NyasmDefinition
            {
                Name = "sbg-old",
                Value = new NyasmNumberExpression(
                ((byte)options.GetValue("p2",0)) << 8
                | (config.HardwareVersion == QCodeHardwareVersion.NY6 ? (byte)0x02 : (byte)0x06)
                | ((byte)(config.FeatureSet == QCompilerFeatureSet.ElectroMusic ? 0x10 : 0x00))
                | (config.PortMap.HasFlag(QCodeHardwarePortMap.W0) ? (byte)0x80 : (byte)0x00))
            };
        }

        /// <summary>
        /// The low byte matches the one used in the stop-background words: 02 on NY6 and 06 on
        /// every other version.
        /// </summary>
        private IEnumerable<INyasmDefinition> functionStop(IProgramConfig config)
        {
            yield return new NyasmDefinition
            {
                Name = "stop",
                Value = new NyasmStringExpression("$00" + (config.HardwareVersion == QCodeHardwareVersion.NY6 ? "02" : "06"))
            };
        }

        private IEnumerable<INyasmDefinition> pathSleep(IPathService paths)
        {
            // sleep
            QCPath _path = new QCPath { Name = "Cancel" };
            yield return new NyasmDefinition { Name = _path.Name, Value = new NyasmSymbolExpression(paths.FindNode(_path).L0name) };
        }

        private IEnumerable<INyasmDefinition> pathWakeup(IPathService paths)
        {
            //wakeup
            QCPath _path = new QCPath { Name = "Wake-Up Action" };
            yield return new NyasmDefinition { Name = _path.Name, Value = new NyasmSymbolExpression(paths.FindNode(_path).L0name) };
        }

        private IEnumerable<INyasmDefinition> pathMain(IPathService paths)
        {
            // main
            QCPath _path = new QCPath { Name = "Main" };
            yield return new NyasmDefinition { Name = _path.Name, Value = new NyasmSymbolExpression(paths.FindNode(_path).L0name) };
        }

        /// <summary>
        /// Each of the four path helpers looks up a node by a fixed path name and aliases that name
        /// to the node's level-0 label. Names such as "Wake-Up Action" are used exactly as written,
        /// spaces included.
        /// </summary>
        private IEnumerable<INyasmDefinition> pathInterrupt(IPathService paths)
        {
            // Interrupt
            QCPath _path = new QCPath { Name = "Interrupt" };
            yield return new NyasmDefinition { Name = _path.Name, Value = new NyasmSymbolExpression(paths.FindNode(_path).L0name) };
        }

        /// <summary>
        /// NY4 gets "$8029" and every other version "$029". "wait2" is "$29" either way.
        /// </summary>
        private IEnumerable<INyasmDefinition> functionWait(IProgramConfig config)
        {
            yield return new NyasmDefinition { Name = "wait", Value = new NyasmStringExpression(config.HardwareVersion == QCodeHardwareVersion.NY4 ? "$8029" : "$029") };
            yield return new NyasmDefinition { Name = "wait2", Value = new NyasmStringExpression(config.HardwareVersion == QCodeHardwareVersion.NY4 ? "$29" : "$29") };
        }

        /// <summary>
        /// "call3" holds a fixed symbol text naming BG2, and "call3-l" resolves the "bgm-boot" path
        /// through the path service's indexer. functionBG1_Call2 below does the same for BG1 and
        /// the same path.
        /// </summary>
        private IEnumerable<INyasmDefinition> functionBG2_Call3(IProgramConfig config, IPathService pathService)
        {
            // call-3
            yield return new NyasmDefinition { Name = "call3", Value = new NyasmSymbolExpression("BG2 bgm-boot Main") };
            yield return new NyasmDefinition { Name = "call3-l", Value = new NyasmSymbolExpression(pathService["bgm-boot"]) };
        }

        private IEnumerable<INyasmDefinition> functionBG1_Call2(IProgramConfig config, IPathService pathService)
        {
            // call-2
            yield return new NyasmDefinition { Name = "call2", Value = new NyasmSymbolExpression("BG1 bgm-boot Main") };
            yield return new NyasmDefinition { Name = "call2-l", Value = new NyasmSymbolExpression(pathService["bgm-boot"]) };
        }

        /// <summary>
        /// The port map must equal W0 | WBO exactly. Any extra flag selects the "$0029" form, and
        /// "call789b" is "$29" in both cases.
        /// </summary>
        private IEnumerable<INyasmDefinition> functionCall789(IProgramConfig config)
        {
            // call-789
            yield return new NyasmDefinition { Name = "call789a", Value = new NyasmStringExpression(config.PortMap == (QCodeHardwarePortMap.W0 | QCodeHardwarePortMap.WBO) ? "$8029" : "$0029") };
            yield return new NyasmDefinition { Name = "call789b", Value = new NyasmStringExpression(config.PortMap == (QCodeHardwarePortMap.W0 | QCodeHardwarePortMap.WBO) ? "$29" : "$29") };
        }

        /// <summary>
        /// "call6" embeds the "bc" option in its symbol text, so bc 2 gives "W0 pshout sfx-2". The
        /// two "call6-w0wbo" entries use the same exact-equality test on W0 | WBO as
        /// functionCall789.
        /// </summary>
        private IEnumerable<INyasmDefinition> functionCall6(IProgramConfig config, IOptionService options)
        {
            yield return new NyasmDefinition { Name = "call6", Value = new NyasmSymbolExpression("W0 pshout sfx-" + options.GetValue("bc",0)) };
            yield return new NyasmDefinition { Name = "call6-w0wbo", Value = new NyasmStringExpression(config.PortMap == (QCodeHardwarePortMap.W0 | QCodeHardwarePortMap.WBO) ? "$8080" : "$0080") };
            yield return new NyasmDefinition { Name = "call6-w0wbo-2", Value = new NyasmStringExpression(config.PortMap == (QCodeHardwarePortMap.W0 | QCodeHardwarePortMap.WBO) ? "$2C" : "$0C") };
            // Each "p2" option variant becomes "p2-<variant>", holding the option's low byte as
            // two hex digits. A value of 0x1A3 gives "$A3".
            foreach (var p2 in options.All.Where(x => x.Name == "p2"))
                yield return new NyasmDefinition { Name = "p2-" + p2.Variant, Value = new NyasmStringExpression("$" + ((byte)p2.Value).ToString("X2")) };

            // The V7 and V8 entries are emitted only when the address configuration enables them.
            // Otherwise those names are not defined at all.
            if (config.Address.V7_Enabled) yield return new NyasmDefinition { Name = "call6-v7", Value = new NyasmStringExpression("$80") };
            if (config.Address.V8_Enabled) yield return new NyasmDefinition { Name = "call6-v8", Value = new NyasmStringExpression("$0200") };
        }

        /// <summary>
        /// A fixed "$029" string with no configuration dependence.
        /// </summary>
        private IEnumerable<INyasmDefinition> functionWaitAN(IProgramConfig config)
        {
            yield return new NyasmDefinition { Name = "wan", Value = new NyasmStringExpression("$029") };
        }
    }
}
