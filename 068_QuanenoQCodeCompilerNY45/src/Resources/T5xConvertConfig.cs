/*
 * Treats all T5xConvertConfig instances as interchangeable, so the type alone serves as the
 * configuration's value.
 */
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.NY45.Resources
{
    class T5xConvertConfig : ResourceConvertConfig
    {
        public override bool Equals(object obj)
        {
            if (!(obj is T5xConvertConfig))
                return false;

            return true;
        }


        public override int GetHashCode()
        {
            // Fixed within a process, so equal instances share one hash.
            return "T5xConvertConfig".GetHashCode();
        }
    }
}
