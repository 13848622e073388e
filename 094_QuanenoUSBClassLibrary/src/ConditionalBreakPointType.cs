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
            DataMemoryCmpBreak = 3
        }
    }
