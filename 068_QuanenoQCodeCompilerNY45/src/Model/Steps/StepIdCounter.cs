/*
 * Hands out increasing ids shared by every caller, used to build unique labels. After ResetId, the
 * next GetId returns 1.
 */
namespace Quaneno.QCode.Compiler.NY45.Model.Steps
{
    internal static class StepIdCounter
    {
        static int currentId;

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
