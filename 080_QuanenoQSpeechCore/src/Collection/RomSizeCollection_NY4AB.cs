/*
 * Lists the four NY4A B bodies for NY4AB; resolution as mask ROM or OTP and both size formulas are
 * the base ones.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Core;
    
    internal class RomSizeCollection_NY4AB : RomSizeCollection
    {
        protected override ICBody[] Bodys
        {
            get
            {
                return new ICBody[] {
                    ICBody.NY4A003B,
                    ICBody.NY4A005B,
                    ICBody.NY4A008B,
                    ICBody.NY4A011B,
                };
            }
        }
    }
}
