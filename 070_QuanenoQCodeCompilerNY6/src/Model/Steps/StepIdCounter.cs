/*
 * A process-wide counter that hands out step ids one by one. ResetId starts the numbering again.
 */
using Quaneno.Core;


namespace Quaneno.QCode.Compiler.NY6.Model.Steps
{
    static class StepIdCounter
    {
        static int currentId = 0;
        internal static int GetId()
        {
            // The pre-increment makes the first id after a reset 1, not 0.
            return ++currentId;
        }
        internal static void ResetId()
        {
            currentId = 0;
        }
    }
}
