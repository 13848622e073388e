/*
 * Holds the start and end addresses of three user RAM pages, numbered 0 to 2, and each address is
 * both readable and settable.
 */
namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IUserRamService
    {
        int Page0StartAddress { get; set; }
        int Page0EndAddress { get; set; }
        int Page1StartAddress { get; set; }
        int Page1EndAddress { get; set; }
        int Page2StartAddress { get; set; }
        int Page2EndAddress { get; set; }
    }
}
