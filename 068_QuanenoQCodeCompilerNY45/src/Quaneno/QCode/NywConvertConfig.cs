/*
 * Configuration for NywConverter. Its single flag, EnableSplit, chooses between copying the voice
 * file whole and splitting it into parts. Two configs are equal when their flags match.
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
                    class NywConvertConfig : ResourceConvertConfig
                    {
                        /// <summary>
                        /// True sends NywConverter down the split path, which re-encodes each new
                        /// voice section separately.
                        /// </summary>
                        public bool EnableSplit;


                        public override bool Equals(object obj)
                        {
                            if (!(obj is NywConvertConfig))
                                return false;
                            else
                            {
                                NywConvertConfig c = obj as NywConvertConfig;
                                return this.EnableSplit == c.EnableSplit;
                            }
                        }

                        public override int GetHashCode()
                        {
                            // Combines the type's full name, the flag and a fixed constant, so
                            // configs with the same flag hash alike.
                            return Quaneno.HashCodeHelper.GetHashCode(this.GetType().FullName, this.EnableSplit, 0x000000009F2C2459);
                        }
                    }
                }
            }
        }
    }
}
