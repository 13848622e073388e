/*
 * Collect resolves the compiler services from the provider and keeps provider, config, options and
 * _prog in fields. It then appends the kernel definitions to defs one group at a time, in a fixed
 * order: ROM constants and options, then calls, voice, melody, tone, delay, marks, paths and
 * channels, and last the internal helpers. Most groups come from methods that take the services
 * they need as arguments; the melody groups and TempoDefinition are read as members with no
 * arguments. Definitions hands out defs, so Collect must run before that list is read. Each
 * further call to Collect appends another full set to whatever defs already holds.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    /// <summary>
    /// Collect fills defs with every kernel definition in a fixed order; the parts of the class
    /// each produce one group of them.
    /// </summary>
    internal partial class LegacyDefintiionCollectorNY5 : INyasmDefinitionProvider, INyasmContentProvider
    {
        /// <summary>
        /// Set by Collect from the provider; it stays null until Collect has run.
        /// </summary>
        private IOptionService options;

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through
        /// INyasmDefinitionProvider. It returns defs itself, so what a reader sees is whatever
        /// Collect has appended so far.
        /// </summary>
        IEnumerable<INyasmDefinition> INyasmDefinitionProvider.Definitions
        {
            get
            {
                return this.defs;
            }
        }

        public void Collect(IServiceProvider provider)
        {
            // These four fields are set before the first group is built. The services read only
            // here stay locals and reach the group builders as arguments.
            this.provider = provider;
            config = provider.GetService<IProgramConfig>();
            options = provider.GetService<IOptionService>();
            IOutputStateService outputStates = provider.GetService<IOutputStateService>();
            ITableService tables = provider.GetService<ITableService>();
            IPathService paths = provider.GetService<IPathService>();
            IWavMarkService wavemarkStates = provider.GetService<IWavMarkService>();
            IMelodyMarkService melodymarkStates = provider.GetService<IMelodyMarkService>();
            INY45IoInfo ioinfo = provider.GetService<INY45IoInfo>();
            IVdxService vdxService = provider.GetService<IVdxService>();
            IVoiceFileService voices = provider.GetService<IVoiceFileService>();
            IActionService actionService = provider.GetService<IActionService>();
            IQioService qioService = provider.GetService<IQioService>();
            _prog = provider.GetService<QCodeProgramOld>();

            // constant FG:BG0:BG1 ROM Defines
            defs.Add(new NyasmDefinition { Name = "FG", Value = new NyasmNumberExpression(0, 16, 4) });
            // FG, BG1 and BG2 get the values 0, 1 and 2, and all three pass the same 16 and 4 as
            // the other NyasmNumberExpression arguments.
            defs.Add(new NyasmDefinition { Name = "BG1", Value = new NyasmNumberExpression(1, 16, 4) });
            defs.Add(new NyasmDefinition { Name = "BG2", Value = new NyasmNumberExpression(2, 16, 4) });
            // options
            defs.AddRange(CollectResetDefinitions(provider));
            defs.AddRange(FdModeDefinitions(options, outputStates, _prog));
            defs.AddRange(AudioModeDefinitions(options));
            defs.AddRange(RandomDefinitions(options));
            defs.AddRange(TimebaseDefinitions(options));
            defs.AddRange(ActionPeriodDefinitions(actionService));
            defs.AddRange(PowerOnTriggerDefinitions(options));
            // Several builders share a name and differ only by argument types.
            // GetDefinition(options, _prog), GetDefinition(config, options) and
            // GetDefinition(_prog) are three different overloads, and so are the Definitions calls
            // below.
            defs.AddRange(GetDefinition(options, _prog));
            defs.AddRange(GetClockDefinitions(options));
            // io pins, direct key, matrix key
            defs.AddRange(CollectDefinitions(provider));
            defs.AddRange(GetRampDefinitions(options));
            defs.AddRange(Definitions(options));
            // calls
            defs.AddRange(GetDefinitions_Call(config, options));
            defs.AddRange(GetBg1Definition(paths, config));
            defs.AddRange(GetBg2Definition(paths, config));
            defs.AddRange(GetDefinition(config, options));
            defs.AddRange(GetCallDefinition(config));
            // voice
            defs.AddRange(GetNyasmDefinitions(config));
            defs.AddRange(GetNyasmDefinitions_PROG(config));
            defs.AddRange(GetNyasmDefinitions_PAUSEV(config));
            defs.AddRange(GetNyasmDefinitions_RESUMEV(config));
            defs.AddRange(GetDefintions());
            defs.AddRange(GetWaitVnDefinitions());
            // melody
            defs.AddRange(PlayMDefinitions);
            defs.AddRange(PlaymsDefinitions);
            defs.AddRange(ControlDefinitions);
            defs.AddRange(ResumemDefinitions);
            defs.AddRange(StopmSmDefinition);
            defs.AddRange(GetWaitMnDefinitions());
            defs.AddRange(MelodyDefinitions);
            // tone
            defs.AddRange(CollectPlayTDefinition(config));
            defs.AddRange(CollectPlayTSDefinition(config));
            defs.AddRange(CollectPauseTDefinition(config));
            defs.AddRange(CollectStopTDefinition(config));
            defs.AddRange(CollectResumeTDefinition(config));
            defs.AddRange(GetWaitTnDefinitions());
            // delay
            defs.AddRange(CollectDelayDefinition(provider));
            defs.AddRange(GetDefinitions_PauseD(config, options));
            defs.AddRange(GetDefinitions_ResumeD(config, options));
            defs.AddRange(GetDefinitions_StopD(config, options));
            defs.AddRange(GetWaitDnDefinitions());
            // action
            defs.AddRange(GetDefinitions_Action(config, options));
            defs.AddRange(GetDefinitions_Skip(config, options));
            // wait, stop
            defs.AddRange(GenWait(config));
            defs.AddRange(GenStop(config));
            defs.AddRange(GetStopBgDefinitions(config, options));
            // marks
            defs.AddRange(WaveMarkFunction(wavemarkStates));
            defs.AddRange(collectActionMark(_prog));
            defs.AddRange(MelodyMarkFunction(melodymarkStates, _prog));
            // functions
            defs.AddRange(TempoDefinition);
            defs.AddRange(Get1KHzDefinitions(config));
            defs.AddRange(CollectSDelayDefinition(config));
            defs.AddRange(RightShiftF(config));
            defs.AddRange(LiftShiftF(config));
            defs.AddRange(CollectChecksumDefinition(config));
            // GenQio receives the wave-mark states as well as config. The same wave-mark service
            // also feeds WaveMarkFunction and Definitions(qioService, wavemarkStates, _prog).
            defs.AddRange(GenQio(config, wavemarkStates));
            defs.AddRange(TableDefinitions(tables));
            defs.AddRange(GenRampMacros(config));
            defs.AddRange(GenSingleNote(config));
            defs.AddRange(GetMuteDefinitions(config));
            defs.AddRange(GetPauseResumeDefinitions());
            defs.AddRange(PortFdDefinitions(config));
            defs.AddRange(Definitions(_prog));
            // paths
            defs.AddRange(GenInterruptProcesses(paths));
            defs.AddRange(GenMainProcess(paths));
            defs.AddRange(GenWakeUp(paths));
            defs.AddRange(GenSleepMode(paths));
            defs.AddRange(CollectSpecialTimerDefinitions(provider));
            // channels and ports
            defs.AddRange(GetDefinition(_prog));
            defs.AddRange(ActionChannelDefinitions(_prog));
            defs.AddRange(Definitions(qioService, wavemarkStates, _prog));
            defs.AddRange(Definitions(ioinfo));
            defs.AddRange(Definitions(vdxService, actionService));
            defs.AddRange(ReServeFunction(_prog));
            defs.AddRange(collectActionTypes(_prog));
            defs.AddRange(CollectSerialControlDefinitions(options, paths));
            // internals
            defs.AddRange(GetOffSelectChannelDefinitions(config));
            defs.AddRange(GetDelayDefinitions(config));
            defs.AddRange(GetStopToneDefinitions(config));
            defs.AddRange(GetStop4ChDefinitions(config, options));
            defs.AddRange(OffPctFunction(config));
            defs.AddRange(NopDelayFunction(config, options));
            defs.AddRange(ClearMTFFunction(config));
            defs.AddRange(GetOffChannelDefinition(config));
            defs.AddRange(RPTBackupFunction(config, paths));
            defs.AddRange(Definitions(config, _prog));
            // This last group takes the voice-file service, which no earlier group uses; anything
            // appended after this line would follow it in defs.
            defs.AddRange(collectQioWavemark(voices));
        }
    }
}
