/*
 * Holds one static ROM size collection that the NY3MA rule class shares.
 */
using Quaneno.Bin.Core.Options;

namespace Quaneno.QSpeech.Core.Rules.NY3
{
    partial class NY3MARule
    {
        public static Collection.RomSizeCollection_NY3MA ROMS = new Collection.RomSizeCollection_NY3MA();

    }
}
