/*
 * Checks special paths against the selected body. It reports a path type the body does not
 * support, and raise-VDD-power path types when the body lacks LVD. Every path also gets a special
 * path name check. Each check runs regardless of the others, so one path can collect several
 * errors.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.Util;
using System.Linq;


namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.PathRules
{
	class SpecialPathSupportValidateRule : AbstractPathValidateRule
	{
		protected override void validatePath(IQCodePath p, IErrorCollect ec, System.IServiceProvider provider)
		{
			var path = p as QCodePath;
			var optionSrv = provider.GetService<IOptionService>();

			if (!PathTypeUtil.Supports(path.Type, optionSrv.Body.Id))
			{
				ec.Add(path.Location, QCodeErrorId.SPATH_X_NOT_SUPPORT, path.Type.QcText());
			}

			checkLvd(ec, path, optionSrv);

			PathNameChecker.CheckSpecialPathName(ec, path.Name, path.Location);
		}

		void checkLvd(IErrorCollect ec, QCodePath p, IOptionService option)
		{
			// The twelve raise-VDD-power path types, which all need the body's LVD function.
			var lvds = new PathType[] {
				PathType.RaiseVddPower,
				PathType.RaiseVddPowerInFirstInit,
				PathType.RaiseVddPowerInFirstInitWithFlagReset,
				PathType.RaiseVddPowerInInit,
				PathType.RaiseVddPowerInInitWithFlagReset,
				PathType.RaiseVddPowerInMainInit,
				PathType.RaiseVddPowerInMainInitWithFlagReset,
				PathType.RaiseVddPowerInOps,
				PathType.RaiseVddPowerInSubInit,
				PathType.RaiseVddPowerInSubInitWithFlagReset,
				PathType.RaiseVddPowerInTopHop,
				PathType.RaiseVddPowerInTopHopWithFlagReset,
			};

			if (!lvds.Contains(p.Type))
			{
				return;
			}

			var body = option.Body;
			// No body means no LVD error. The message uses the path name, where the type check
			// above uses the type text.
			if (body != null && !body.Supports(HardwareFunction.LVD))
			{
				ec.Add(p.Location, QCodeErrorId.SPATH_X_NOT_SUPPORT, p.Name);
			}
		}
	}
}
