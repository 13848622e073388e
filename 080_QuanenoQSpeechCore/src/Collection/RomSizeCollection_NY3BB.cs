/*
 * Supplies the NY3BB body list: NY3B B and C bodies in six capacities each, four NY3B D bodies,
 * and the shared NY3P J and C bodies. The base class resolves each body on the first GetROMSize
 * call and stores its aligned size. A body that resolves as neither mask ROM nor OTP gets no entry
 * and later reports 0.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Core;

    internal class RomSizeCollection_NY3BB : RomSizeCollection
    {
        protected override ICBody[] Bodys
        {
            get
            {
                return new ICBody[] {
                    ICBody.NY3B003B,
                    ICBody.NY3B007B,
                    ICBody.NY3B010B,
                    ICBody.NY3B014B,
                    ICBody.NY3B017B,
                    ICBody.NY3B021B,

                    ICBody.NY3B003C,
                    ICBody.NY3B007C,
                    ICBody.NY3B010C,
                    ICBody.NY3B014C,
                    ICBody.NY3B017C,
                    ICBody.NY3B021C,

                    ICBody.NY3B003D,
                    ICBody.NY3B007D,
                    ICBody.NY3B010D,
                    ICBody.NY3B014D,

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
