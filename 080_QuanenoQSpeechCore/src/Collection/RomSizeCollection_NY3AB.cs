/*
 * Supplies the body list for NY3AB: NY3A B and E bodies, plus the NY3P J and C bodies that several
 * other series lists also hold. Sizes come wholly from the base class, either a mask ROM word
 * count or the default OTP formula. The getter builds a new array on each read.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Core;

    internal class RomSizeCollection_NY3AB : RomSizeCollection
    {
        protected override ICBody[] Bodys
        {
            get
            {
                return new ICBody[] {
                    ICBody.NY3A003B,
                    ICBody.NY3A006B,
                    ICBody.NY3A009B,
                    ICBody.NY3A012B,

                    ICBody.NY3A003E,
                    ICBody.NY3A006E,
                    ICBody.NY3A009E,
                    ICBody.NY3A012E,
                    ICBody.NY3A006E1,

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
