/*
 * Reroutes switch branches that name a macro through a generated path whose only step calls that
 * macro. Steps are gathered lazily from foreground, both background and IR receive paths. For each
 * switch step, every branch that is not a no-path and names an existing macro gets a new path of
 * the same thread kind as the switch's parent path. That path holds one StepMacro, and the branch
 * is renamed to point at it. New paths are collected first and registered with the path service
 * only after the scan, so the query in all is not enumerating collections while they grow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using System.Threading;
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.IxbeZo.Processors
{
    class SeparateSwitchMacros : IProcessor
    {
        public int ProgressFactor
        {
	        get {return 1;}
        }

        public void Execute(IxbeZoBuildingResult result, IServiceProvider provider, CancellationToken cancel, IProgressHandler progress = null)
        {
            if (progress != null) progress.ProgressChange(0);

            var pService = provider.GetService<IPathService>();
            var irPathService = provider.GetService<IIrReceivePathService>();
            var macroService = provider.GetService<IMacroService>();
            var subService = provider.GetService<ISubroutineService>();

            // The query is deferred. Nothing is read until the foreach below enumerates it.
            var all = from o in pService.Paths.SelectMany(o => o.StepsImpl).Concat(
                                pService.Bg1Paths.SelectMany(o => o.StepsImpl)).Concat(
                                pService.Bg2Paths.SelectMany(o => o.StepsImpl)).Concat(
                                irPathService.Paths.SelectMany(o => o.Steps.OfType<Step>()))
                      select o;

            // make virtual target of switch macros.
                var added = new List<IQCodePath>();
            foreach (var step in all.OfType<StepSwitchBase>())
            {
                // Each qualifying branch gets its own path, so two branches naming the same macro
                // produce two separate virtual paths.
                foreach (var p in step.Paths.Where(o => !o.IsNoPath && macroService.Exists(o.Name)))
                {
                    var targetName = p.Name;

                    // Steps from IR receive paths have a parent that is neither background type,
                    // so their targets become foreground paths.
                    var currentThread = getFbg(step);
                    var subThread = currentThread;

                    var target = createTarget(subThread, targetName, provider);
                    added.Add(target);

                    // Example: a branch naming macro m1 in a switch inside a BG2 path is renamed
                    // to virtual_bg2_ followed by a random number. That new path's only step is a
                    // StepMacro named m1.
                    p.Name = target.Name;
                }
            }

            // Add paths to service.
            foreach (var path in added)
            {
                // Dispatches on runtime type to the matching Add overload. A path of none of these
                // three types is not registered.
                if (path is QCodePath)
                    pService.Add((QCodePath)path);
                else if (path is QCodeBgPath1)
                    pService.Add((QCodeBgPath1)path);
                else if (path is QCodeBgPath2)
                    pService.Add((QCodeBgPath2)path);
            }

            if (progress != null) progress.ProgressChange(100);
        }

        /// <summary>
        /// Classifies a step by the type of the path that owns it. A step with no parent path, or
        /// one in a foreground or IR path, falls through to FG.
        /// </summary>
        private ThreadType getFbg(Step step)
        {
            if (step.ParentPath != null && step.ParentPath is QCodeBgPath1)
                return ThreadType.BG1;

            if (step.ParentPath != null && step.ParentPath is QCodeBgPath2)
                return ThreadType.BG2;

            return ThreadType.FG;
        }

        private IQCodePath createTarget(ThreadType thread, string name, IServiceProvider provider)
        {
            IQCodePath path = null;
            var pathName = findBestPathName(thread, provider);
            var call = new StepMacro() { Name = name };

            switch (thread)
            {
                case ThreadType.FG:
                    path = new QCodePath() { Name = pathName };
                    path.Steps.Add(call);
                    // ParentPath links the call back to its new path, so getFbg and similar
                    // lookups can resolve the call's thread.
                    call.ParentPath = path;
                    break;


                case ThreadType.BG1:
                    path = new QCodeBgPath1() { Name = pathName };
                    path.Steps.Add(call);
                    call.ParentPath = path;
                    break;


                case ThreadType.BG2:
                    path = new QCodeBgPath2() { Name = pathName };
                    path.Steps.Add(call);
                    call.ParentPath = path;
                    break;


                default:
                    throw new ArgumentException("unknown thread");
            }

            return path;
        }

        /// <summary>
        /// Seeded from the current tick count truncated to int. One instance is shared by every
        /// name this processor generates.
        /// </summary>
        private Random random = new Random((int)DateTime.Now.Ticks);

        private string findBestPathName(ThreadType thread, IServiceProvider provider)
        {
            var pathService = provider.GetService<IPathService>();

            var defaultName = string.Empty;
            IEnumerable<IQCodePath> paths = null;

            switch (thread)
            {
                case ThreadType.FG:
                    defaultName = "virtual_fg";
                    paths = pathService.Paths;
                    break;

                case ThreadType.BG1:
                    defaultName = "virtual_bg1";
                    paths = pathService.Bg1Paths;
                    break;

                case ThreadType.BG2:
                    defaultName = "virtual_bg2";
                    paths = pathService.Bg2Paths;
                    break;

                default:
                    throw new ArgumentException("unknown thread");
            }

            string newName = string.Empty;
            // Draws random non-negative suffixes until no path of this thread has the same name,
            // ignoring case. Uniqueness is checked only against paths already registered in the
            // service.
            do
            {
                int r = random.Next();
                newName = defaultName + "_" + r.ToString();
            } while (paths.Any(o => string.Compare(newName, o.Name, true) == 0));

            return newName;
        }
    }
}
