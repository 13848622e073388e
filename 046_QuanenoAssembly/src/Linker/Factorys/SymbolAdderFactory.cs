/*
 * Builds the symbol adder for a link. The result is a composite that runs a SegmentSymbolAdder
 * followed by the QCodeChecksum adder that matches the body's chip family.
 */
using Quaneno.Assembly.Linker.Core;
using Quaneno.Assembly.Linker.Core.SymbolAdder;
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.Factorys
{
    internal class SymbolAdderFactory
    {
        public static ISymbolAdder Create(MaskRomId icbody)
        {
            var ret = new MultiSymbolAdder();
            ret.Add(new SegmentSymbolAdder());
            ret.Add(CreateQCodeChecksum(icbody));
            return ret;
        }

        private static ISymbolAdder CreateQCodeChecksum(MaskRomId icbody)

        {
            var body = MaskRomManager.GetBody(icbody);

            if (body == null)
            {
                // Unknown bodies and families with no checksum adder, NY6 among them, get a
                // NullSymbolAdder, so Create still returns the segment adder without failing.
                return new NullSymbolAdder();
            }

            switch (body.Family)
            {
                case ChipFamily.NY4:
                    return new Ny4QCodeChecksumSymbolAdder();
                case ChipFamily.NY5:
                    return new Ny5QCodeChecksumSymbolAdder();
                case ChipFamily.VALRATRA:
                    return new Ny7QCodeChecksumSymbolAdder();
                case ChipFamily.NY8:
                    return new Ny8QCodeChecksumSymbolAdder();
                case ChipFamily.TELTENIX:
                    return new Ny8LQCodeChecksumSymbolAdder();
                case ChipFamily.NY9T:
                    return new Ny9TQCodeChecksumSymbolAdder();
                case ChipFamily.NY9U_A:
                case ChipFamily.NY9U_P:
                    // The NY9U variants reuse the NY5 adder, and TELTENIX uses
                    // Ny8LQCodeChecksumSymbolAdder.
                    return new Ny5QCodeChecksumSymbolAdder();
                default:
                    return new NullSymbolAdder();
            }
        }


    }
}
