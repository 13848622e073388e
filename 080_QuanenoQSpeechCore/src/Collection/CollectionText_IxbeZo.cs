/*
 * Reuses every text tree that CollectionText_NY4BB registers, then, once that constructor has run,
 * installs a QualityType tree whose only label is for HighQuality.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Globalization;

namespace Quaneno.QSpeech.Core.Collection
{
    internal class CollectionText_IxbeZo : CollectionText_NY4BB
    {
        public CollectionText_IxbeZo()
            : base()
        {
            this.Collection[typeof(QualityType)] = new TextTree_QualityType();
        }

        private class TextTree_QualityType : TextTree<QualityType>
        {
            public TextTree_QualityType()
            {
                this[QualityType.HighQuality] = "High Quality (+ Caps)";
            }
        }
    }
}
