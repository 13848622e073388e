/*
 * Reuses the NY3DB ROM-size rules for four NY3M bodies by overriding only the body list.
 */
namespace Quaneno.QSpeech.Core.Collection {
    internal class RomSizeCollection_NY3MA : RomSizeCollection_NY3DB {
        protected override ICBody[] Bodys {
            get { 
                return new ICBody[] { ICBody.NY3M016B, ICBody.NY3M035B, ICBody.NY3M065B, ICBody.NY3M087B };
            }
        }
    }
}
