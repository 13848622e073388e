/*
 * Lists the NY4BB bodies, eighteen NY4B B bodies and three NY4B C bodies, and each is sized by the
 * base rules on the first lookup. A body that resolves as neither mask ROM nor OTP gets no entry,
 * so GetROMSize returns 0 for it.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Core;

    internal class RomSizeCollection_NY4BB : RomSizeCollection
    {
        protected override ICBody[] Bodys
        {
            get
            {
                return new ICBody[] {
                    ICBody.NY4B003B,
                    ICBody.NY4B005B,
                    ICBody.NY4B008B,
                    ICBody.NY4B011B,
                    ICBody.NY4B018B,
                    ICBody.NY4B025B,
                    ICBody.NY4B035B,
                    ICBody.NY4B045B,
                    ICBody.NY4B055B,
                    ICBody.NY4B065B,
                    ICBody.NY4B075B,
                    ICBody.NY4B085B,
                    ICBody.NY4B095B,
                    ICBody.NY4B105B,
                    ICBody.NY4B115B,
                    ICBody.NY4B125B,
                    ICBody.NY4B145B,
                    ICBody.NY4B165B,

                    ICBody.NY4B018C,
                    ICBody.NY4B038C,
                    ICBody.NY4B058C,
                };
            }
        }
    }
}
