/*
 * Checks that statistic, compare and receive paths have the options they depend on. Problems are
 * reported at the path's location, either as PATH_NECESSARY_OPTION_MISSING or as the IR-specific
 * error. Any other path type passes.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Validators.PathRules
{
    using Quaneno.Core;
    using Quaneno.QCode.Compiler.IxbeZo.Infos;
    using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
    using Quaneno.QCode.Compiler.IxbeZo.Services;
    using Quaneno.QCode.Compiler.Model;
    using Quaneno.QCode.Compiler.Util;
    using Quaneno.QCode.Compiler.Service;

    internal class SpecialPathOptionValidateRule : AbstractPathValidateRule
    {
		protected override void validatePath(QCodePath path, IErrorCollect ec, System.IServiceProvider provider)
		{
			var option_service = provider.GetService<IOptionService>();
			if (path.Type == PathType.Statistic) {
				if (option_service.IsOptionSet(OptionId.StatisticsPath) == false) {
					ec.Add(path.Location, QCodeErrorId.PATH_NECESSARY_OPTION_MISSING, OptionId.StatisticsPath.QcText());
				}
				return;
			}
			if (path.Type == PathType.Compare) {
				// Compare paths need a comparator index only on bodies that support compare paths.
				if (PathType.Compare.Supports(option_service.Body.Id)) {
					if (option_service.IsOptionSet(OptionId.ComparatorIndex) == false) {
						ec.Add(path.Location, QCodeErrorId.PATH_NECESSARY_OPTION_MISSING, "comparator");
					}
				}
                return;
            }
			if (path.Type == PathType.Receive) {
				// Equals on the constants compares them against the boxed option value, and an
				// unset IR option fails this test just like one set to another value.
				if (!(option_service.IsOptionSet(OptionId.IrArmbios)
					&& (IR.Armbios4.Equals(option_service.GetValue(OptionId.IrArmbios))
					|| IR.Armbios5.Equals(option_service.GetValue(OptionId.IrArmbios)))))
				{
					ec.Add(path.Location, QCodeErrorId.ARMBIOS_IR_MUST_BE_NY5_REGARDS_RECEIVE);
				}
				return;
			}
        }
    }
}
