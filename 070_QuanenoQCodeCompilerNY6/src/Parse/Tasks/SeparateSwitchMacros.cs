using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.Parse.Tasks
{
    /// <summary>
    /// Moves each switch branch that names a macro into its own generated path holding a single
    /// macro call, and points the branch at that path instead.
    /// </summary>
    internal class SeparateSwitchMacros : IPostParsingTask
    {
        private readonly IServiceProvider provider;
        private readonly Random random = new Random((int)DateTime.Now.Ticks);

        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        public SeparateSwitchMacros(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Execute()
        {
            Progress.ProgressChange(0);
            var pathService = provider.GetService<IPathService>();
            var irPathService = provider.GetService<IIrReceivePathService>();
            var macroService = provider.GetService<IMacroService>();

            // The foreground, both background threads and the IR receive paths are scanned.
            var steps = pathService.Paths.SelectMany(o => o.StepsImpl)
                .Concat(pathService.Bg1Paths.SelectMany(o => o.StepsImpl))
                .Concat(pathService.Bg2Paths.SelectMany(o => o.StepsImpl))
                .Concat(irPathService.Paths.SelectMany(o => o.Steps.OfType<Step>()));

            // New paths are added only after the scan, so the path lists are not changed while
            // they are walked.
            var virtualPaths = new List<IQCodePath>();
            foreach (var stepSwitch in steps.OfType<StepSwitchBase>().ToList())
            {
                foreach (var switchPath in stepSwitch.Paths.Where(o => !o.IsNoPath && macroService.Exists(o.Name)))
                {
                    // The generated path runs on the thread of the switch that jumps to it.
                    var vpath = createTarget(getThread(stepSwitch), switchPath.Name);
                    virtualPaths.Add(vpath);
                    switchPath.Name = vpath.Name;
                }
            }

            foreach (var virtualPath in virtualPaths)
            {
                if (virtualPath is QCodePath)
                    pathService.Add((QCodePath)virtualPath);
                else if (virtualPath is QCodeBgPath1)
                    pathService.Add((QCodeBgPath1)virtualPath);
                else if (virtualPath is QCodeBgPath2)
                    pathService.Add((QCodeBgPath2)virtualPath);
            }

            Progress.ProgressChange(100);
        }

        /// <summary>
        /// A step with no background path counts as foreground.
        /// </summary>
        private ThreadType getThread(Step step)
        {
            if (step.BgPath is QCodeBgPath1)
                return ThreadType.BG1;
            if (step.BgPath is QCodeBgPath2)
                return ThreadType.BG2;
            return ThreadType.FG;
        }

        private IQCodePath createTarget(ThreadType thread, string macroName)
        {
            var name = findFreePathName(thread);
            var step = new StepMacro() { Name = macroName };
            switch (thread)
            {
                case ThreadType.FG:
                    {
                        var path = new QCodePath() { Name = name };
                        path.Steps.Add(step);
                        step.FgPath = path;
                        return path;
                    }
                case ThreadType.BG1:
                    {
                        var path = new QCodeBgPath1() { Name = name };
                        path.Steps.Add(step);
                        step.BgPath = path;
                        return path;
                    }
                default:
                    {
                        var path = new QCodeBgPath2() { Name = name };
                        path.Steps.Add(step);
                        step.BgPath = path;
                        return path;
                    }
            }
        }

        /// <summary>
        /// Picks a name the paths of the thread do not use yet, ignoring case, for example
        /// "virtual_bg1_12345".
        /// </summary>
        private string findFreePathName(ThreadType thread)
        {
            var pathService = provider.GetService<IPathService>();
            string baseName;
            IEnumerable<IQCodePath> used;
            switch (thread)
            {
                case ThreadType.FG:
                    baseName = "virtual_fg";
                    used = pathService.Paths;
                    break;
                case ThreadType.BG1:
                    baseName = "virtual_bg1";
                    used = pathService.Bg1Paths;
                    break;
                default:
                    baseName = "virtual_bg2";
                    used = pathService.Bg2Paths;
                    break;
            }

            string name;
            do
            {
                name = baseName + "_" + random.Next();
            } while (used.Any(o => string.Compare(name, o.Name, true) == 0));
            return name;
        }
    }
}
