/*
 * Tracks free register addresses on one page and hands them out from the top of each range
 * downward. A context has a normal area and, when built with the priority constructor, a priority
 * area at the top of the page. Its usage counters grow with each reservation, and nothing in the
 * class lowers them. Both reserve methods are all-or-nothing: they place every requested register
 * or none, and return the placed Register objects through their out list.
 */
using System.Collections.Generic;
namespace Quaneno.QCode.Compiler.VALRATRA.Registers
{
    class PageRegisterContext
    {
        private int page;

        private int start;

        /// <summary>
        /// pStart to pEnd is the priority area; these fields stay zero when the three-argument
        /// constructor is used.
        /// </summary>
        private int pStart;

        private int end;

        private int pEnd;

        private int capacity;

        private int pCapacity;

        /// <summary>
        /// Counts normal-area addresses already taken, counted downward from end; pUsage does the
        /// same for the priority area from pEnd.
        /// </summary>
        private int usage;

        private int pUsage;
        /// <summary>
        /// The whole range is normal area and inclusive, so 0x80 to 0xFF gives capacity 128, and
        /// the priority capacity stays 0.
        /// </summary>
        public PageRegisterContext(int page, int startAddress, int endAddress)
        {
            this.page = page;
            this.start = startAddress;
            this.end = endAddress;
            this.capacity = this.end - this.start + 1;
        }
        /// <summary>
        /// When the priority start lies inside the range, the range splits there: start 0x40, end
        /// 0xFF and priority start 0xF0 give a normal area 0x40 to 0xEF with capacity 176 and a
        /// priority area 0xF0 to 0xFF with capacity 16.
        /// </summary>
        public PageRegisterContext(int page, int startAddress, int endAddress, int priorityRegisterStartAddress, int priorityRegisterEndAddress)
        {
            this.page = page;
            if (priorityRegisterStartAddress >= startAddress)
            {
                this.start = startAddress;
                this.end = priorityRegisterStartAddress - 1;
                this.pStart = priorityRegisterStartAddress;
                this.pEnd = endAddress;
                this.capacity = priorityRegisterStartAddress - startAddress;
                this.pCapacity = endAddress - priorityRegisterStartAddress + 1;
            }
            else
            {
                // A priority start below the range start leaves no normal area, so every address
                // comes from the priority area.
                this.start = 0;
                this.end = 0;
                this.capacity = 0;
                this.pStart = priorityRegisterStartAddress;
                this.pEnd = endAddress;
                this.pCapacity = endAddress - priorityRegisterStartAddress;
            }
        }
        public int Page
        {
            get
            {
                return this.page;
            }
        }
        public int StartAddress
        {
            get
            {
                return this.start;
            }
        }
        public int PriorityRegisterStartAddress
        {
            get
            {
                return this.pStart;
            }
        }
        public int EndAddress
        {
            get
            {
                return this.end;
            }
        }
        public int PriorityRegisterEndAddress
        {
            get
            {
                return this.pEnd;
            }
        }
        public int Usage
        {
            get
            {
                return this.usage;
            }
        }
        public int PriorityRegisterUsage
        {
            get
            {
                return this.pUsage;
            }
        }
        /// <summary>
        /// Normal registers must fit in the normal area and priority registers in the priority
        /// area, each checked on its own. With 2 normal slots left, asking for 3 normal registers
        /// fails even if the priority area is empty. On false the out list is empty and usage is
        /// unchanged.
        /// </summary>
        internal bool reservePriorityRegister(System.Collections.Generic.List<RegisterName> registers, System.Collections.Generic.List<RegisterName> priorityRegisters, out System.Collections.Generic.List<Register> result)
        {
            result = new System.Collections.Generic.List<Register>();
            if (this.capacity - this.usage >= registers.Count && this.pCapacity - this.pUsage >= priorityRegisters.Count)
            {
                for (int i = 0; i < registers.Count; i++)
                {
                    result.Add(new Register
                    {
                        Name = registers[i].ToString(),
                        Address = this.end - this.usage,
                        Page = this.page
                    });
                    this.usage++;
                }
                for (int i = 0; i < priorityRegisters.Count; i++)
                {
                    result.Add(new Register
                    {
                        Name = priorityRegisters[i].ToString(),
                        Address = this.pEnd - this.pUsage,
                        Page = this.page
                    });
                    this.pUsage++;
                }
                return true;
            }
            return false;
        }
        internal bool reserveRegister(System.Collections.Generic.List<RegisterName> registers, System.Collections.Generic.List<RegisterName> priorityRegisters, out System.Collections.Generic.List<Register> result)
        {
            result = new System.Collections.Generic.List<Register>();
            // Both areas are pooled into one free count, so a request fits whenever the total
            // number of registers fits.
            int freeSlots = this.pCapacity - this.pUsage + (this.capacity - this.usage);
            if (registers.Count + priorityRegisters.Count <= freeSlots)
            {
                for (int i = 0; i < registers.Count; i++)
                {
                    Register register = new Register
                    {
                        Name = registers[i].ToString(),
                        Page = this.page
                    };
                    // Each register takes a normal-area slot while any remain and spills into the
                    // priority area after that. With 1 normal slot left, two registers get end
                    // minus usage and then pEnd minus pUsage.
                    if (this.capacity - this.usage > 0)
                    {
                        register.Address = this.end - this.usage;
                        this.usage++;
                    }
                    else
                    {
                        register.Address = this.pEnd - this.pUsage;
                        this.pUsage++;
                    }
                    result.Add(register);
                }
                // Priority registers are placed after the normal ones, so they are the ones that
                // spill into the priority area once normal slots run out.
                for (int i = 0; i < priorityRegisters.Count; i++)
                {
                    Register register = new Register
                    {
                        Name = priorityRegisters[i].ToString(),
                        Page = this.page
                    };
                    if (this.capacity - this.usage > 0)
                    {
                        register.Address = this.end - this.usage;
                        this.usage++;
                    }
                    else
                    {
                        register.Address = this.pEnd - this.pUsage;
                        this.pUsage++;
                    }
                    result.Add(register);
                }
                return true;
            }
            return false;
        }
    }
}
