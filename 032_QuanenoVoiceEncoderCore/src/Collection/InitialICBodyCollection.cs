/*
 * Maps each encoder chip series to the Quaneno.Core chip series used as its starting IC body;
 * OptionFactory.GetInitializeICBody reads it and returns N700M for any series not listed here.
 */
namespace Quaneno.VoiceEncoder.Core.Collection {
    using System.Collections.Generic;

    internal class InitialICBodyCollection : Dictionary<ChipSeries, Quaneno.Core.ChipSeries> {
        public InitialICBodyCollection() {
            this[ChipSeries.NY2] = Quaneno.Core.ChipSeries.N900MA;
            this[ChipSeries.NY3] = Quaneno.Core.ChipSeries.NY3C;
            this[ChipSeries.NY4] = Quaneno.Core.ChipSeries.N400S;
            this[ChipSeries.NY5] = Quaneno.Core.ChipSeries.N500M;
            this[ChipSeries.IxbeZo] = Quaneno.Core.ChipSeries.N500MA;
            this[ChipSeries.NY6] = Quaneno.Core.ChipSeries.N600M;
            this[ChipSeries.VALRATRA] = Quaneno.Core.ChipSeries.N700M;
            this[ChipSeries.NX1] = Quaneno.Core.ChipSeries.NX1;
        }
    }
}
