/*
 * Supplies NY3MA display text for pin and item enum values. The constructor runs after the NY3XB
 * base constructor, then stores a PinType tree and an ItemType tree in the inherited Collection
 * under their enum Type keys. Each private tree fills in its labels in its own constructor.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Collection {
    internal class CollectionText_NY3MA : CollectionText_NY3XB {
        public CollectionText_NY3MA() {
            this.Collection[typeof(PinType)] = new TextTree_PinType();
            this.Collection[typeof(ItemType)] = new TextTree_ItemType();
        }

        /// <summary>
        /// Labels come from these strings, not from the enum member names, so OKY_O5 displays as
        /// OUT4.
        /// </summary>
        private class TextTree_PinType : TextTree<PinType> {
            public TextTree_PinType() {
                this[PinType.OKY_O3] = "OKY/O5";
                this[PinType.IOPin1] = "IO1";
                this[PinType.IOPin2] = "IO2";            
                this[PinType.OUT3] = "OUT3";
                this[PinType.OKY_O5] = "OUT4";
            }
        }

        private class TextTree_ItemType : TextTree<ItemType> {
            public TextTree_ItemType() {
                this[ItemType.Toggle] = "Toggle On/Off (OKY)";
                this[ItemType.LVRVoltage] = "LVR Voltage\n(NY3MxxxB Only)";
                this[ItemType.PWMAntiNoise] = "PWM Anti-Noise parameter\n(NY3MxxxB Only)";
            }
        }
    }
}
