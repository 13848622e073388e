/*
 * Reports a special path whose type the selected body does not support, then runs the special-path
 * name check on every path, normal ones included.
 */
using System;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.VALRATRA.Validators.PathRules
{
    class SpecialPathSupportValidateRule : AbstractPathValidateRule
    {
        protected override void validatePath(QCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            IOptionService option_service = (IOptionService)provider.GetService(typeof(IOptionService));

            if (path.Type != PathType.__NORMAL_PATH__ && PathTypeUtil.Supports(path.Type, option_service.Body.Id) == false)
            {
                ec.Add(path.Location, QCodeErrorId.PathNotSupportedBySoc, path.Type.QcText());
            } 
            //special path can only be defined as special path.
            PathNameChecker.CheckSpecialPathName(ec, path.Name, path.Location);
        }
    }
}
