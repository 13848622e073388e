/*
 * For plain paths, reports INVALID_SPECIAL_PATH when the selected body does not support the path's
 * type, then runs the special path name check on the path's name and location.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Validators.PathRules
{
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.IxbeZo.Infos;
    using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
    using Quaneno.QCode.Compiler.IxbeZo.Services;
    using Quaneno.QCode.Compiler.Util;
    using Quaneno.QCode.Compiler.Service;

    internal class SpecialPathSupportValidateRule : AbstractPathValidateRule
    {
        protected override void validatePath(QCodePath path, IErrorCollect ec, System.IServiceProvider provider)
        {
            var option_service = provider.GetService<IOptionService>();
            if (!path.Type.Supports(option_service.Body.Id))
            {
                ec.Add(path.Location, QCodeErrorId.INVALID_SPECIAL_PATH, path.Type.QcText());
            }
            // The name check runs even after a type error, so one path can yield both errors.
            PathNameChecker.CheckSpecialPathName(ec, path.Name, path.Location);
        }
    }
}
