/*
 * Defines the configuration that routes a request to the Md2-to-IxbeZo converter. Its equality
 * depends only on ExternalIdb3FileName, compared without regard to letter case.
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
                    /// Convert configuration for turning a melody script into IxbeZo output, keyed
                    /// only by the external idb3 file name.
                    /// </summary>
                    class Md2ToIxbeZoConvertConfig : ResourceConvertConfig
                    {
                        public string ExternalIdb3FileName;

                        /// <summary>
                        /// Null or any other type gives false. string.Compare treats two null names
                        /// as equal, and a null name as different from any non-null name.
                        /// </summary>
                        public override bool Equals(object obj)
                        {
                            if (!(obj is Md2ToIxbeZoConvertConfig))
                                return false;
                            else
                            {
                                Md2ToIxbeZoConvertConfig c = obj as Md2ToIxbeZoConvertConfig;
                                return string.Compare(ExternalIdb3FileName, c.ExternalIdb3FileName, true) == 0;
                            }
                        }

                        public override int GetHashCode()
                        {
                            // A null name is hashed as the empty string, so HashCodeHelper is
                            // never given null; the type name and a fixed constant are passed with
                            // it.
                            return Quaneno.HashCodeHelper.GetHashCode(ExternalIdb3FileName == null ? string.Empty : ExternalIdb3FileName, nameof(Md2ToIxbeZoConvertConfig), 0x00001193A63946ED);
                        }
                    }
                }
            }
        }
    }
}
