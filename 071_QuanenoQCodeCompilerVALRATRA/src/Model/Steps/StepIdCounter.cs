/*
 * Issues step ids from one shared counter; after ResetId the next id is 1.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Model.Steps
{
    static class StepIdCounter
    {
        static int currentId = 0;
        internal static int GetId()
        {
            return ++currentId;
        }

        internal static void ResetId()
        {
            currentId = 0;
        }
    }
}
