/*
 * Rejects ordinary paths whose names spell a special path type that the target body supports.
 * Every hook except the plain-path one forwards to validateSingle. validateSingle parses the name
 * with PathTypeUtil and reports NY6_0449 only when the parse gives a type other than None.
 * PathTypeUtil.Supports must also accept that type for the body id held by the option service.
 */
using Quaneno.QCode.Compiler.NY6.Model.Paths;

namespace Quaneno.QCode.Compiler.NY6.Validators.PathRules {
	/// <summary>
	/// specialpathと一致する場合の処理。
	/// scanpathでは処理済み。
	/// </summary>
	class SpecialPathAsBgPathRule : AbstractPathValidateRule {
		protected override void validateBgPath( QCodeBgPath qCodeBgPath, IErrorCollect ec, System.IServiceProvider provider ) {
			validateSingle( qCodeBgPath, ec, provider );
		}

		protected override void validateIrReceivePath( QCodeIrReceivePath qCodeIrReceivePath, IErrorCollect ec, System.IServiceProvider provider ) {
			validateSingle( qCodeIrReceivePath, ec, provider );
		}

		protected override void validateMacro( QCodeMacro qCodeMacro, IErrorCollect ec, System.IServiceProvider provider ) {
			validateSingle( qCodeMacro, ec, provider );
		}

		protected override void validateSentence( QCodeSentence qCodeSentence, IErrorCollect ec, System.IServiceProvider provider ) {
			validateSingle( qCodeSentence, ec, provider );
		}

		protected override void validateSubroutine( QCodeSubroutine qCodeSubroutine, IErrorCollect ec, System.IServiceProvider provider ) {
			validateSingle( qCodeSubroutine, ec, provider );
		}

		void validateSingle( Quaneno.QCode.Compiler.IQCodePath path, IErrorCollect ec, System.IServiceProvider provider ) {
			var optionService = provider.GetService<Services.IOptionService>();
			var specialPathType = PathTypeUtil.ParsePathType( path.Name );
			// A name that parses to a special type the current body does not support passes
			// without error.
			if( specialPathType != PathType.None ) {
				if( PathTypeUtil.Supports( specialPathType, optionService.Body.Id ) ) {
					ec.Add( path.Location, QCodeErrorId.NY6_0449 );
				}
			}
		}
	}
}
