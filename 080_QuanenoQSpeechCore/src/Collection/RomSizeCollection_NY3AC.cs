/*
 * Supplies the NY3AC body list: NY3A C and D bodies, including the D1 variants, plus the shared
 * NY3P J and C bodies. No formula is overridden, so each size follows the base rules, and the
 * shared bodies are sized again in this instance.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Core;

    internal class RomSizeCollection_NY3AC : RomSizeCollection
    {
        protected override ICBody[] Bodys
        {
            get
            {
                return new ICBody[] {
                    ICBody.NY3A003C,
                    ICBody.NY3A006C,

                    ICBody.NY3A003D,
                    ICBody.NY3A006D,
                    ICBody.NY3A003D1,
                    ICBody.NY3A006D1,

                    ICBody.NY3P005J,
                    ICBody.NY3P010J,
                    ICBody.NY3P016J,
                    ICBody.NY3P035J,
                    ICBody.NY3P065J,
                    ICBody.NY3P087J,
                    ICBody.NY3P115J,

                    ICBody.NY3P016C,
                    ICBody.NY3P035C,
                    ICBody.NY3P065C,
                    ICBody.NY3P087C,
                    ICBody.NY3P115C
                };
            }
        }
    }
}
