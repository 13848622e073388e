/*
 * Flags a path whose type the selected body does not support, then checks its special path name
 * through PathNameChecker. Types from IRReceive through AdConvert skip both checks.
 */
using System;
using Quaneno.QCode.Compiler.NY6;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode.Compiler.NY6.Validators.PathRules
{
    class SpecialPathSupportValidateRule : AbstractPathValidateRule
    {
        protected override void validatePath(QCodePath path, IErrorCollect ec, IServiceProvider provider)
        {
            var optionSvc = provider.GetService<IOptionService>();
            // The range test relies on the declaration order of PathType, so any member declared
            // between IRReceive and AdConvert is also exempt.
            if (path.Type >= PathType.IRReceive && path.Type <= PathType.AdConvert)
            {
                // 인위적으로 움직이는 놈이라서 해당 MCU가 다르더라도 대응 가능하므로 체크하지 않는다.
                return;
            }

            if (false == PathTypeUtil.Supports(path.Type, optionSvc.Body.Id))
            {
                ec.Add(path.Location, QCodeErrorId.UnsupportedPath, path.Type.QcText());
            }

            // The name check runs whether or not the support check above reported an error.
            PathNameChecker.CheckSpecialPathName(ec, path.Name, path.Location);
        }
    }
}
