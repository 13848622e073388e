/*
 * Tracks the register space on one memory page and hands out addresses from it. A page may have a
 * normal area and a priority area, each filled from its top address downward. The usage counters
 * only grow, so one instance holds the allocation state of its page across calls. Both reserve
 * methods are all-or-nothing: they check the remaining room first and, when the request does not
 * fit, change nothing and return false with an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY6.Registers {
    class PageRegisterContext{
        private int page;

        private int start;
        private int pStart;

        private int end;
        private int pEnd;

        private int capacity;
        private int pCapacity;

        private int usage;
        private int pUsage;

        public PageRegisterContext(int page,int startAddress, int endAddress) {
            this.page = page;

            this.start = startAddress;
            this.end = endAddress;

            // Both ends are inclusive, so start 40 and end 63 give a capacity of 24. This
            // constructor leaves the priority area empty, with zero capacity.
            this.capacity = this.end - this.start + 1;
        }
        public PageRegisterContext(int page,int startAddress, int endAddress,int priorityRegisterStartAddress,int priorityRegisterEndAddress) {
            this.page = page;

            // When the priority area starts inside the range, it takes the top addresses and the
            // normal area ends just below it; for example start 40, end 63 and priority start 56
            // give normal 40..55 with capacity 16 and priority 56..63 with capacity 8. The
            // priorityRegisterEndAddress argument is not used; endAddress closes the priority
            // area.
            if (priorityRegisterStartAddress >= startAddress)
            {
                this.start = startAddress;
                this.end = priorityRegisterStartAddress - 1;
                this.pStart = priorityRegisterStartAddress;
                this.pEnd = endAddress;

                this.capacity = priorityRegisterStartAddress - startAddress;
                this.pCapacity = endAddress - priorityRegisterStartAddress + 1;
            }
            else //in case of priority area is insered before normal area.
            {
                // Here the normal area gets no capacity, so every request has to fit in the
                // priority area.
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
            get { return this.page; }
        }

        public int StartAddress{
            get { return this.start; }
        }
        public int PriorityRegisterStartAddress
        {
            get { return this.pStart; }
        }

        public int EndAddress
        {
            get { return this.end; }
        }

        public int PriorityRegisterEndAddress
        {
            get { return this.pEnd; }
        }

        public int Usage {
            get { return this.usage; }
        }

        public int PriorityRegisterUsage
        {
            get { return this.pUsage; }
        }


        /// <summary>
        /// Reserve for both normal and priority registers.
        /// </summary>
        internal bool reservePriorityRegister(List<RegisterName> registers, List<RegisterName> priorityRegisters, out List<Register> result)
        {
            result = new List<Register>();
            // Each list must fit in its own area; spare room in one area cannot make up for a
            // shortage in the other.
            if (this.capacity - this.usage >= registers.Count && this.pCapacity - this.pUsage >= priorityRegisters.Count)
            {
                for (int i = 0; i < registers.Count; i++)
                {
                    Register register = new Register();
                    register.Name = registers[i].ToString();
                    // Addresses count down from the area's top: with end 63 and usage 2, the next
                    // register gets 61.
                    register.Address = this.end - this.usage;
                    register.Page = this.page;
                    result.Add(register);
                    usage++;
                }
                for (int i = 0; i < priorityRegisters.Count; i++)
                {
                    Register register = new Register();
                    register.Name = priorityRegisters[i].ToString();
                    register.Address = this.pEnd - this.pUsage;
                    register.Page = this.page;
                    result.Add(register);
                    pUsage++;
                }

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Reserve regular register first
        /// </summary>
        internal bool reserveRegister(List<RegisterName> registers, List<RegisterName> priorityRegisters, out List<Register> result)
        {
            result = new List<Register>();
            // Here only the combined free room counts, so either list may spill from one area into
            // the other.
            int remainingCount = this.pCapacity - pUsage + (this.capacity - this.usage);
            if (registers.Count + priorityRegisters.Count <= remainingCount)
            {
                for (int i = 0; i < registers.Count; i++)
                {
                    Register register = new Register();
                    register.Name = registers[i].ToString();
                    register.Page = this.page;
                    // Normal and priority names alike take the normal area until it is full, then
                    // the priority area. For example, with one normal slot left, priority top 63
                    // unused and two names, the first name gets the last free normal address and
                    // the second gets 63.
                    if (this.capacity - usage > 0)  //assign regular address area first.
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
                for (int i = 0; i < priorityRegisters.Count; i++)
                {
                    Register register = new Register();
                    register.Name = priorityRegisters[i].ToString();
                    register.Page = this.page;
                    if (this.capacity - usage > 0)  //assign regular address area first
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
            else
                return false;
        }

    }
}
