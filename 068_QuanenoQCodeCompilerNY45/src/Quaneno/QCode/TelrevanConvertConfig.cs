/*
 * Marks a request for TelrevanToWavVioConverter. Every instance of this type equals every other,
 * so all of them must share one fixed hash code.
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
                    /// <summary>
                    /// Configuration with no settings, selecting the telrevan to voice and action track
                    /// converter.
                    /// </summary>
                    class TelrevanConvertConfig : ResourceConvertConfig
                    {
                        public override bool Equals(object obj)
                        {
                            return obj is TelrevanConvertConfig;
                        }

                        public override int GetHashCode()
                        {
                            // A constant keeps the hash consistent with Equals, which treats all
                            // instances as equal.
                            return 0x03982D21;
                        }
                    }
                }
            }
        }
    }
}
