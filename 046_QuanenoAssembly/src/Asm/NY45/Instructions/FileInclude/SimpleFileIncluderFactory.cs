/*
 * Picks the include handler for the chip family in the mask ROM profile, and families with the
 * same needs share a class. Each call creates a new instance, so scale state is never shared
 * between includers.
 */
using Quaneno.Assembly.Asm.Exceptions;
using Quaneno.Assembly.ResourceConverter.Files;
using Quaneno.Core;
using System;

namespace Quaneno.Assembly.Asm.NY45.Instructions.FileInclude
{
    class SimpleFileIncluderFactory
    {
        public static IFileIncluder GetFileIncluder(IAssemblingContext context, IMaskRom ic, IFileFactory fileFactory)
        {
            switch (ic.Family)
            {
                case ChipFamily.NY4:
                    return new NY4FileIncluder(context, fileFactory);
                case ChipFamily.NY5:
                    // Within NY5, only the NY5A series gets the variant that rejects 16-bit voice
                    // files.
                    if (ic.Series == ChipSeries.NY5A)
                        return new NY5AAFileIncluder(context, fileFactory);
                    else
                        return new NY5FileIncluder(context, fileFactory);
                // IxbeZo and NY8S share one scale-checking handler.
                case ChipFamily.IxbeZo:
                case ChipFamily.NY8S:
                    return new IxbeZoFileIncluder(context, fileFactory);
                case ChipFamily.NY6:
                case ChipFamily.NY8E:
                    return new DataOnlyFileIncluder(fileFactory);
                case ChipFamily.VALRATRA:
                    return new NY7FileIncluder(fileFactory);
                case ChipFamily.NY8:
                case ChipFamily.NY8B:
                    return new NY8FileIncluder(fileFactory);
                case ChipFamily.NY9:
                case ChipFamily.NY9A:
                    return new NY9FileIncluder(context, fileFactory);
                default:
                    // Families with no case here throw NotSupportedException.
                    throw new NotSupportedException();
            }
        }
    }
}
