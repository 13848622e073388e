/*
 * Builds the "idata" initialization segment for linking and picks a CPU model for a mask ROM.
 * Generate collects every "idata" section, named or absolute, from all object files into one
 * CinitProjSegment and registers it with the allocator under "program". It does nothing when the
 * context has no CPU.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Linker.Core.Cinit;
using Quaneno.Assembly.Linker.Core.Mem;
using Quaneno.Assembly.Chips;

namespace Quaneno.Assembly.Linker.Core
{
    using System.Linq;

    internal class CinitGenerator
    {
        public static void Generate(ILinkerErrorCollect ec, List<IObjFile> objs, MemoryAllocator allocator, LinkContext context)
        {
            var cpu = context.Cpu;

            if (cpu == null)
            {
                return;
            }

            // Bank -1 is passed unless CinitBk0 is set, in which case bank 0 is passed.
            int cinitBk = -1;

            if (context.Config.CinitBk0)
            {
                cinitBk = 0;
            }

            var segment = new CinitProjSegment(cpu, context.Config.CinitRamZero, cinitBk);

            foreach (var obj in objs)
            {
                var s1 = obj.GetSectionByName("idata", true);
                // Absolute sections are filtered by name here, so sections from both sources are
                // added.
                var s2 = obj.GetAbsSection().Where(s => s.Name == "idata");

                foreach (var sec in s1.Concat(s2))
                {
                    segment.AddSection(ec, sec);
                }
            }

            allocator.AddSegment("program", segment);
        }

        /// <summary>
        /// Only NY8A and NY8B families get a CPU, built from the IC's register XML and the chip's
        /// instruction set cast to RiscInstructionSet. Every other family gets null.
        /// </summary>
        public static ICpu GetCpu(Quaneno.Core.IMaskRom mask)
        {
            if (mask.Family == Quaneno.Core.ChipFamily.NY8B || 
                mask.Family == Quaneno.Core.ChipFamily.NY8A)
            {
                return new NY8Cpu2(new NY8RegisterXmlSource().LoadIc(mask.Id), ((RiscInstructionSet)MicronChipManager.GetChip(mask.Id).InstructionSet));
            }

            return null;
        }

    }
}
