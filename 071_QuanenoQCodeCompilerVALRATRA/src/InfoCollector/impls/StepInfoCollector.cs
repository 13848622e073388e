/*
 * Runs information collection over every step the compiler holds, drawing main, background,
 * IR-receive, macro, subroutine and sentence paths from the service provider. Main paths go first
 * through collectPaths, where interrupt steps are collected before the others so that
 * temporary-variable flags they raise can be copied into interrupt-specific flags. The remaining
 * groups follow, then the main paths and every other group are walked again in the same order, so
 * each step's collectInformation runs twice. Progress is reported as 0 at the start and 100 at the
 * end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector.impls
{
    class StepInfoCollector : IProgramInfoCollector
    {
        /// <summary>
        /// Source of every service this collector reads; the same provider is handed to each step's
        /// collectInformation call.
        /// </summary>
        IServiceProvider provider;
        public IProgressHandler ProgressHandler
        {
            get;
            set;
        } = new NullProgressHandler();
        public StepInfoCollector(IServiceProvider provider)
        {
            this.provider = provider;
        }
        public void CollectInfo()
        {
            ProgressHandler.ProgressChange(0);
            var paths = provider.GetService<IPathService>();
            var irr = provider.GetService<IIrReceivePathService>();
            // The macro, subroutine and sentence services are fetched once here and reused by both
            // passes below.
            var macro = provider.GetService<IMacroResolver>();
            var sub = provider.GetService<ISubroutineService>();
            var sen = provider.GetService<ISentenceService>();
            collectPaths(paths.Paths, provider);


            foreach (Model.Step step in paths.Bg1Paths.SelectMany(kvp => kvp.StepsImpl))
            {
                step.collectInformation(provider);
            }
            foreach (Model.Step step in paths.Bg2Paths.SelectMany(kvp => kvp.StepsImpl))
            {
                step.collectInformation(provider);
            }
            // OfType keeps only Model.Step entries from the IR-receive steps, so other IQCodeStep
            // kinds are skipped instead of failing the foreach cast.
            foreach (Model.Step step in irr.Paths.SelectMany(o => o.Steps).OfType<Model.Step>())
            {
                step.collectInformation(provider);
            }
            foreach (Model.Step step in macro.Macros.SelectMany(kvp => kvp.StepsImpl))
            {
                step.collectInformation(provider);
            }
            foreach (Model.Step step in sub.Subroutines.SelectMany(kvp => kvp.StepsImpl))
            {
                step.collectInformation(provider);
            }
            foreach (Model.Step step in sen.Sentences.SelectMany(kvp => kvp.StepsImpl))
            {
                step.collectInformation(provider);
            }
            // The second pass starts here with the main paths, which collectPaths already covered,
            // and repeats every group in the first pass's order.
            foreach (Model.Step step in paths.Paths.SelectMany(kvp => kvp.StepsImpl))
            {
                step.collectInformation(provider);
            }

            foreach (Model.Step step in paths.Bg1Paths.SelectMany(kvp => kvp.StepsImpl))
            {
                step.collectInformation(provider);
            }
            foreach (Model.Step step in paths.Bg2Paths.SelectMany(kvp => kvp.StepsImpl))
            {
                step.collectInformation(provider);
            }
            foreach (Model.Step step in irr.Paths.SelectMany(o => o.Steps).OfType<Model.Step>())
            {
                step.collectInformation(provider);
            }
            foreach (Model.Step step in macro.Macros.SelectMany(kvp => kvp.StepsImpl))
            {
                step.collectInformation(provider);
            }
            foreach (Model.Step step in sub.Subroutines.SelectMany(kvp => kvp.StepsImpl))
            {
                step.collectInformation(provider);
            }
            foreach (Model.Step step in sen.Sentences.SelectMany(kvp => kvp.StepsImpl))
            {
                step.collectInformation(provider);
            }
            ProgressHandler.ProgressChange(100);
        }

        /// <summary>
        /// Collects interrupt-path steps first, then promotes each temp flag set at that point to
        /// its _INTERRUPT variant, then collects the non-interrupt steps. Because non-interrupt
        /// steps run after the promotion, a temp used only by them does not raise an interrupt flag
        /// within this call.
        /// </summary>
        private void collectPaths(IEnumerable<QCodePath> paths, IServiceProvider provider)
        {
            foreach (Step st in paths.Where(o => o.Type == PathType.INTERRUPT).SelectMany(o => o.StepsImpl))
            {
                st.collectInformation(provider);
            }
            var config = provider.GetService<IProgramConfig>();
            // For example, if an interrupt step set VAROP_TEMP1L, VAROP_TEMP1L_INTERRUPT is set
            // here; the six checks are independent, one per low or high half of temps 1 to 3.
            if (config.IsAnySet(ConfigId.VAROP_TEMP1L)) config.Set(ConfigId.VAROP_TEMP1L_INTERRUPT);
            if (config.IsAnySet(ConfigId.VAROP_TEMP1H)) config.Set(ConfigId.VAROP_TEMP1H_INTERRUPT);
            if (config.IsAnySet(ConfigId.VAROP_TEMP2L)) config.Set(ConfigId.VAROP_TEMP2L_INTERRUPT);
            if (config.IsAnySet(ConfigId.VAROP_TEMP2H)) config.Set(ConfigId.VAROP_TEMP2H_INTERRUPT);
            if (config.IsAnySet(ConfigId.VAROP_TEMP3L)) config.Set(ConfigId.VAROP_TEMP3L_INTERRUPT);
            if (config.IsAnySet(ConfigId.VAROP_TEMP3H)) config.Set(ConfigId.VAROP_TEMP3H_INTERRUPT);
            foreach (Step st in paths.Where(o => o.Type != PathType.INTERRUPT).SelectMany(o => o.StepsImpl))
            {
                st.collectInformation(provider);
            }

        }
    }
}
