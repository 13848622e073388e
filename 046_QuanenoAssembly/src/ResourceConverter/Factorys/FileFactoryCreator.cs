/*
 * Picks the file factory for a chip family: the listed families wrap a new FileFactory in a
 * family-specific filter, and any other family gets a bare FileFactory.
 */
using Quaneno.Assembly.ResourceConverter.FileFactoryFilter;
using Quaneno.Assembly.ResourceConverter.Files;
using Quaneno.Core;

namespace Quaneno.Assembly.ResourceConverter.Factorys
{
    internal class FileFactoryCreator
    {
        public static IFileFactory Create(ChipFamily family)
        {
            switch (family)
            {
                case ChipFamily.NY4:
                    return new Ny4Filter(new FileFactory());
                case ChipFamily.NY4Plus:
                    return new NY4PlusFilter(new FileFactory());
                case ChipFamily.NY5:
                    return new Ny5Filter(new FileFactory());
                case ChipFamily.IxbeZo:
                    return new IxbeZoFilter(new FileFactory());
                case ChipFamily.VALRATRA:
                    return new Ny7Filter(new FileFactory());
                // NY84AX and NY84BX_NY86BX share Ny8Filter, and NY9T2 and NY9L share Ny9UFilter,
                // while VALRATRA uses Ny7Filter and NY84L uses TelteNixFilter.
                case ChipFamily.NY84AX:
                case ChipFamily.NY84BX_NY86BX:
                    return new Ny8Filter(new FileFactory());
                case ChipFamily.NY84L:
                    return new TelteNixFilter(new FileFactory());
                case ChipFamily.NY9T:
                    return new Ny9TFilter(new FileFactory());
                case ChipFamily.NY9T2:
                case ChipFamily.NY9L:
                    return new Ny9UFilter(new FileFactory());
                // This also covers NY14U, which ObjectFileOutputFactory does list.
                default:
                    return new FileFactory();
            }
        }
    }
}
