/*
 * Test program memory from 0x300 spanning 0x4E0 bytes, which ends at 0x7E0 where the interrupt
 * vectors begin.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys.TelteNix
{
    /// <summary>
    /// TelteNix、pFlash测试内存
    /// </summary>
    internal class TelteNixTestProgram : AbstractScriptMemory
    {
        public TelteNixTestProgram(IMicronMaskRom micron)
            : base(micron, AutoSectionName.TestProgram)
        {
            Start = 0x300;
            Size = 0x4E0; // 1248
            // A072-series chips start with tstrsvstart at 0 and put cb_section at 0x780. Every
            // other series puts cb_section at 0.
            if (micron.Series == ChipSeries.A072)
            {
                AddSegment("tstrsvstart", 0x0);
                AddSegment("cb_section", 0x780);
            }
            else
            {
                AddSegment("cb_section", 0x0);
            }
            // The test vectors run in two-byte steps: eight from 0x7C0 to 0x7CE, then six from
            // 0x7D4 to 0x7DE.
            AddSegment("tsttm2_int", 0x7C0);
            AddSegment("tsttm1_int", 0x7C2);
            AddSegment("tsttm0_int", 0x7C4);
            AddSegment("tstft_int", 0x7C6);
            AddSegment("tstst_int", 0x7C8);
            AddSegment("tstext_int", 0x7CA);
            AddSegment("tstadc_int", 0x7CC);
            AddSegment("tstksb_int", 0x7CE);
            AddSegment("tsthwdprom", 0x7D4);
            AddSegment("tstdprom", 0x7D6);
            AddSegment("tstcpyopt", 0x7D8);
            AddSegment("tstnmib", 0x7DA);
            AddSegment("tstresb", 0x7DC);
            AddSegment("tstbrk", 0x7DE);
        }
    }
}
