/*
 * Routes each path to a type-specific hook. ValidatePath tests the runtime type of the path and
 * calls the matching protected method. Each hook does nothing by default, so a subclass overrides
 * only the kinds of path it needs to check.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Validators.PathRules
{
	using Quaneno.Core;
	using Quaneno.Action;
	using Quaneno.QCode.Compiler.IxbeZo.Infos;
	using Quaneno.QCode.Compiler.IxbeZo.Model;
	using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
	using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
	using Quaneno.QCode.Compiler.IxbeZo.Services;
	using Quaneno.QCode.Compiler.Model;
	using Quaneno.QCode.Compiler.Util;
	using Quaneno.QCode.Compiler.Service;

	internal abstract class AbstractPathValidateRule : IPathValidateRule
	{
		public void ValidatePath(IQCodePath path, IErrorCollect ec, System.IServiceProvider provider)
		{
			// The tests run in order and the first match wins, so a path object that is of several
			// of these types reaches only one hook. Plain QCodePath is tried last, and a path of
			// none of these types is ignored.
			if (path is QCodeSubroutine) { validateSubroutine(path as QCodeSubroutine, ec, provider); 
			} else if (path is QCodeMacro) { validateMacro(path as QCodeMacro, ec, provider); 
			} else if (path is QCodeSentence) { validateSentence(path as QCodeSentence, ec, provider); 
			} else if (path is QCodeIrReceivePath) { validateIrReceivePath(path as QCodeIrReceivePath, ec, provider); 
			} else if (path is QCodeBgPath) { validateBgPath(path as QCodeBgPath, ec, provider); 
			} else if (path is QCodePath) { validatePath(path as QCodePath, ec, provider); 
			}
		}

		/// <summary>
		/// Empty bodies let derived rules stay silent for the path kinds they do not override.
		/// </summary>
		protected virtual void validatePath(QCodePath qCodePath, IErrorCollect ec, System.IServiceProvider provider) { }
		protected virtual void validateBgPath(QCodeBgPath qCodeBgPath, IErrorCollect ec, System.IServiceProvider provider) { }
		protected virtual void validateIrReceivePath(QCodeIrReceivePath qCodeIrReceivePath, IErrorCollect ec, System.IServiceProvider provider) { }
		protected virtual void validateSentence(QCodeSentence qCodeSentence, IErrorCollect ec, System.IServiceProvider provider) { }
		protected virtual void validateMacro(QCodeMacro qCodeMacro, IErrorCollect ec, System.IServiceProvider provider) { }
		protected virtual void validateSubroutine(QCodeSubroutine qCodeSubroutine, IErrorCollect ec, System.IServiceProvider provider) { }
	}
}
