/*
 * Bank ROM from 0xC000 to the end of ROM. For example, 65536 words give 0x20000 bytes, so Size is
 * 0x14000.
 */
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.AutoScript.Memorys.TelteNix
{
    /// <summary>
    /// TelteNix、pFlash系列中的Rom bank段
    /// </summary>
    internal class TelteNixBankRom : AbstractScriptMemory
    {
        public TelteNixBankRom(IMicronMaskRom micron)
            : base(micron, AutoSectionName.BankRom)
        {
            Start = 0xC000;
            var romsize = micron.RomSizeInWord * 2;
            // 防止机器代码太大，用8位单片机时，
            // rom大小存储的是程序指令数量而不是实际大小
            Size = romsize - Start;
        }
    }
}
