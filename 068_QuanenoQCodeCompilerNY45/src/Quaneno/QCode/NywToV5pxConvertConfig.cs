/*
 * Configuration for NywToV5pxConverter carrying the voice encoding factor. Two configs are equal
 * when their factors are equal, and the hash combines the factor with the type name, so equal
 * configs hash alike.
 */
using Quaneno.Resources;
using Quaneno.Core;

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
                    class NywToV5pxConvertConfig : ResourceConvertConfig
                    {
                        /// <summary>
                        /// Passed as is to the IxbeZo encoder as its encoding factor.
                        /// </summary>
                        public VoiceEncodingFactor Factor;

                        public override bool Equals(object obj)
                        {
                            if (!(obj is NywToV5pxConvertConfig))
                                return false;
                            else
                            {
                                NywToV5pxConvertConfig c = obj as NywToV5pxConvertConfig;
                                return this.Factor == c.Factor;
                            }
                        }

                        public override int GetHashCode()
                        {
                            return HashCodeHelper.GetHashCode(Factor, nameof(NywToV5pxConvertConfig));
                        }
                    }
                }
            }
        }
    }
}
