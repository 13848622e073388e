/*
 * Picks the object-file output writer for a chip family, creating a new instance on each call.
 */
using Quaneno.Assembly.ResourceConverter.ObjectFileOutputs;
using Quaneno.Core;

namespace Quaneno.Assembly.ResourceConverter.Factorys
{
    internal class ObjectFileOutputFactory
    {
        public static IObjectFileOutput Create(ChipFamily family)
        {
            switch (family)
            {
                case ChipFamily.NY4:
                    return new Ny4ObjectFileOutput();
                // NY4Plus, NY5 and IxbeZo all share the NY5 output.
                case ChipFamily.NY4Plus:
                case ChipFamily.NY5:
                case ChipFamily.IxbeZo:
                    return new Ny5ObjectFileOutput();
                // These eight families share NoScaleObjectFileOutput.
                case ChipFamily.NY84AX:
                case ChipFamily.VALRATRA:
                case ChipFamily.NY84BX_NY86BX:
                case ChipFamily.NY84L:
                case ChipFamily.NY9L:
                case ChipFamily.NY9T:
                case ChipFamily.NY9T2:
                case ChipFamily.NY14U:
                    return new NoScaleObjectFileOutput();
                // Unlike FileFactoryCreator there is no fallback: any unlisted family throws
                // ArgumentOutOfRangeException naming the family parameter.
                default:
                    throw new System.ArgumentOutOfRangeException("family");
            }
        }
    }
}
