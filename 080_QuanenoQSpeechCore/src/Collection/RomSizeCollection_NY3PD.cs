/*
 * Inherits the NY3DB OTP formula but sizes only its own three NY3P D bodies, because this list
 * replaces the parent's list.
 */
namespace Quaneno.QSpeech.Core.Collection
{
    using Quaneno.Core;

    public class RomSizeCollection_NY3PD : RomSizeCollection_NY3DB
    {
        protected override ICBody[] Bodys
        {
            get
            {
                return new ICBody[] {
                    ICBody.NY3P010D,
                    ICBody.NY3P016D,
                    ICBody.NY3P035D,
                };
            }
        }
    }
}
