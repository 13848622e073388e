/*
 * Holds the user RAM address bounds of three pages as settable properties. The defaults are
 * 0x08–0x2F, 0x40–0xBF and 0xC0–0xEF, and nothing here checks that a start lies below its end.
 */
using Quaneno.QCode.Compiler.Service;

namespace Quaneno.QCode.Compiler.IxbeZo.Services.impls
{
    class UserRamService : IUserRamService
    {
        public int Page0StartAddress { get; set; }=0x08;
        public int Page0EndAddress { get; set; }=0x2F;
        public int Page1StartAddress { get; set; } = 0x40;
        public int Page1EndAddress { get; set; }=0xBF;
        public int Page2StartAddress { get; set; } = 0xC0;
        public int Page2EndAddress { get; set; }= 0xEF;
    }
}
