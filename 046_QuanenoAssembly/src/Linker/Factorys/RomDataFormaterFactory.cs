/*
 * Creates the ROM data formatter for a chip body and copies the checksum flags and the modifier
 * onto it. The class is chosen by the body's chip family. A body MaskRomManager cannot find, or a
 * family with no formatter of its own, gets UnknownRomDataFormater instead of an exception.
 */
using Quaneno.Assembly.Linker.Core;
using Quaneno.Assembly.Linker.Core.RomFormaters;

using Quaneno.Core;

namespace Quaneno.Assembly.Linker.Factorys
{
    internal class RomDataFormaterFactory
    {
        public static IRomDataFormater Create(MaskRomId icbody, bool progChecksum, bool codeChecksum, IRomDataModifier modifier)
        {
            // Settings are applied after creation, so every family's formatter receives the same
            // three values whatever its class.
            var formater = CreateObject(icbody);
            formater.ProgramChecksum = progChecksum;
            formater.CodeChecksum = codeChecksum;
            // The modifier is stored exactly as passed, including null.
            formater.Modifier = modifier;
            return formater;
        }

        private static IRomDataFormater CreateObject(MaskRomId icbody)
        {
            var body = MaskRomManager.GetBody(icbody);

            if (body == null)
            {
                return new UnknownRomDataFormater();
            }

            switch (body.Family)
            {
                case ChipFamily.NY4:
                    return new Ny4RomDataFormater();
                case ChipFamily.NY5:
                    return new Ny5RomDataFormater();
                case ChipFamily.NY6:
                    return new Ny6RomDataFormater();
                case ChipFamily.VALRATRA:
                    return new Ny7RomDataFormater();
                case ChipFamily.NY8:
                    return new Ny8RomDataFormater();
                case ChipFamily.TELTENIX:
                    return new TelteNixRomDataFormater();
                case ChipFamily.NY9U_A:
                // Both NY9U variants share one formatter, while NY9T has its own.
                case ChipFamily.NY9U_P:
                    return new Ny9URomDataFormater();
                case ChipFamily.NY9T:
                    return new Ny9TRomDataFormater();
                default:
                    return new UnknownRomDataFormater();
            }
        }

    }
}
