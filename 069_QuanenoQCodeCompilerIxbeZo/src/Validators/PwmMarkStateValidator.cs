/*
 * Checks PIO mark states and whether any sentence plays them. For each state, the path count is
 * limited to 255 and every named path must resolve through the path service. Then, if there is at
 * least one state but no PWMPLAY composite config is set, a single error is reported. Validate
 * stores the path service in a field before the per-state checks because validatePath reads it
 * from there.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.Validators
{
    internal class PwmMarkStateValidator : IIxbeZoValidator
    {
        /// <summary>
        /// Set at the start of Validate and read by validatePath; it is null until Validate has
        /// run.
        /// </summary>
        Services.IPathService paths;

        public void Validate(IErrorCollect ec, IServiceProvider provider)
        {
            paths = provider.GetService<Services.IPathService>();

            var service = provider.GetService<Services.IPioMarkService>();
            foreach (var state in service.Items)
            {
                validateState(ec, state);
            }

            // The usage check runs once over all items, after every state has been checked.
            validatePwmUsage(ec, service.Items, provider);
        }

        private void validatePwmUsage(IErrorCollect ec, IEnumerable<IQCodeMarkState> items, IServiceProvider provider)
        {
            //need a guard that prevents to step from running, if there are no pas files in the mark state.
            if (!items.Any())
                return;

            var service = provider.GetService<Services.IProgramConfigService>();
            bool param = service.IsAnySet(Model.CompositeConfigId.PWMPLAY);
            if (!param)
            {
                // Only the first state's location is used, so three states with no PWMPLAY config
                // give one error, not three.
                var first_state = items.First();
                var quotedString = first_state.Location;
                ec.Add(quotedString, QCodeErrorId.MM_MM_NOT_REFERENCED_BY_SENTENCE);
            }
        }

        private void validateState(IErrorCollect ec, IQCodeMarkState state)
        {
            var filter = ec;

            //we can't have more than 255 paths
            if (state.Paths.Count > 255)
                filter.Add(state.Location, QCodeErrorId.MM_STATE_MAX_PATH_EXCEEDED, 255);

            // The 255 limit above counts no-path entries too; only the name check below skips
            // them.
            foreach(var path in state.Paths)
            {
                if (path.IsNoPath)
                    continue;

                //check on valdity of the path
                validatePath(ec, path);
            }
        }

        private void validatePath(IErrorCollect ec, QCodeStatePath path)
        {
            string name = path.Name;
            ThreadType type = ThreadType.UNKNOWN;
            // Only whether the name resolves matters here; the returned thread type is not
            // inspected.
            if (!paths.TryGetThreadType(name, out type))
            {
                ec.Add(path.Location, QCodeErrorId.MM_MM_FILE_REFERENCED_BY_STATE_NOT_FOUND, name);
            }
        }
    }
}
