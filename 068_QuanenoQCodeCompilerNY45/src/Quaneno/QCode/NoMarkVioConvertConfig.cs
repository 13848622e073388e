/*
 * A settings-free configuration that selects VioConverter. Every instance equals every other, and
 * the hash comes from the type's full name, so all instances share one hash.
 */
using Quaneno.Resources;

namespace Quaneno.QCode
{
    namespace Compiler
    {
        namespace NY45
        {
            namespace QcConverter
            {
                namespace Resources
                {
                    class NoMarkVioConvertConfig : ResourceConvertConfig
                    {
                        public override bool Equals(object obj)
                        {
                            return obj is NoMarkVioConvertConfig;
                        }

                        public override int GetHashCode()
                        {
                            return this.GetType().FullName.GetHashCode();
                        }
                    }
                }
            }
        }
    }
}
