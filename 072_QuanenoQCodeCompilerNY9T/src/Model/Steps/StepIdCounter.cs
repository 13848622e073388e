/*
 * Static counter shared by all steps. GetId returns 1 first after startup or after ResetId, and
 * one more on each later call.
 */
namespace Quaneno.QCode.Compiler.NY9T.Model.Steps
{
    internal static class StepIdCounter
    {
        private static int currentId = 0;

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
