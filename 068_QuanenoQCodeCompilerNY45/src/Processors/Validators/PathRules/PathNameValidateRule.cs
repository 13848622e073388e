/*
 * Reports LiteralAsPathNameAvoidance for each path whose name is in the reserved-name set. The
 * name itself is passed as the message argument.
 */
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;

namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.PathRules
{
    internal class PathNameValidateRule : IPathValidateRule
    {
        public void ValidatePath(IQCodePath path, IErrorCollect ec, System.IServiceProvider provider)
        {
            if (QCodeReservedNames.Exists(path.Name))
            {
                ec.Add(path.Location, QCodeError.LiteralAsPathNameAvoidance, path.Name);
            }
        }
    }
}
