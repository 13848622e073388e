/*
 * Reports an error when a path's name parses to one of the LVD path types and the LVD option is
 * not switched on. Names that parse to Unknown are skipped. So are types that the configured body
 * id does not support. Every other path type passes this rule unchanged.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.PathRules
{
    internal class LvdPathValidateRule : IPathValidateRule
    {

        public void ValidatePath(IQCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            var pathType = PathTypeUtil.ParsePathType(path.Name);
            if (pathType == PathType.Unknown)
            {
                return;
            }
            var srv = provider.GetService<IOptionService>();

            // An LVD name on a body that does not support it is not this rule's concern, so it
            // returns without reporting.
            if (!pathType.Supports(srv.Body.Id))
            {
                return;
            }

            switch (pathType)
            {
                case PathType.LvdAdd:
                case PathType.LvdOverflow:
                case PathType.LvdRemove:
                case PathType.LvdDump:
                case PathType.LvdDown:
                case PathType.LvdLow:
                case PathType.LvdChange:
                case PathType.LvdOn:
                case PathType.LvdOff:
                case PathType.LvdInit:
                case PathType.LvdOverTimeRISE:
                    // Any value GetValue returns that is not equal to ON counts as off and
                    // produces the error. The message argument is the option's QCode text.
                    if (!OptionSwitch.ON.Equals(srv.GetValue(OptionId.LVD)))
                    {
                        ec.Add(path.Location, QCodeError.OptionMustBeSpecifiedToBeOnBeforeUsing, OptionId.LVD.QcText());
                    }
                    break;
            }
        }
    }
}
