/*
 * Program memory from 0x800 to the end of ROM with Omission set. Its Initial override arranges the
 * segments in order: scale_l and scale_h first, then the Program section names from the base, then
 * bankrom and voicerom only when the ROM is larger than 0xC000 bytes.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys.TelteNix
{
    /// <summary>
    /// TelteNix、pFlash系列程序内存
    /// </summary>
    internal class TelteNixProgramMemory : AbstractScriptMemory
    {
        /// <summary>
        /// Kept so that Initial, which runs after construction, can read the ROM size again.
        /// </summary>
        private readonly IMicronMaskRom _micron;
        public TelteNixProgramMemory(IMicronMaskRom micron)
            : base(micron, AutoSectionName.Program)
        {
            Start = 0x800;
            Define = false;
            var romsize = micron.RomSizeInWord * 2;
            Size = romsize - Start;
            Omission = true;
            _micron = micron;
        }

        /// <summary>
        /// The order of these three calls is the order the segments appear in the script.
        /// </summary>
        public override void Initial()
        {
            AddSegmentBeforeText();
            base.Initial();
            AddSegmentAfterText();
        }

        private void AddSegmentAfterText()
        {
            const int BankStart = 0xC000;
            // 防止机器代码太大，用8位单片机时，
            // rom大小存储的是程序指令数量而不是实际大小
            var romsize = _micron.RomSizeInWord * 2;
            // For example, 32768 words give 0x10000 bytes and 0x4000 past the bank start, so both
            // bank segments are added. 16384 words give 0x8000, the difference is negative, and
            // none are added.
            var romsizeReal = romsize - BankStart;
            if (romsizeReal > 0)
            {
                var bankSeg = new ScriptSegment(
                    "bankrom", Name, BankStart)
                {
                    Define = false,
                };
                ScriptSegments.Add(bankSeg);
                var voiceSeg = new ScriptSegment(
                    "voicerom", Name, BankStart)
                {
                    Define = false,
                };
                ScriptSegments.Add(voiceSeg);
            }
        }

        private void AddSegmentBeforeText()
        {
            // Both scale segments share start 0x800 with Define true and Scale type, while the
            // memory itself keeps Define false.
            var scaleSegLo = new ScriptSegment("scale_l", Name, 0x800)
            {
                Define = true,
                Type = ScriptMemType.Scale,
            };
            ScriptSegments.Add(scaleSegLo);
            var scaleSegHi = new ScriptSegment("scale_h", Name, 0x800)
            {
                Define = true,
                Type = ScriptMemType.Scale,
            };
            ScriptSegments.Add(scaleSegHi);
        }
    }
}
