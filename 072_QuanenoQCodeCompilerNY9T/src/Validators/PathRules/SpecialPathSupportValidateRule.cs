using System;

using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using Quaneno.QCode.Compiler.NY9T.Services;

namespace Quaneno.QCode.Compiler.NY9T.Validators.PathRules
{
	internal class SpecialPathSupportValidateRule : AbstractPathValidateRule
	{
		/// <summary>
		/// Reports special path types the selected body does not support (an ordinary path has
		/// none), then checks the special path name whether or not that check failed.
		/// </summary>
		protected override void validatePath(NY9TQCodePath path, IErrorCollect ec, IServiceProvider provider)
		{
			var option_svc = provider.GetService<IOptionService>();
			if (path.Type != PathType.UNKNOWN && !PathTypeUtil.Supports(path.Type, option_svc.Body.Id))
			{
				ec.Add(path.Location, QCodeErrorId.QCE_384_CLASSIC_TYPE_PATH_NOT_SUPPORT_TRAD, path.Type.QcText());
			}

			PathNameChecker.CheckSpecialPathName(ec, path.Name, path.Location);
		}
	}
}
