using Quaneno.QCode.Compiler.NY9T.Model;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
    /// <summary>
    /// NY9T validator, 
    /// <para>some information are initialized by this interface implementation.</para>
    /// </summary>
    interface INY9TValidator
    {
        /// <summary>
        /// Reports errors to the collector; it may also set up information other steps use later.
        /// </summary>
        void Validate(IErrorCollect ec,QCodeProgram prog);
    }
}
