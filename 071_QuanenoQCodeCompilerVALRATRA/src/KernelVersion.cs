using System;

namespace Quaneno.QCode.Compiler.VALRATRA
{
    static class KernelVersion
	{
        public const string Version = "7.80 [Build 240822.00]" 
#if DEBUG
+ ".Debug" 
#endif
;
        public const string SVN_Revision = "31166";
	}
}
