/*
 * Plain mutable holder for a package-test flag (off by default), its input and output pins, and a
 * PB_Vdd setting.
 */
namespace Quaneno.QCode.Compiler.NY6.Services
{
    internal sealed class CbFileAdditionalInfo
    {
        public bool PackageTestEnable = false;
        public Quaneno.QCode.PinName PackageTestInput;
        public Quaneno.QCode.PinName PackageTestOutput;
        public Quaneno.QCode.SpiPbVdd PB_Vdd;
    }
}
