/*
 * A settings-free configuration that selects V5xToNywConverter. All instances compare equal and
 * share the hash of the type's full name, so any two requests for this conversion match.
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
                    class V5xToNywConfig : ResourceConvertConfig
                    {
                        public override bool Equals(object obj)
                        {
                            return obj is V5xToNywConfig;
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
