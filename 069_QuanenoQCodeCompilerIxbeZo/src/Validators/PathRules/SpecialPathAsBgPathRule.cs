/*
 * Covers background, IR receive, macro, sentence and subroutine paths. If the name of such a path
 * parses to a special path type that the selected body supports, MUST_WRITE_IN_ERR_DEFINE_PATH is
 * reported at the path's location. Plain QCodePath is not overridden, so it is never checked here.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Validators.PathRules
{
    using Quaneno.QCode.Compiler.IxbeZo.Infos;
    using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
    using Quaneno.QCode.Compiler.IxbeZo.Services;

    internal class SpecialPathAsBgPathRule : AbstractPathValidateRule
    {
        protected override void validateBgPath(QCodeBgPath qCodeBgPath, IErrorCollect ec, System.IServiceProvider provider)
        {
            validateSingle(qCodeBgPath, ec, provider);
        }

        protected override void validateIrReceivePath(QCodeIrReceivePath qCodeIrReceivePath, IErrorCollect ec, System.IServiceProvider provider)
        {
            validateSingle(qCodeIrReceivePath, ec, provider);
        }

        protected override void validateMacro(QCodeMacro qCodeMacro, IErrorCollect ec, System.IServiceProvider provider)
        {
            validateSingle(qCodeMacro, ec, provider);
        }

        protected override void validateSentence(QCodeSentence qCodeSentence, IErrorCollect ec, System.IServiceProvider provider)
        {
            validateSingle(qCodeSentence, ec, provider);
        }

        protected override void validateSubroutine(QCodeSubroutine qCodeSubroutine, IErrorCollect ec, System.IServiceProvider provider)
        {
            validateSingle(qCodeSubroutine, ec, provider);
        }

        private void validateSingle(IQCodePath path, IErrorCollect ec, System.IServiceProvider provider)
        {
            var option_service = provider.GetService<IOptionService>();
            // The type comes from the name alone, not from how the path was declared;
            // PathType.None means the name is not special, and the check ends there.
            var path_type = path.Name.ParsePathType();
            // A special name that the body does not support passes here; only names that the body
            // supports are reported.
            if (path_type != PathType.None && path_type.Supports(option_service.Body.Id))
            {
                ec.Add(path.Location, QCodeErrorId.MUST_WRITE_IN_ERR_DEFINE_PATH);
            }
        }
    }
}
