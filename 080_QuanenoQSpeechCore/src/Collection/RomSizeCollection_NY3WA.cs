/*
 * Looks up NY3WA ROM sizes in one of two tables chosen by audio encoding. Each table is built once
 * per instance over the same five bodies: the 5-bit table inherits the NY3DB rules, and the 4-bit
 * table the plain RomSizeCollection rules.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Collection {
    internal class RomSizeCollection_NY3WA {
        private readonly RomSizeCollection BIT4 = new RomSizeCollection_NY3WA_BIT4();
        private readonly RomSizeCollection BIT5 = new RomSizeCollection_NY3WA_BIT5();

        /// <summary>
        /// BIT5 uses the NY3DB-based table and passes sizeAlignment through. Any other encoding,
        /// BIT4 included, uses the 4-bit table and always passes true, so GetROMSize(BIT4, body,
        /// false) still requests an aligned size.
        /// </summary>
        public int GetROMSize(AudioEncodeType encodeType, ICBody body, bool sizeAlignment = true) {
            switch (encodeType) {
                case AudioEncodeType.BIT5:
                    return this.BIT5.GetROMSize(body, sizeAlignment);
                default:
                    return this.BIT4.GetROMSize(body, true);
            }
        }

        private class RomSizeCollection_NY3WA_BIT4 : RomSizeCollection {
            protected override ICBody[] Bodys {
                get {
                    return new ICBody[] { ICBody.NY3W010A, ICBody.NY3W016A, ICBody.NY3W035A, ICBody.NY3W065A, ICBody.NY3W087A };
                }
            }
        }

        private class RomSizeCollection_NY3WA_BIT5 : RomSizeCollection_NY3DB {
            protected override ICBody[] Bodys {
                get {
                    return new ICBody[] { ICBody.NY3W010A, ICBody.NY3W016A, ICBody.NY3W035A, ICBody.NY3W065A, ICBody.NY3W087A };
                }
            }
        }
    }
}
