/*
 * Tracks register allocation within one memory page. The page's address range is split into a
 * normal region below a priority start address and a priority region from that address up to the
 * end address. Callers reserve batches of register names through either reserve method. Each
 * method hands out addresses counting down from the top of a region and bumps that region's usage
 * counter, which nothing in this class ever lowers. Both methods are all-or-nothing: they check
 * free space first and, when it is short, return false with an empty list and no usage change.
 */
namespace Quaneno.QCode.Compiler.NY45.Processors.Registers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    class PageRegisterContext
    {
        public PageRegisterContext(int page, int startAddress, int endAddress, int priorityRegisterStartAddress)
        {
            this.page = page;
            // When the priority start lies inside the range, the normal region ends just below it;
            // e.g. start 32, end 127, priority start 112 gives a normal region 32..111 with
            // capacity 80 and a priority region 112..127 with capacity 16.
            if (priorityRegisterStartAddress >= startAddress)
            {
                start = startAddress;
                end = priorityRegisterStartAddress - 1;
                pStart = priorityRegisterStartAddress;
                pEnd = endAddress;

                capacity = priorityRegisterStartAddress - startAddress;
                pCapacity = endAddress - priorityRegisterStartAddress + 1;
            }
            else
            {
                // A priority start below the start address leaves the normal region empty with
                // zero capacity, so every reservation is served from the priority region.
                start = 0;
                end = 0;
                capacity = 0;

                pStart = priorityRegisterStartAddress;
                pEnd = endAddress;
                pCapacity = endAddress - priorityRegisterStartAddress;
            }
        }
        public int Page
        {
            get
            { return page; }
        }
        public int StartAddress
        {
            get
            { return start; }
        }
        public int PriorityRegisterStartAddress
        {
            get
            { return pStart; }
        }
        public int EndAddress
        {
            get
            { return end; }
        }
        public int PriorityRegisterEndAddress
        {
            get
            { return pEnd; }
        }
        public int Usage
        {
            get
            { return usage; }
        }
        public int PriorityRegisterUsage
        {
            get
            { return pUsage; }
        }

        int page;
        int start;
        int pStart;
        int end;
        int pEnd;

        int capacity;
        int pCapacity;
        int usage;
        int pUsage;

        /// <summary>
        /// Requires room for all normal names in the normal region and, separately, for all
        /// priority names in the priority region; neither list spills into the other region.
        /// </summary>
        internal bool reservePriorityRegister(List<RegisterName> registers, List<RegisterName> priorityRegisters, out List<Register> result)
        {
            result = new List<Register>();
            /// 1. Check if there is enough capacity for the registers
            if (capacity - usage >= registers.Count && pCapacity - pUsage >= priorityRegisters.Count)
            {
                for (int i = 0; i < registers.Count; i++)
                {
                    var register = new Register();
                    register.Name = registers[i].ToString();
                    // Addresses are taken downward from the region's top, so with end 111 and no
                    // prior usage the first name gets 111 and the next gets 110.
                    register.Address = (end - usage);
                    register.Page = page;
                    result.Add(register);
                    usage++;
                }
                for (int i = 0; i < priorityRegisters.Count; i++)
                {
                    var register = new Register();
                    register.Name = priorityRegisters[i].ToString();
                    // Priority names count down from pEnd the same way, e.g. 127 then 126 for a
                    // priority region ending at 127.
                    register.Address = (pEnd - pUsage);
                    register.Page = page;
                    result.Add(register);
                    pUsage++;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Checks only the combined free count of both regions, so how the names are split between
        /// the two lists does not decide success here.
        /// </summary>
        internal bool reserveRegister(List<RegisterName> registers, List<RegisterName> priorityRegisters, out List<Register> result)
        {
            result = new List<Register>();
            var freeRegisters = (pCapacity - pUsage) + (capacity - usage);
            /// 1. Check if the capacity is enough
            if (registers.Count + priorityRegisters.Count <= freeRegisters)
            {
                for (int i = 0; i < registers.Count; i++)
                {
                    var register = new Register();
                    register.Name = registers[i].ToString();
                    register.Page = page;
                    // Each name, from either list, fills the normal region first and overflows
                    // into the priority region once that is full; with one normal slot left and
                    // two names, the first gets end - usage and the second gets pEnd - pUsage.
                    if (capacity - usage > 0)
                    {
                        register.Address = (end - usage);
                        usage++;
                    }
                    else
                    {
                        register.Address = (pEnd - pUsage);
                        pUsage++;
                    }
                    result.Add(register);
                }
                for (int i = 0; i < priorityRegisters.Count; i++)
                {
                    var register = new Register();
                    register.Name = priorityRegisters[i].ToString();
                    register.Page = page;
                    if (capacity - usage > 0)
                    {
                        register.Address = (end - usage);
                        usage++;
                    }
                    else
                    {
                        register.Address = (pEnd - pUsage);
                        pUsage++;
                    }
                    result.Add(register);
                }
                return true;
            }
            return false;
        }
    }
}
