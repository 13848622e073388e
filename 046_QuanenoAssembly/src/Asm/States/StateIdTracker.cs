/*
 * Static counter shared by all callers; ids start at 1 after each Reset.
 */
namespace Quaneno.Assembly.Asm.States
{
    internal static class StateIdTracker
    {
        private static int id = 0;

        public static int GetNextId() => ++id;

        public static void Reset() => id = 0;
    }
}
