/*
 * Turns on the config's Lvd flag when the program has at least one path whose type is one of the
 * nine LVD hold, release, split or repeat kinds. The flag is never cleared here.
 */
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Services;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Processors.InfoCollectors
{
    internal class PathInfoCollector : IProgramInfoCollector
    {
        public void CollectInfo(QCodeProgramOld prog)
        {
            // Paths of type NoPath are dropped first, and if nothing is left the config service is
            // never fetched.
            var pathValues = prog.Paths.Where(p => p.Value.Type != PathType.NoPath);
            if (!pathValues.Any())
            {
                return;
            }

            var programConfig = prog.Context.ServiceProvider.GetService<IProgramConfig>();

            PathType[] lvdPathTypes = new[]
            {
                PathType.LvdHold,
                PathType.LvdRelease,
                PathType.SplitLvdHold,
                PathType.SplitLvdRelease,
                PathType.LvdHoldRepeat,
                PathType.LvdReleaseRepeat,
                PathType.SplitLvdHoldRepeat,
                PathType.SplitLvdReleaseRepeat,
                PathType.SplitAutomaticLvdRepeat,
            };

            lvd(pathValues.Where(kvp => lvdPathTypes.Contains(kvp.Value.Type)).Select(kvp => kvp.Value), programConfig);
        }

        /// <summary>
        /// Only sets the flag to true; an empty sequence leaves it as it was.
        /// </summary>
        private void lvd(System.Collections.Generic.IEnumerable<IQCodePath> paths, IProgramConfig config)
        {
            if (paths.Any())
            {
                config.Lvd = true;
            }
        }
    }
}
