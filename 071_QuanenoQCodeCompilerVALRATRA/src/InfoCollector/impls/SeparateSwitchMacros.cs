/*
 * Moves each macro named by a switch branch into a generated path of its own. It walks every step
 * of the foreground, both background and infrared receive paths. For each switch branch whose name
 * the macro resolver contains, it builds a one-step path holding a macro step with that name, in
 * the same thread as the switch, and renames the branch to that path. The generated paths are
 * registered with the path service only after the walk.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector.impls
{
    internal class SeparateSwitchMacros : IProgramInfoCollector
    {
        private IServiceProvider provider;
        /// <summary>
        /// Seeded from the current tick count cast to int, so generated names are not repeatable
        /// between runs; it only supplies numeric suffixes for path names.
        /// </summary>
        private Random random = new Random((int)DateTime.Now.Ticks);

        public IProgressHandler ProgressHandler { get; set; }
                = new NullProgressHandler();

        public SeparateSwitchMacros(System.IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void CollectInfo()
        {
            ProgressHandler.ProgressChange(0);
            IPathService pathService = provider.GetService<IPathService>();
            IIrReceivePathService irPathCollection = provider.GetService<IIrReceivePathService>();
            IMacroResolver macroService = provider.GetService<IMacroResolver>();
            ISubroutineService subroutineService = provider.GetService<ISubroutineService>();

            // The query is lazy and reads the path service's own collections, so it is enumerated
            // by the loop below while they are still unchanged.
            var steps = pathService.Paths.SelectMany(o => o.StepsImpl)
                .Concat(pathService.Bg1Paths.SelectMany(o => o.StepsImpl))
                .Concat(pathService.Bg2Paths.SelectMany(o => o.StepsImpl))
                .Concat(irPathCollection.Paths.SelectMany(o => o.Steps.OfType<Step>()));

            var virtualPaths = new List<IQCodePath>();

            foreach (var stepSwitchBase in
                steps.OfType<StepSwitchBase>())
            {
                foreach (var switchPath in
                    stepSwitchBase.Paths.Where(o=>!o.IsNoPath && macroService.Contains(o.Name)))
                {
                    string name = switchPath.Name;
                    var fbg = getFbg(stepSwitchBase);
                    var vpath = createTarget(fbg, name);
                    virtualPaths.Add(vpath);
                    // One path is made per branch, even when several branches name the same macro;
                    // afterwards the macro name survives only in the StepMacro inside that path.
                    switchPath.Name = vpath.Name;
                }
            }

            // Adding waits until here because adding to the path service inside the loop above
            // would change collections the lazy steps query was still enumerating.
            foreach (var virtualPath in virtualPaths)
            {
                if (virtualPath is QCodePath)
                {
                    pathService.Add(virtualPath as QCodePath);
                }
                else if (virtualPath is QCodeBgPath1)
                {
                    pathService.Add(virtualPath as QCodeBgPath1);
                }
                else if (virtualPath is QCodeBgPath2)
                {
                    pathService.Add(virtualPath as QCodeBgPath2);
                }
            }

            ProgressHandler.ProgressChange(100);
        }

        /// <summary>
        /// The thread follows the switch step's BgPath: a QCodeBgPath1 gives BG1, a QCodeBgPath2
        /// gives BG2, and a null or any other BgPath gives FG.
        /// </summary>
        private ThreadType getFbg(Step step)
        {
            if (step.BgPath != null && step.BgPath is QCodeBgPath1)
            {
                return ThreadType.BG1;
            }
            else if (step.BgPath != null && step.BgPath is QCodeBgPath2)
            {
                return ThreadType.BG2;
            }

            return ThreadType.FG;
        }

        /// <summary>
        /// Builds a path of the thread's class holding one StepMacro named after the macro, and
        /// links that step back to the path through FgPath or BgPath.
        /// </summary>
        private IQCodePath createTarget(ThreadType thread, string name)
        {
            IQCodePath vpath = null;
            string virtualPathName = findBestPathName(thread);
            var newStep = new StepMacro()
            {
                Name = name
            };

            switch (thread)
            {
                case ThreadType.FG:
                    vpath = new QCodePath() { Name = virtualPathName };
                    vpath.Steps.Add(newStep);
                    newStep.FgPath = vpath as QCodePath;
                    break;
                case ThreadType.BG1:
                    vpath = new QCodeBgPath1() { Name = virtualPathName };
                    vpath.Steps.Add(newStep);
                    newStep.BgPath = vpath as QCodeBgPath1;
                    break;
                case ThreadType.BG2:
                    vpath = new QCodeBgPath2() { Name = virtualPathName };
                    vpath.Steps.Add(newStep);
                    newStep.BgPath = vpath as QCodeBgPath2;
                    break;
                default:
                    throw new ArgumentException("unknown thread");
            }

            return vpath;
        }

        /// <summary>
        /// Draws random suffixes until the name matches no path of that thread in the path service,
        /// compared case-insensitively; for BG1 a draw of 42 gives virtual_bg1_42.
        /// </summary>
        private string findBestPathName(ThreadType thread)
        {
            IPathService pathService = provider.GetService<IPathService>();
            string baseName = string.Empty;
            IEnumerable<IQCodePath> fb = null;
            switch (thread)
            {
                case ThreadType.FG:
                    baseName = "virtual_fg";
                    fb = pathService.Paths;
                    break;
                case ThreadType.BG1:
                    baseName = "virtual_bg1";
                    fb = pathService.Bg1Paths;
                    break;
                case ThreadType.BG2:
                    baseName = "virtual_bg2";
                    fb = pathService.Bg2Paths;
                    break;
                default:
                    throw new ArgumentException("unknown thread");
            }
            
            string newName = string.Empty;
            do
            {
                int random = this.random.Next();
                newName = baseName + "_" + random.ToString();
            } while (fb.Any(o => string.Compare(newName, o.Name, true) == 0));

            return newName;
        }

        private enum ThreadType
        {
            FG,
            BG1,
            BG2,
        }
    }
}
