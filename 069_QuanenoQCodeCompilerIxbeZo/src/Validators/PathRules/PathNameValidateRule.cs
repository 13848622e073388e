/*
 * Reports USE_RESERVED_NAME at a path's location, with its name, whenever that name appears among
 * the QCode reserved names, whatever the kind of path.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Validators.PathRules
{
    internal class PathNameValidateRule : IPathValidateRule
    {
        public void ValidatePath(IQCodePath path, IErrorCollect ec, System.IServiceProvider provider)
        {
            if(QCodeReservedNames.Exists(path.Name))
            {
                ec.Add(path.Location, QCodeErrorId.USE_RESERVED_NAME, path.Name);
            }
        }
    }
}
