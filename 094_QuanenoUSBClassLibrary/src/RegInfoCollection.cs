/*
 * Caches the last known value of each preset register, read from GDB "info reg" output lines. -1
 * means the register has not been read yet. Parse updates only keys already present, so other
 * names in the output are ignored.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary
{
    public class RegInfoCollection : Dictionary<string, int>
    {
        public RegInfoCollection()
        {
            this["r0"] = -1;
            this["r1"] = -1;
            this["r2"] = -1;
            this["r3"] = -1;
            this["r4"] = -1;
            this["r5"] = -1;
            this["r6"] = -1;
            this["r7"] = -1;
            this["r8"] = -1;
            this["r9"] = -1;
            this["r10"] = -1;
            this["r15"] = -1;
            this["fp"] = -1;
            this["gp"] = -1;
            this["lp"] = -1;
            this["sp"] = -1;
            this["pc"] = -1;
        }

        public void Parse(string str)
        {
            try
            {
                // For example, "(gdb) r1 0x10 16" splits into r1, 0x10 and 16, which sets r1 to
                // 16. At least three tokens are needed, and 0xFFFFFFFF becomes -1. Lines that fail
                // to convert are skipped.
                var t = str.Split(new string[] { "(gdb)", " ", "\t" }, StringSplitOptions.RemoveEmptyEntries);

                if (t.Length > 2)
                {
                    if (ContainsKey(t[0]))
                    {
                        this[t[0]] = Convert.ToInt32(t[1], 16);
                    }
                }
            }
            catch (Exception)
            { }

        }

    }
}
