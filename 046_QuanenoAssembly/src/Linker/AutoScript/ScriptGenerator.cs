/*
 * Builds the memory layout of a linker script for a chip. GetLinkScript looks up the chip body,
 * rejects anything that is not an IMicronMaskRom, and lets CreateScript pick a family-specific
 * helper that adds memory regions. It then sorts the regions and runs CheckScript, which demands
 * that all sized regions tile the address space from 0 without gaps or overlaps.
 * CreateAllInOneScript builds a simpler one- or two-region layout and skips both sorting and
 * checking.
 */
using System;
using Quaneno.Core;
using Quaneno.Assembly.Linker.AutoScript.Memorys;
using Quaneno.Assembly.Linker.AutoScript.Memorys.TelteNix;

namespace Quaneno.Assembly.Linker.AutoScript
{
    internal static class ScriptGenerator
    {
        /// <summary>
        /// The Ny8C and Ny8CLite families get a program memory with page size 0 plus their config
        /// block. Every other family gets one region over the whole ROM.
        /// </summary>
        public static ILinkScript CreateAllInOneScript(MaskRomId icbody)
        {
            IMaskRom body = MaskRomManager.GetBody(icbody);
            var micron = body as IMicronMaskRom;
            // The as cast gives null for a body that is not an IMicronMaskRom, and for a null
            // body, so both cases throw here.
            if (micron == null)
            {
                throw new Exception("not MCU");
            }
            AutoLinkScript script = new AutoLinkScript();

            var ds = body.Family;
            if (ds == ChipFamily.Ny8C || 
                ds == ChipFamily.Ny8CLite)
            {
                script.AddMemory(new Ny8ProgramMemory(micron, 0));
                script.AddMemory(new Ny8ConfigBlockMemory(micron));
            }
            else
            {
                script.AddMemory(new AllInOneMemory(micron));
            }
            return script;
        }

        public static ILinkScript GetLinkScript(MaskRomId icbody)
        {
            IMaskRom body = MaskRomManager.GetBody(icbody);
            var micron = body as IMicronMaskRom;
            if (micron == null)
            {
                throw new Exception("not MCU");
            }
            AutoLinkScript script = CreateScript(micron);
            // Sorting must come before CheckScript, because the check compares each region's start
            // with the running sum in the order the regions are listed.
            script.SortMemory();

            CheckScript(script);
            return script;
        }

        private static void AddNormalMemory(AutoLinkScript script, IMicronMaskRom micron)
        {
            // The vector region is added only when a reserved start exists. Config and program
            // then run from the reserved start through the end of ROM, so this layout always
            // chains.
            if (micron.ReservedRomStartAddress >= 0)
            {
                script.AddMemory(new VectorMemory(micron));
            }
            script.AddMemory(new ConfigBlockMemory(micron));
            script.AddMemory(new ProgramMemory(micron, 0));
        }

        /// <summary>
        /// For the check to pass, the regions run vector, then config ending at 2048, then the two
        /// scale regions to 4096, then program. The program's (end word + 1) * 2 must therefore
        /// equal 4096, which means reserved end word 2047. The page size is 16384 bytes.
        /// </summary>
        private static void AddNy4Memory(AutoLinkScript script, IMicronMaskRom micron)
        {
            if (micron.ReservedRomStartAddress >= 0)
            {
                script.AddMemory(new VectorMemory(micron));
            }
            script.AddMemory(new Ny4ConfigBlockMemory(micron));
            script.AddMemory(new Ny4Bit4ScaleMemory(micron));
            script.AddMemory(new Ny4Bit5ScaleMemory(micron));
            script.AddMemory(new ProgramMemory(micron, 2 * 8192));
        }

        /// <summary>
        /// This is the config up to 2048 and diff scale to 4096 layout, so program must start at
        /// 4096. The page size is 65536 bytes.
        /// </summary>
        private static void AddNy4PlusMemory(AutoLinkScript script, IMicronMaskRom micron)
        {
            if (micron.ReservedRomStartAddress >= 0)
            {
                script.AddMemory(new VectorMemory(micron));
            }
            script.AddMemory(new Ny5ConfigBlockMemory(micron));
            script.AddMemory(new Ny5DiffScaleMemory(micron));
            script.AddMemory(new ProgramMemory(micron, 2 * 32768));
        }

        /// <summary>
        /// Both scale regions fill 2048 to 6144, so program must start at 6144, which means
        /// reserved end word 3071.
        /// </summary>
        private static void AddNy5Memory(AutoLinkScript script, IMicronMaskRom micron)
        {
            if (micron.ReservedRomStartAddress >= 0)
            {
                script.AddMemory(new VectorMemory(micron));
            }
            script.AddMemory(new Ny5ConfigBlockMemory(micron));
            script.AddMemory(new Ny5DiffScaleMemory(micron));
            script.AddMemory(new Ny5NonDiffScaleMemory(micron));
            script.AddMemory(new ProgramMemory(micron, 2 * 8192));
        }

        /// <summary>
        /// The same layout and page size as AddNy4PlusMemory.
        /// </summary>
        private static void AddIxbeZoMemory(AutoLinkScript script, IMicronMaskRom micron)
        {
            if (micron.ReservedRomStartAddress >= 0)
            {
                script.AddMemory(new VectorMemory(micron));
            }
            script.AddMemory(new Ny5ConfigBlockMemory(micron));
            script.AddMemory(new Ny5DiffScaleMemory(micron));
            script.AddMemory(new ProgramMemory(micron, 2 * 32768));
        }

        /// <summary>
        /// Uses the NY6 vector and config variants, which carry extra fixed-offset segments.
        /// </summary>
        private static void AddNy6Memory(AutoLinkScript script, IMicronMaskRom micron)
        {
            if (micron.ReservedRomStartAddress >= 0)
            {
                script.AddMemory(new NY6VectorMemory(micron));
            }
            script.AddMemory(new NY6ConfigBlockMemory(micron));
            script.AddMemory(new ProgramMemory(micron, 2 * 32768));
        }

        /// <summary>
        /// The normal layout with a 65536-byte page size.
        /// </summary>
        private static void AddNy7Memory(AutoLinkScript script, IMicronMaskRom micron)
        {
            if (micron.ReservedRomStartAddress >= 0)
            {
                script.AddMemory(new VectorMemory(micron));
            }
            script.AddMemory(new ConfigBlockMemory(micron));
            script.AddMemory(new ProgramMemory(micron, 2 * 32768));
        }

        /// <summary>
        /// Fixed addresses chain as SFR 0 to 0x40, zero page to 0x100, stack to 0x200, LCD to
        /// 0x300, test to 0x7E0, vectors to 0x800, then program to the end of ROM. They are added
        /// here out of address order.
        /// </summary>
        private static void AddTelteNixMemory(AutoLinkScript script, IMicronMaskRom micron)
        {
            var ram0 = new TelteNixZeroPageMemory(micron);
            var ram1 = new TelteNixStackSRam(micron);
            var rom = new TelteNixProgramMemory(micron);
            script.AddMemory(ram0);
            script.AddMemory(ram1);
            script.AddMemory(rom);
            script.AddMemory(new TelteNixSfrMemory(micron));
            script.AddMemory(new TelteNixLcdBuffer(micron));
            script.AddMemory(new TelteNixTestProgram(micron));
            script.AddMemory(new TelteNixIntVector(micron));
        }

        private static void AddNy8Memory(AutoLinkScript script, IMicronMaskRom micron)
        {
            // The page size is 2048, or 8192 when the ROM bus is 16 bits wide.
            int pageSize = 2048;
            if (micron.RomBusWidth == 16)
            {
                pageSize = 8192;
                
            }
            script.AddMemory(new Ny8ProgramMemory(micron, pageSize));
            script.AddMemory(new Ny8ConfigBlockMemory(micron));
        }

        /// <summary>
        /// The normal layout with the touch config block and a 16384-byte page size.
        /// </summary>
        private static void AddNy9TMemory(AutoLinkScript script, IMicronMaskRom micron)
        {
            if (micron.ReservedRomStartAddress >= 0)
            {
                script.AddMemory(new VectorMemory(micron));
            }
            script.AddMemory(new Ny9TConfigBlockMemory(micron));
            script.AddMemory(new ProgramMemory(micron, 2 * 8192));
        }

        /// <summary>
        /// The same regions as AddNormalMemory.
        /// </summary>
        private static void AddNy9UBMemory(AutoLinkScript script, IMicronMaskRom micron)
        {
            if (micron.ReservedRomStartAddress >= 0)
            {
                script.AddMemory(new VectorMemory(micron));
            }
            script.AddMemory(new ConfigBlockMemory(micron));
            script.AddMemory(new ProgramMemory(micron, 0));
        }

        /// <summary>
        /// Regions with Size 0 or less are skipped and do not advance the sum. Every other region
        /// must start exactly where the previous one ended, and the first must start at 0. For
        /// example, vector 0 size 0x20, config 0x20 size 0x20 and program at 0x40 pass, while a
        /// program at 0x44 throws.
        /// </summary>
        private static void CheckScript(AutoLinkScript script)
        {
            int nextStart = 0;
            foreach (var mem in script.GetMemorys())
            {
                if (mem.Size > 0)
                {
                    if (mem.Start != nextStart)
                    {
                        throw new Exception("Linker script Error");
                    }
                    nextStart += mem.Size;
                }
            }
        }

        private static AutoLinkScript CreateScript(IMicronMaskRom micron)
        {
            AutoLinkScript script = new AutoLinkScript();
            switch (micron.Family)
            {
                case ChipFamily.Ny4Bit4:
                    AddNy4Memory(script, micron);
                    break;
                case ChipFamily.Ny4Bit4_Plus:
                    AddNy4PlusMemory(script, micron);
                    break;

                case ChipFamily.Ny5Bit4:
                    AddNy5Memory(script, micron);
                    break;
                case ChipFamily.Ny5Bit4_Plus:
                    AddIxbeZoMemory(script, micron);
                    break;

                case ChipFamily.Ny6:
                    AddNy6Memory(script, micron);
                    break;

                case ChipFamily.Ny7Bit4:
                    AddNy7Memory(script, micron);
                    break;

                case ChipFamily.Ny8C:
                case ChipFamily.Ny8CLite:
                    AddNy8Memory(script, micron);
                    break;

                case ChipFamily.TelteNix:
                    AddTelteNixMemory(script, micron);
                    break;

                case ChipFamily.Ny9T:
                    AddNy9TMemory(script, micron);
                    break;
                case ChipFamily.Ny9UB:
                    AddNy9UBMemory(script, micron);
                    break;

                // Any family not listed falls back to the vector, config and program layout.
                default:
                    AddNormalMemory(script, micron);
                    break;
            }
            return script;
        }
    }
}
