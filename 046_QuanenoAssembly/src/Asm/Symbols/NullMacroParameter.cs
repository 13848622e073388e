/*
 * Shared placeholder macro parameter with an empty name, a NullSrcLoc location and value zero. It
 * is built lazily on first read of Instance and is reachable only there, because the constructor
 * is private.
 */
using Quaneno.Assembly.Asm.Expressions;
namespace Quaneno.Assembly.Asm.Symbols
{
    internal class NullMacroParameter : MacroParameter
    {
        private static NullMacroParameter _instance;

        private NullMacroParameter() : base(NullSrcLoc.Instance, "", new AsmNumber(0))
        {
        }

        public static new NullMacroParameter Instance
        {
            get
            {
                if (_instance == null) _instance = new NullMacroParameter();
                return _instance;
            }
        }
    }
}
