/*
 * Extends the NY4BB text set with a QualityType tree, which is stored under typeof(QualityType)
 * once the base constructor has run.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Factory;

namespace Quaneno.QSpeech.Core.Collection {
    internal class CollectionText_NY4Plus : CollectionText_NY4BB {
        public CollectionText_NY4Plus() {
            this.Collection[typeof(QualityType)] = new TextTree_QualityType();
        }

        private class TextTree_QualityType : TextTree<QualityType> {
            public TextTree_QualityType() {
                this[QualityType.High] = "High Quality (+ Caps)";
            }
        }
    }
}
