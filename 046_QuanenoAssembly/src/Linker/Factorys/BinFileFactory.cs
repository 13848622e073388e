/*
 * Creates the binary-file object for a chip body, choosing the class by the body's chip family.
 * Every object gets the product name NYASM and the same fixed four-part version.
 */
using System;
using System.Reflection;

using Quaneno.Assembly.Linker.Core;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Core.New;

namespace Quaneno.Assembly.Linker.Factorys
{
    internal class BinFileFactory
    {
        public static MicronsBinFile CreateBinfile(BinFileInfo binfileinfo, MaskRomId icbody)
        {
            var progName = new AssemblyProductAttribute("NYASM");
            // Convert.ToInt32 turns the fixed strings into numbers, so "00" becomes 0.
            var version = new QuanenoRiffFileInfo.QuanenoRiffFileVersion(Convert.ToInt32("1"),
                                                                         Convert.ToInt32("94"),
                                                                         Convert.ToInt32("112715"),
                                                                         Convert.ToInt32("00"));

            // The result of GetBody is used without a null check, so an icbody it returns null for
            // throws NullReferenceException instead of reaching the default case.
            switch (MaskRomManager.GetBody(icbody).Family)
            {
                case ChipFamily.NY4:
                    return new NY4BinFile(binfileinfo, progName, version);

                case ChipFamily.NY5:
                    return new NY5BinFile(binfileinfo, progName, version);

                case ChipFamily.NY6:
                    return new NY6BinFile(binfileinfo, progName, version);

                // Family names and class names do not always match; VALRATRA builds an NY7BinFile.
                case ChipFamily.VALRATRA:
                    return new NY7BinFile(binfileinfo, progName, version);

                case ChipFamily.NY8:
                    return new NY8BinFile(binfileinfo, progName, version);

                // TELTENIX maps to the class named NY8LABinFile.
                case ChipFamily.TELTENIX:
                    return new NY8LABinFile(binfileinfo, progName, version);

                case ChipFamily.NY9T:
                    return new NY9TBinFile(binfileinfo, progName, version);

                case ChipFamily.NY9U_A:
                    return new NY9UABinFile(binfileinfo, progName, version);

                case ChipFamily.NY9U_P:
                    return new NY9UPBinFile(binfileinfo, progName, version);

                default:
                    // Any family without a bin file class, UNKNOWN included, throws
                    // ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
