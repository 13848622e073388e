/*
 * Maps each ResistanceType to a PullHighResistorType: K100 and K33 both yield Pull100KOhm, while
 * K1200 and K750 both yield Pull1200KOhm, and any unlisted value has no key.
 */
namespace Quaneno.QSpeech.Core.BinInfo
{
    using Quaneno.Bin.Core.Options;
    using System.Collections.Generic;

    internal class Tree_ResistanceType : Dictionary<ResistanceType, PullHighResistorType>
    {
        public Tree_ResistanceType()
        {
            this[ResistanceType.K100] = PullHighResistorType.Pull100KOhm;
            this[ResistanceType.K1200] = PullHighResistorType.Pull1200KOhm;
            this[ResistanceType.K33] = PullHighResistorType.Pull100KOhm;
            this[ResistanceType.K750] = PullHighResistorType.Pull1200KOhm;
        }
    }
}
