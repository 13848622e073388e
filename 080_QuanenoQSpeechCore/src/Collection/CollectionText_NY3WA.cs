/*
 * Gives NY3WA its own pin and item text by storing two private enum-to-label trees in the
 * inherited NY3XB Collection, keyed by enum Type, after the base constructor has run.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Collection {
    internal class CollectionText_NY3WA : CollectionText_NY3XB {
        public CollectionText_NY3WA() {
            this.Collection[typeof(PinType)] = new TextTree_PinType();
            this.Collection[typeof(ItemType)] = new TextTree_ItemType();
        }

        private class TextTree_PinType : TextTree<PinType> {
            public TextTree_PinType() {
                // Labelled OKY/O3 here, where the NY3MA tree shows OKY/O5.
                this[PinType.OKY_O3] = "OKY/O3";
                this[PinType.IOPin1] = "IO1";
                this[PinType.IOPin2] = "IO2";
            }
        }

        private class TextTree_ItemType : TextTree<ItemType> {
            public TextTree_ItemType() {
                this[ItemType.Toggle] = "Toggle On/Off (OKY)";
            }
        }
    }
}
