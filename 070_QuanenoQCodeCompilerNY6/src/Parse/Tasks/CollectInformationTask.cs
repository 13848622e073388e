/*
 * Calls collectInformation with the service provider on every step of the top-level paths,
 * background paths, IR receive paths, macros, subroutines and sentences, then sets note-on channel
 * and IR receive flags in the program config service. Order matters: collectPaths first handles
 * interrupt paths alone, derives the temp-variable _INTERRUPT flags from the config at that point,
 * then handles the other non-START_UP paths. Background, IR, macro, subroutine and sentence steps
 * follow, and then every container is walked once more, so an interrupt-path step is collected
 * three times, START_UP steps once and all other steps twice.
 */
namespace Quaneno.QCode.Compiler.NY6.Parse.Tasks
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Quaneno.QCode.Compiler.NY6.Services;
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.NY6.Model;
    using Quaneno.QCode.Compiler.NY6.Model.Paths;


    class
    CollectInformationTask
    :
    IPostParsingTask
    {
        /*
         * initialized at constructor
         */
        IServiceProvider
        provider;



        /// <summary>
        /// Defaults to a NullProgressHandler, so progress calls work even if no handler is
        /// assigned.
        /// </summary>
        public IProgressHandler
        Progress
        {
            get;
            set;
        }
        =
        new NullProgressHandler();


        public
        CollectInformationTask
        (
            System.IServiceProvider provider
        )
        {
            this.provider = provider;
        }


        public
        void
        Execute()
        {
            Progress.ProgressChange(0);

            var pathService
            =
            provider.GetService<IPathService>();

            var irPathService
            =
            provider.GetService<IIrReceivePathService>();

            var macroService
            =
            provider.GetService<IMacroService>();

            var subroutineService
            =
            provider.GetService<ISubroutineService>();

            var sentenceService
            =
            provider.GetService<ISentenceService>();

            var programConfigService
            =
            provider.GetService<IProgramConfigService>();

            var noteOnStateService
            =
            provider.GetService<INoteOnStateService>();


            /*
             * collect interrupt paths information
             */
            {
                // Runs before every other container so the interrupt flags derived inside
                // collectPaths reflect only interrupt-path steps, or whatever was set before this
                // task.
                collectPaths
                (
                    pathService.Paths,
                    provider
                );
            }



            // First round over the non-path containers; each one is walked again after the second
            // round over top-level paths.
            foreach
            (
                var step
                in
                pathService.Bg1Paths
                .SelectMany(kvp => kvp.StepsImpl)
            )
            {
                step.collectInformation(provider);
            }

            foreach
            (
                var step
                in
                pathService.Bg2Paths
                .SelectMany(kvp => kvp.StepsImpl)
            )
            {
                step.collectInformation(provider);
            }

            // IR receive paths are read through IQCodePath.Steps and filtered to Step, so non-Step
            // entries get no collectInformation call.
            foreach
            (
                var step
                in
                irPathService.Paths
                .SelectMany(kvp => ((IQCodePath)kvp).Steps.OfType<Step>())
            )
            {
                step.collectInformation(provider);
            }

            foreach
            (
                var step
                in
                macroService.Macros
                .SelectMany(kvp => kvp.StepsImpl)
            )
            {
                step.collectInformation(provider);
            }

            foreach
            (
                var step
                in
                subroutineService.Subroutines
                .SelectMany(kvp => kvp.StepsImpl)
            )
            {
                step.collectInformation(provider);
            }

            foreach
            (
                var step
                in
                sentenceService.Sentences
                .SelectMany(kvp => kvp.StepsImpl)
            )
            {
                step.collectInformation(provider);
            }

            /*
             * collect other path
             */
            foreach
            (
                var step
                in
                pathService.Paths
                .SelectMany(kvp => kvp.StepsImpl)
            )
            {
                // Second round over top-level paths, now including START_UP, so START_UP steps are
                // collected only here; interrupt-path steps reach this point for the third time.
                step.collectInformation(provider);
            }

            /*
             * background path is after execution path
             */
            foreach
            (
                var step
                in
                pathService.Bg1Paths
                .SelectMany(kvp => kvp.StepsImpl)
            )
            {
                step.collectInformation(provider);
            }

            foreach
            (
                var step
                in
                pathService.Bg2Paths
                .SelectMany(kvp => kvp.StepsImpl)
            )
            {
                step.collectInformation(provider);
            }

            // The remaining containers follow in the same order as the first round, giving each of
            // their steps a second collectInformation call.
            foreach
            (
                var step
                in
                irPathService.Paths
                .SelectMany(o => ((IQCodePath)o).Steps.OfType<Step>())
            )
            {
                step.collectInformation(provider);
            }

            foreach
            (
                var step
                in
                macroService.Macros
                .SelectMany(kvp => kvp.StepsImpl)
            )
            {
                step.collectInformation(provider);
            }

            foreach
            (
                var step
                in
                subroutineService.Subroutines
                .SelectMany(kvp => kvp.StepsImpl)
            )
            {
                step.collectInformation(provider);
            }

            foreach
            (
                var step
                in
                sentenceService.Sentences
                .SelectMany(kvp => kvp.StepsImpl)
            )
            {
                step.collectInformation(provider);
            }


            // Prepare note-on channel config
            {
                // Seventeen ids, NOTEON_CH0 through NOTEON_CH16; the loop below indexes them with
                // idx + 1, so only NOTEON_CH1 to NOTEON_CH16 can be reached from it.
                var noteOnConfigIdOfChannel
                =
                new ConfigId[]
                {
                    ConfigId.NOTEON_CH0,
                    ConfigId.NOTEON_CH1,
                    ConfigId.NOTEON_CH2,
                    ConfigId.NOTEON_CH3,
                    ConfigId.NOTEON_CH4,
                    ConfigId.NOTEON_CH5,
                    ConfigId.NOTEON_CH6,
                    ConfigId.NOTEON_CH7,
                    ConfigId.NOTEON_CH8,
                    ConfigId.NOTEON_CH9,
                    ConfigId.NOTEON_CH10,
                    ConfigId.NOTEON_CH11,
                    ConfigId.NOTEON_CH12,
                    ConfigId.NOTEON_CH13,
                    ConfigId.NOTEON_CH14,
                    ConfigId.NOTEON_CH15,
                    ConfigId.NOTEON_CH16,
                }
                ;

                foreach
                (
                    var qmkstate
                    in
                    noteOnStateService.States
                )
                {
                    // Only the first 16 paths of a note-on state are checked, which also keeps idx
                    // + 1 inside the 17-entry array.
                    for
                    (
                        var idx = 0
                    ;
                        idx < qmkstate.Paths.Count && idx < 16
                    ;
                        idx++
                    )
                    {
                        if
                        (
                            !qmkstate.Paths[idx].IsNoPath
                        )
                        {
                            // Example: a state whose paths 0 and 3 are real paths sets NOTEON_CH1
                            // and NOTEON_CH4; paths flagged IsNoPath set nothing, and all states
                            // add to the same flags.
                            programConfigService.Set
                            (
                                noteOnConfigIdOfChannel[idx + 1]
                            );
                        }
                    }
                }

                if
                (
                    irPathService.Paths.Any()
                )
                {
                    // IR_RX is set whenever at least one IR receive path exists, whatever its
                    // steps are.
                    programConfigService.Set(ConfigId.IR_RX);
                }
            }

            Progress.ProgressChange(100);
        }

        /// <summary>
        /// The provider parameter is the same one Execute passes from its field. Steps of interrupt
        /// paths are collected twice here: once in the first loop and again in the last, which
        /// excludes only START_UP.
        /// </summary>
        void
        collectPaths
        (
            IEnumerable<QCodePath> paths,
            System.IServiceProvider provider
        )
        {
            // Six path types are treated as interrupt paths for the first loop and the flag
            // derivation after it.
            var interruptPathTypes
            =
            new PathType[]
            {
                PathType.INT0,
                PathType.INT1,
                PathType.INT2,
                PathType.VARIO_CHOFF_1H,
                PathType.VARIO_CHOFF_2H,
                PathType.VARIO_CHOFF_3H,
            }
            ;

            foreach
            (
                var step
                in
                paths
                .Where
                (
                    o => interruptPathTypes.Contains(o.Type)
                )
                .SelectMany(o => o.StepsImpl)
            )
            {
                step.collectInformation(provider);
            }

            var pconfServ
            =
            provider.GetService<IProgramConfigService>()
            ;

            // Each VAROP_TEMP low or high flag already set at this point causes its _INTERRUPT
            // counterpart to be set. Since only interrupt-path steps have been collected so far in
            // this task, steps collected later cannot trigger these; moving the checks after the
            // next loop would change that.
            if
            (
                pconfServ.IsAnySet
                (
                    ConfigId.VAROP_TEMP1L
                )
            )
            {
                pconfServ.Set(ConfigId.VAROP_TEMP1L_INTERRUPT);
            }
            if
            (
                pconfServ.IsAnySet
                (
                    ConfigId.VAROP_TEMP1H
                )
            )
            {
                pconfServ.Set(ConfigId.VAROP_TEMP1H_INTERRUPT);
            }
            if
            (
                pconfServ.IsAnySet
                (
                    ConfigId.VAROP_TEMP2L
                )
            )
            {
                pconfServ.Set(ConfigId.VAROP_TEMP2L_INTERRUPT);
            }
            if
            (
                pconfServ.IsAnySet
                (
                    ConfigId.VAROP_TEMP2H
                )
            )
            {
                pconfServ.Set(ConfigId.VAROP_TEMP2H_INTERRUPT);
            }
            if
            (
                pconfServ.IsAnySet
                (
                    ConfigId.VAROP_TEMP3L
                )
            )
            {
                pconfServ.Set(ConfigId.VAROP_TEMP3L_INTERRUPT);
            }
            if
            (
                pconfServ.IsAnySet
                (
                    ConfigId.VAROP_TEMP3H
                )
            )
            {
                pconfServ.Set(ConfigId.VAROP_TEMP3H_INTERRUPT);
            }

            /*
             * remaining path can be collect after
             */
            foreach
            (
                var step
                in
                paths
                .Where
                (
                    o =>
                    o.Type != PathType.START_UP
                )
                .SelectMany(kvp => kvp.StepsImpl)
            )
            {
                // Every non-START_UP path, interrupt ones included, is collected here; START_UP
                // waits for the second round in Execute.
                step.collectInformation(provider);
            }
        }
    }
}
