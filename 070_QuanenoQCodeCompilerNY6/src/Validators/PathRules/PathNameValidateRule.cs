/*
 * Reports error NY6_0210 with the path name when a path of any kind uses a reserved name.
 */
namespace Quaneno.QCode.Compiler.NY6.Validators.PathRules {
	class PathNameValidateRule : IPathValidateRule {
		public void ValidatePath( Quaneno.QCode.Compiler.IQCodePath path, IErrorCollect ec, System.IServiceProvider provider ) {
			if( QCodeReservedNames.Exists( path.Name ) ) {
				ec.Add( path.Location, QCodeErrorId.NY6_0210, path.Name );
			}
		}
	}
}
