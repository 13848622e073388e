namespace Quaneno.USBClassLibrary
{
        /// <summary>
        /// Unlike the other breakpoint enums, Unknown here is 0, the default value.
        /// </summary>
        public enum ConditionalBreakPointType
        { 
            Unknown = 0 ,                 
            ProgramMemoryBreak = 1,
            DataMemoryRwBreak = 2,
            DataMemoryCmpBreak = 3,

            // Names the tools use: each restates a member above and shares its value.
            Inst = ProgramMemoryBreak,
            Execution = ProgramMemoryBreak
        }
    }
