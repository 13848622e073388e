/*
 * Holds the compiler kernel's version text and revision as string constants.
 */
namespace Quaneno.QCode.Compiler.NY45
{
    static class KernelVersion
    {
        public const string Version = "NY4 V6.80 [Build 042425.00]";
        public const string SVN_Revision = "32209";
    }
}
