/*
 * Validator that checks a program model and records problems into the given IErrorCollect.
 */
namespace Quaneno.QCode.Compiler
{
    internal interface IModelValidator
    {
        void Validate(IErrorCollect ec, IQCodeProgram model);
    }
}
