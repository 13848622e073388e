/*
 * Records where subroutines are called from by reading SUBROUTINE steps out of the program's
 * paths. A call found in main, background, IR-receive or sentence paths sets UseLevel4 on the
 * named subroutine, and a call from inside another subroutine sets UseLevel5. Names the subroutine
 * service does not contain are ignored, and flags are only set to true here, never cleared. Macro
 * steps are not scanned.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Model;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector.impls
{
    class SubroutineInfoCollector : IProgramInfoCollector
    {
        IServiceProvider provider;
        public IProgressHandler ProgressHandler
        {
            get;
            set;
        } = new NullProgressHandler();
        public SubroutineInfoCollector(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void CollectInfo()
        {
            ProgressHandler.ProgressChange(0);
            var paths = provider.GetService<IPathService>();
            var subs=provider.GetService<ISubroutineService>();
            var irr = provider.GetService<IIrReceivePathService>();
            var sen = provider.GetService<ISentenceService>();

            // Contains is checked first so GetSubroutine runs only for names the service knows; a
            // call to an unknown name flags nothing.
            foreach (Step st in paths.Paths.SelectMany(o=>o.StepsImpl).Where(o=>o.Type==StepType.SUBROUTINE))
            {
                if(subs.Contains(st.Name))
                    subs.GetSubroutine(st.Name).UseLevel4  = true;
            }
            foreach (Step st in paths.Bg1Paths.SelectMany(o => o.StepsImpl).Where(o => o.Type == StepType.SUBROUTINE))
            {
                if (subs.Contains(st.Name))
                    subs.GetSubroutine(st.Name).UseLevel4 = true;
            }
            foreach (Step st in paths.Bg2Paths.SelectMany(o => o.StepsImpl).Where(o => o.Type == StepType.SUBROUTINE))
            {
                if (subs.Contains(st.Name))
                    subs.GetSubroutine(st.Name).UseLevel4 = true;
            }
            // OfType narrows IR-receive steps to Model.Step before Type is tested, as these paths
            // expose IQCodeStep entries.
            foreach (Step st in irr.Paths.SelectMany(o => o.Steps).OfType<Step>().Where(o => o.Type == StepType.SUBROUTINE))
            {
                if (subs.Contains(st.Name))
                    subs.GetSubroutine(st.Name).UseLevel4 = true;
            }
            foreach (Step st in sen.Sentences.SelectMany(o => o.StepsImpl).Where(o => o.Type == StepType.SUBROUTINE))
            {
                if (subs.Contains(st.Name))
                    subs.GetSubroutine(st.Name).UseLevel4 = true;
            }
            // Nested calls: when subroutine A calls B, B gets UseLevel5. Names are compared
            // lowercased, so a subroutine calling itself is skipped, even when "Beep" calls
            // "beep".
            foreach (QCodeSubroutine sub in subs.Subroutines)
            {
                foreach (Step st in sub.StepsImpl.Where(o => o.Type == StepType.SUBROUTINE))
                {
                    // Only this loop lowercases the name before Contains and GetSubroutine; the
                    // loops above pass st.Name as written.
                    string name = st.Name.ToLower();
                    if (name != sub.Name.ToLower() && subs.Contains(name))
                        subs.GetSubroutine(name).UseLevel5 = true;
                }
            }
            ProgressHandler.ProgressChange(100);
        }
    }
}
