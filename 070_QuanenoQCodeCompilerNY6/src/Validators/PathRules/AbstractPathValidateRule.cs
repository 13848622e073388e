/*
 * Splits path validation by the runtime kind of the path. ValidatePath tests the path against the
 * subroutine, macro, sentence, IR-receive, background and plain path types, in that order. It
 * hands the path to the first matching protected hook. Every hook is an empty virtual method, so a
 * rule overrides only the kinds it checks and accepts the rest.
 */
using System;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.NY6.Validators.PathRules {
	abstract class AbstractPathValidateRule : IPathValidateRule {
		public void ValidatePath( Quaneno.QCode.Compiler.IQCodePath path, IErrorCollect ec, IServiceProvider provider ) {
			// The first matching test wins, so a path of a type derived from an earlier one
			// reaches only the earlier hook. A path fitting none of the six types reaches no hook
			// and yields no error.
			if( path is QCodeSubroutine ) {
				validateSubroutine( path as QCodeSubroutine, ec, provider );
			}
			else if( path is QCodeMacro ) {
				validateMacro( path as QCodeMacro, ec, provider );
			}
			else if( path is QCodeSentence ) {
				validateSentence( path as QCodeSentence, ec, provider );
			}
			else if( path is QCodeIrReceivePath ) {
				validateIrReceivePath( path as QCodeIrReceivePath, ec, provider );
			}
			else if( path is QCodeBgPath ) {
				validateBgPath( path as QCodeBgPath, ec, provider );
			}
			else if( path is QCodePath ) {
				validatePath( path as QCodePath, ec, provider );
			}
		}

		protected virtual void validatePath( QCodePath qCodePath, IErrorCollect ec, IServiceProvider provider ) {
			
		}

		protected virtual void validateBgPath( QCodeBgPath qCodeBgPath, IErrorCollect ec, IServiceProvider provider ) {

		}

		protected virtual void validateIrReceivePath( QCodeIrReceivePath qCodeIrReceivePath, IErrorCollect ec, IServiceProvider provider ) {
			
		}

		protected virtual void validateSentence( QCodeSentence qCodeSentence, IErrorCollect ec, IServiceProvider provider ) {
			
		}

		protected virtual void validateMacro( QCodeMacro qCodeMacro, IErrorCollect ec, IServiceProvider provider ) {
			
		}

		protected virtual void validateSubroutine( QCodeSubroutine qCodeSubroutine, IErrorCollect ec, IServiceProvider provider ) {
			
		}
	}
}
