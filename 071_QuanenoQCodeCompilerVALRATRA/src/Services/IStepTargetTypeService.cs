/*
 * Takes a name and returns the StepTargetType for it.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IStepTargetTypeService
    {
        StepTargetType GetTargetType(string name);
    }
}
