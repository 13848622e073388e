/*
 * Checks that special paths of the plain path kind have the compiler options they depend on,
 * reading option state from the option service. The other path kinds, and any path type not tested
 * below, pass unchecked.
 */
namespace Quaneno.QCode.Compiler.NY6.Validators.PathRules {
	/// <summary>
	/// specialpathのoption検査。
	/// scanpathでは処理済み。
	/// </summary>
	class SpecialPathOptionValidateRule : AbstractPathValidateRule {
		protected override void validatePath( Model.Paths.QCodePath path, IErrorCollect ec, System.IServiceProvider provider ) {
			var optionService = provider.GetService<Services.IOptionService>();
			if( path.Type == PathType.Loop ) {
				if( !optionService.IsOptionSet( OptionId.Loop ) ) {
					ec.Add( path.Location, QCodeErrorId.NY6_0359, OptionId.Loop.QcText() );
				}
			}
			else if( path.Type == PathType.Mark ) {
				// Mark needs its option only when the current body supports Mark paths; on other
				// bodies it passes here.
				if( PathTypeUtil.Supports( PathType.Mark, optionService.Body.Id ) && !optionService.IsOptionSet( OptionId.Mark ) ) {
					ec.Add( path.Location, QCodeErrorId.NY6_0359, "comparator" );
				}
			}
			else if( path.Type == PathType.Begin ) {
				//吸収
			}
			else if( path.Type == PathType.IrConvert ) {
				if( !optionService.IsOptionSet( OptionId.Ir ) || ( !IR.IRAB.Equals( optionService.GetValue( OptionId.Ir ) ) && !IR.IRC.Equals( optionService.GetValue( OptionId.Ir ) ) ) ) {
					ec.Add( path.Location, QCodeErrorId.NY6_0206 );
				}
			}
		}
	}
}
